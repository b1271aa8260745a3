// Stand-in for the Unity engine: the host side (scenes, the frame loop, input) and the engine's world state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		private sealed class Invocation { public MonoBehaviour target; public string method; public double due; }

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();     // live objects, creation order
		internal static readonly List<Component> components = new List<Component>();   // live components but transforms
		private static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static bool building;
		internal static string pendingLoad;
		internal static double time;

		public static string SceneName { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static int FrameCount { get; private set; }

		/// <summary>Registers (or replaces) the builder of a scene.</summary>
		public static void AddScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Destroys the current scene's objects, drops pending invokes, runs the builder, then wakes
		/// what it built (Awake, OnEnable, in creation order).</summary>
		public static void LoadScene(string name)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Host: there is no scene named \"" + name + "\".");
				return;
			}
			DestroyAll();
			SceneName = name;
			building = true;
			try { builder(); }
			finally { building = false; }
			MonoBehaviour[] built = pendingWake.ToArray();
			pendingWake.Clear();
			foreach (MonoBehaviour mb in built)
			{
				mb.pending = false;
				Refresh(mb);
			}
		}

		/// <summary>One frame of 1/60 s.</summary>
		public static void Step()
		{
			time = FrameCount / 60.0;
			Input.BeginFrame();
			Physics.Step(Time.deltaTime);
			RunInvokes();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.running && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Messages.Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.running && mb.started && !mb.destroyed) Messages.Call(mb, "Update");
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.running && mb.started && !mb.destroyed) Messages.Call(mb, "LateUpdate");
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed || !c.go.active) continue;
				if (c is Animation && ((Animation)c).enabled) ((Animation)c).Advance(Time.deltaTime);
				if (c is AudioSource) ((AudioSource)c).Advance(Time.deltaTime);
			}
			foreach (Component c in components.ToArray())
				if (c is Camera && !c.destroyed && c.go.active && ((Camera)c).enabled) ((Camera)c).RenderFrame();
			while (pendingDestroy.Count > 0)
			{
				Object[] doomed = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in doomed) DestroyNow(o);
			}
			if (pendingLoad != null)
			{
				string level = pendingLoad;
				pendingLoad = null;
				LoadScene(level);
			}
			Input.EndFrame();
			FrameCount++;
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Holds an axis ("Horizontal", "Vertical") at a value until it is set again.</summary>
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

		/// <summary>Presses buttons ("Merge", "Special") or keys (KeyCode names) during the next frame only.</summary>
		public static void Press(params string[] names) { Input.pressed.UnionWith(names); }

		/// <summary>Destroys every object and clears invokes, input, time, frame count, the quit flag and a pending
		/// load; the registered builders stay.</summary>
		public static void Reset()
		{
			DestroyAll();
			Input.axes.Clear();
			Input.pressed.Clear();
			Input.EndFrame();
			time = 0;
			FrameCount = 0;
			QuitRequested = false;
			SceneName = null;
		}

		/// <summary>Every live object of that name, active or not.</summary>
		public static GameObject[] Find(string name) { return objects.FindAll(o => o.name == name).ToArray(); }

		private static MonoBehaviour[] Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in components)
				if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list.ToArray();
		}

		private static void RunInvokes()
		{
			List<Invocation> due = invocations.Where(i => i.due <= time + 1e-6).OrderBy(i => i.due).ToList();
			foreach (Invocation i in due)
			{
				invocations.Remove(i);
				if (!i.target.destroyed) Messages.Call(i.target, i.method);
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			invocations.Add(new Invocation { target = target, method = method, due = time + delay });
		}

		internal static void Added(Component c)
		{
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (building)
			{
				mb.pending = true;
				pendingWake.Add(mb);
			}
			else Refresh(mb);
		}

		/// <summary>Brings a behaviour's Awake, OnEnable and OnDisable calls in line with its state.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.pending) return;
			GameObject go = mb.go;
			bool live = !mb.destroyed && !mb.dying && !go.dying && go.active;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
			bool run = mb.awoken && !mb.destroyed && !mb.dying && !go.dying && go.active && mb.enabled;
			if (run && !mb.running)
			{
				mb.running = true;
				Messages.Call(mb, "OnEnable");
			}
			else if (!run && mb.running)
			{
				mb.running = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		/// <summary>Destroys at once: an object with its descendants and components (all OnDisable calls
		/// first), or one component, or an asset.</summary>
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed || o.dying) return;
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree) g.dying = true;
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
				go.transform.Detach();
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components)
					{
						c.destroyed = true;
						components.Remove(c);
					}
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (component != null && !(component is Transform))
			{
				component.dying = true;
				if (component is MonoBehaviour) Refresh((MonoBehaviour)component);
				component.destroyed = true;
				component.go.components.Remove(component);
				components.Remove(component);
			}
			else if (component == null) o.destroyed = true;
		}

		private static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		private static void DestroyAll()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			components.Clear();
			pendingWake.Clear();
			pendingDestroy.Clear();
			invocations.Clear();
			Physics.Clear();
			pendingLoad = null;
		}

		internal static MissingReferenceException Missing(Object o)
		{
			return new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
		}
	}
}
