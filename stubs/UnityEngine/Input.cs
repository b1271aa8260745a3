// Stand-in for the Unity engine: Input (axes, buttons and keys, fed by the host) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, P = 112 }

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> pressed = new HashSet<string>();   // pressed for the next frame
		private static readonly HashSet<string> down = new HashSet<string>();       // down during this frame

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame() { down.Clear(); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
	}
}
