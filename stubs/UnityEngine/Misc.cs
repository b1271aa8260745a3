// Stand-in for the Unity engine: Time, Application, Screen, Debug, attributes, message options and MissingReferenceException.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)Host.time; } }
	}

	public static class Application
	{
		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLoad = name; }

		public static void Quit() { Host.QuitRequested = true; }

		/// <summary>Writes a blank file of that name.</summary>
		public static void CaptureScreenshot(string filename, int superSize) { File.WriteAllBytes(filename, new byte[0]); }
	}

	public static class Screen
	{
		public static bool showCursor { get; set; } = true;
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		// The exception's type, message and stack, without the reflection frames of the message call.
		internal static void LogException(Exception e)
		{
			string[] frames = (e.StackTrace ?? "").Split('\n').Where(line => !line.Contains(" System.Reflection.")).ToArray();
			LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", frames));
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class MissingReferenceException : SystemException
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
