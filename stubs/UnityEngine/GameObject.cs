// Stand-in for the Unity engine: GameObject (components, activation, tags and layers, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool _active = true;

		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Host.objects.Add(this);
		}

		/// <summary>The object's own flag, as in Unity 3.5: a parent's flag does not switch its children.</summary>
		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour) Host.Refresh((MonoBehaviour)c);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T) return (T)c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T) found.Add((T)c);
			return found.ToArray();
		}

		/// <summary>This object's and all its descendants' components of type T, inactive ones included.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			// Inactive descendants are collected too, unlike Unity, whose GetComponentsInChildren
			// skips inactive objects by default.
			CollectInChildren(found);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found) where T : Component
		{
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children) child.gameObject.CollectInChildren(found);
		}

		/// <summary>Active objects with that tag.</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, unlike Unity, which throws a
			// UnityException.
			return Host.objects.FindAll(o => o.active && o.tag == tag).ToArray();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>Calls the method on every MonoBehaviour of this object (none if the object is inactive).</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (destroyed) throw Host.Missing(this);
			if (!_active) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Messages.Call((MonoBehaviour)c, methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>SendMessage to this object and all its descendants.</summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, options);
			foreach (Transform child in transform.children.ToArray())
				if (!child.destroyed) child.gameObject.BroadcastMessage(methodName, value, options);
		}
	}
}
