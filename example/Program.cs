/*
 * Runs a text-driven session of the game on a headless host: three named scene builders are
 * registered, one scene is loaded, and each input line either prints object details or sets input
 * and advances frames. A frame command sets every axis it collects, presses any bare words once
 * before stepping, then runs up to N frames and prints one status line. Reading stops at end of
 * input or as soon as the host reports a quit request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: registers the scene builders, loads the first scene and runs frames as standard input asks.
///   N [Axis=value ...] [Name ...]   N frames with those axes held (others back to 0), the names pressed on the first
///   show NAME                       every object of that name: position, active, what plays, what is disabled
///   # ...                           a comment
/// </summary>
public static class Program
{
	/// <summary>
	/// Only these axes are reset to 0 on each frame command; any other axis named as Name=value
	/// keeps its last value until named again.
	/// </summary>
	static readonly string[] Axes = { "Horizontal", "Vertical" };

	public static void Main(string[] args)
	{
		Host.AddScene("MainMenu", Scenes.MainMenu);
		Host.AddScene("EndScene", Scenes.EndScene);
		Host.AddScene("BedLevel", BedLevel.Build);
		// The first command-line argument picks the starting scene, e.g. "BedLevel" skips the
		// menu.
		Host.LoadScene(args.Length > 0 ? args[0] : "MainMenu");

		string line;
		// The quit check comes first, so no further line is read once a quit is requested.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Everything from '#' on is dropped, so a comment may also follow a command on the
			// same line.
			int comment = line.IndexOf('#');
			if (comment >= 0)
				line = line.Substring(0, comment);
			line = line.Trim();
			if (line.Length == 0)
				continue;
			if (line.StartsWith("show "))
			{
				Show(line.Substring(5).Trim());
				continue;
			}

			// A null separator splits on any whitespace and empty entries are removed, so words[0]
			// always exists after the empty-line check.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			int frames;
			// Example: "10 Horizontal=1 A" runs 10 frames with Horizontal 1, Vertical 0 and A
			// pressed; "go 10" prints "? go 10".
			if (!int.TryParse(words[0], out frames))
			{
				Console.WriteLine("? " + line);
				continue;
			}
			Dictionary<string, float> axes = new Dictionary<string, float>();
			foreach (string axis in Axes)
				axes[axis] = 0;
			List<string> presses = new List<string>();
			for (int i = 1; i < words.Length; i++)
			{
				// Requiring equals > 0 makes a word starting with '=' a press; a malformed number
				// after '=' makes float.Parse throw.
				int equals = words[i].IndexOf('=');
				if (equals > 0)
					axes[words[i].Substring(0, equals)] = float.Parse(words[i].Substring(equals + 1), CultureInfo.InvariantCulture);
				else
					presses.Add(words[i]);
			}
			foreach (KeyValuePair<string, float> axis in axes)
				Host.SetAxis(axis.Key, axis.Value);
			if (presses.Count > 0)
				Host.Press(presses.ToArray());
			// Stepping stops early on a quit request, and the status line then ends with "(quit)".
			for (int i = 0; i < frames && !Host.QuitRequested; i++)
				Host.Step();
			Status();
		}
	}

	/// <summary>[frame F] Scene, and in BedLevel the current character, its position and level.</summary>
	static void Status()
	{
		string status = "[frame " + Host.FrameCount + "] " + Host.SceneName;
		if (Host.SceneName == "BedLevel")
		{
			foreach (GameObject go in Host.Find("Puppeteer"))
			{
				Puppeteer puppeteer = go.GetComponent<Puppeteer>();
				// A Puppeteer object without the component or without a puppet adds nothing to the
				// status.
				if (puppeteer != null && puppeteer.puppetObject != null)
					status += " " + puppeteer.puppetObject.name + " " + puppeteer.puppetObject.transform.position + " level " + puppeteer.currentLevel;
			}
		}
		if (Host.QuitRequested)
			status += " (quit)";
		Console.WriteLine(status);
	}

	static void Show(string name)
	{
		GameObject[] found = Host.Find(name);
		if (found.Length == 0)
			Console.WriteLine("show " + name + ": no such object");
		foreach (GameObject go in found)
		{
			List<string> parts = new List<string>();
			parts.Add(go.active ? "active" : "inactive");
			if (go.transform.localScale != Vector3.one)
				parts.Add("scale " + go.transform.localScale);
			Animation animation = go.GetComponent<Animation>();
			if (animation != null)
			{
				List<string> clips = new List<string>();
				// Only clip names recorded by Make.Clips are checked, so "clips []" means none of
				// those is playing.
				foreach (string clip in Make.ClipNames)
					if (animation.IsPlaying(clip))
						clips.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:F2}/{2:F2}s", clip, animation[clip].time, animation[clip].length));
				parts.Add("clips [" + string.Join(", ", clips) + "]");
			}
			List<string> sounds = new List<string>(), disabled = new List<string>();
			foreach (AudioSource source in go.GetComponents<AudioSource>())
				if (source.isPlaying)
					sounds.Add(source.clip.name + (source.volume != 1 ? string.Format(CultureInfo.InvariantCulture, " volume {0:F2}", source.volume) : "")
						+ (source.pitch != 1 ? string.Format(CultureInfo.InvariantCulture, " pitch {0:F2}", source.pitch) : ""));
			if (sounds.Count > 0)
				parts.Add("sounds [" + string.Join(", ", sounds) + "]");
			if (Array.Exists(go.GetComponents<ParticleSystem>(), system => system.isPlaying))
				parts.Add("particles playing");
			Camera camera = go.camera;
			if (camera != null)
				parts.Add("camera [depth texture " + camera.depthTextureMode + ", culling mask " + camera.cullingMask
					+ (camera.targetTexture != null ? ", target " + camera.targetTexture.width + "x" + camera.targetTexture.height : "") + "]");
			if (go.GetComponent<MeshRenderer>() != null && !go.GetComponent<MeshRenderer>().enabled)
				disabled.Add("MeshRenderer");
			if (go.GetComponent<SkinnedMeshRenderer>() != null && !go.GetComponent<SkinnedMeshRenderer>().enabled)
				disabled.Add("SkinnedMeshRenderer");
			if (go.light != null && !go.light.enabled)
				disabled.Add("Light");
			if (camera != null && !camera.enabled)
				disabled.Add("Camera");
			if (go.collider != null && !go.collider.enabled)
				disabled.Add("Collider");
			if (disabled.Count > 0)
				parts.Add("disabled [" + string.Join(", ", disabled) + "]");
			Console.WriteLine("show " + go.name + ": " + go.transform.position + " " + string.Join(", ", parts));
		}
	}
}
