using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for building scenes in code, with blank placeholders for the art.
/// </summary>
public static class Make
{
	/// <summary>Every clip name given to an Animation here, so that `show` can ask which of them play.</summary>
	public static readonly SortedSet<string> ClipNames = new SortedSet<string>();

	/// <summary>A new object at a world position, under a parent if one is given.</summary>
	public static GameObject Object(string name, Vector3 position, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = isTrigger;
		return box;
	}

	/// <summary>An object whose box collider spans min to max in world space.</summary>
	public static GameObject Block(string name, Vector3 min, Vector3 max, int layer = 0, bool isTrigger = false)
	{
		GameObject go = Object(name, (min + max) * 0.5f);
		go.layer = layer;
		Box(go, Vector3.zero, max - min, isTrigger);
		return go;
	}

	/// <summary>An AudioSource with a blank clip of that name and length.</summary>
	public static AudioSource Sound(GameObject go, string clipName, float length)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip(clipName, length);
		return source;
	}

	/// <summary>An Animation holding clips: each an AnimationClip, or a name and a length for a blank one.</summary>
	public static Animation Clips(GameObject go, params object[] clips)
	{
		Animation animation = go.AddComponent<Animation>();
		for (int i = 0; i < clips.Length; i++)
		{
			AnimationClip clip = clips[i] as AnimationClip;
			if (clip == null)
				clip = new AnimationClip((string)clips[i], System.Convert.ToSingle(clips[++i]));
			animation.AddClip(clip, clip.name);
			ClipNames.Add(clip.name);
		}
		return animation;
	}

	/// <summary>A menu item: its fade and selection clips and MenuItemAnimator.</summary>
	public static GameObject MenuItem(string name, Vector3 position)
	{
		GameObject go = Object(name, position);
		go.AddComponent<MeshRenderer>();
		Clips(go, "fadein", 0.5f, "fadeout", 0.5f, "select", 0.2f, "deselect", 0.2f);
		go.AddComponent<MenuItemAnimator>();
		return go;
	}
}

/// <summary>The builders of MainMenu and EndScene.</summary>
public static class Scenes
{
	public static void MainMenu()
	{
		GameObject camera = Make.Object("Main Camera", new Vector3(0, 0, -10));
		camera.AddComponent<Camera>();
		Animation cameraAnimation = Make.Clips(camera, "cameraFadeOut", 1f);

		GameObject menu = Make.Object("MenuControl", Vector3.zero);
		MenuControl control = menu.AddComponent<MenuControl>();
		control.navAudioSource = Make.Sound(menu, "nav", 0.2f);
		control.enterAudioSource = Make.Sound(menu, "enter", 0.5f);
		control.musicAudioSource = Make.Sound(menu, "menu music", 60f);
		control.mainCameraAnimation = cameraAnimation;
		control.logo = Make.MenuItem("Logo", new Vector3(0, 2, 0));
		control.whitePlane = Make.MenuItem("White Plane", new Vector3(0, 0, 1));
		control.buttons = new GameObject[]
		{
			Make.MenuItem("Start Button", new Vector3(0, 0, 0)),
			Make.MenuItem("Quit Button", new Vector3(0, -1, 0)),
			Make.MenuItem("Presentation Button", new Vector3(0, -2, 0)),
		};
		control.presentationSheets = new GameObject[]
		{
			Make.MenuItem("Presentation Sheet 1", new Vector3(0, 0, -1)),
			Make.MenuItem("Presentation Sheet 2", new Vector3(0, 0, -1)),
		};
	}

	public static void EndScene()
	{
		GameObject camera = Make.Object("Main Camera", new Vector3(0, 0, -10));
		camera.AddComponent<Camera>();
		Make.Object("HitAnyKey", Vector3.zero).AddComponent<HitAnyKeyToContinue>();
	}
}
