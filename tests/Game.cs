using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine keeps one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes as the program does, and keeps what the engine's console printed.
/// </summary>
static class Game
{
	public static StringWriter Log = new StringWriter();

	public static void Load(string scene)
	{
		Reset();
		Host.LoadScene(scene);
	}

	/// <summary>BedLevel with the intro over (input counts from here on).</summary>
	public static void AfterTheIntro()
	{
		Load("BedLevel");
		Step(600);
	}

	/// <summary>BedLevel after the intro: Karlson walks right for the frames given, then merges into the toy before him.</summary>
	public static void MergeAfterWalking(int frames)
	{
		AfterTheIntro();
		Step(frames, 1);
		Step(1, 0, 0, "Merge");
		Step(200);
	}

	public static void Reset()
	{
		Log = new StringWriter();
		Console.SetOut(Log);
		Host.Reset();
		Host.AddScene("MainMenu", Scenes.MainMenu);
		Host.AddScene("EndScene", Scenes.EndScene);
		Host.AddScene("BedLevel", BedLevel.Build);
	}

	/// <summary>Holds the axes (others at rest), presses the names on the first frame, then runs the frames.</summary>
	public static void Step(int frames, float horizontal = 0, float vertical = 0, params string[] press)
	{
		Host.SetAxis("Horizontal", horizontal);
		Host.SetAxis("Vertical", vertical);
		Host.Press(press);
		Host.Step(frames);
	}

	public static GameObject Find(string name)
	{
		return Host.Find(name)[0];
	}

	public static void AssertNear(Vector3 expected, Vector3 actual, float margin)
	{
		Assert.True((expected - actual).magnitude < margin, "expected " + expected + ", was " + actual);
	}

	public static Vector3 At(string name) { return Find(name).transform.position; }

	public static bool Plays(string name, string clip) { return Find(name).animation.IsPlaying(clip); }

	public static bool Sounds(string name, string clip)
	{
		return Find(name).GetComponents<AudioSource>().Any(source => source.isPlaying && source.clip.name == clip);
	}

	public static int Count(string text, string line) { return Regex.Matches(text, Regex.Escape(line)).Count; }

	/// <summary>A private field of a script, read as the script sees it.</summary>
	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
	}

	/// <summary>What the console printed since the last call.</summary>
	public static string Output()
	{
		string text = Log.ToString();
		Log.GetStringBuilder().Clear();
		return text;
	}
}

/// <summary>
/// A subscriber that records the messages it gets.
/// </summary>
class Recorder : MonoBehaviour
{
	public string received = "";

	void OnEvent() { received += "event;"; }
	void OnValue(object value) { received += value + ";"; }
}
