// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and the calling of script messages by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public Light light { get { return go.light; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (destroyed) throw Host.Missing(this);
			go.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (destroyed) throw Host.Missing(this);
			go.BroadcastMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour) Host.Refresh((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// pending: built in a scene builder, not woken yet; awoken: Awake called; running: OnEnable called
		// and OnDisable not since; started: Start called.
		internal bool pending, awoken, running, started;

		/// <summary>Calls the method on this behaviour after that many seconds, unless it was destroyed.</summary>
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
	}

	/// <summary>Finds script methods by name (any visibility, on the class or a base class) and calls them.</summary>
	internal static class Messages
	{
		private sealed class Receiver { public MethodInfo method; public int parameters; }

		private static readonly Dictionary<(Type, string), Receiver> cache = new Dictionary<(Type, string), Receiver>();

		private static Receiver Find(Type type, string name)
		{
			Receiver found;
			if (cache.TryGetValue((type, name), out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && m.GetParameters().Length <= 2)
					{
						found = new Receiver { method = m, parameters = m.GetParameters().Length };
						break;
					}
			cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(MonoBehaviour target, string name) { return Find(target.GetType(), name) != null; }

		/// <summary>Calls target.name() or target.name(a) or target.name(a, b), as the method takes.
		/// An exception from it is printed. Returns false when there is no such method.</summary>
		internal static bool Call(MonoBehaviour target, string name, object a = null, object b = null)
		{
			Receiver r = Find(target.GetType(), name);
			if (r == null) return false;
			object[] args = r.parameters == 0 ? null : r.parameters == 1 ? new object[] { a } : new object[] { a, b };
			try { r.method.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
	}
}
