using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// Jobs 13 to 20: the camera, the music, the trigger zones and their reactions, the final event, the float zone,
/// the level gate, the animators and the image effects, in BedLevel.
/// </summary>
public class WorldTests
{
	/// <summary>From the start on level 0: right past Trigger C (its event holds Karlson 4 s), then down to level 1 at x 65.</summary>
	static void GoDownToLevelOne()
	{
		Game.Step(1080, 1);
		Game.Step(260);
		Game.Step(228, 1);
		Game.Step(1, 0, -1);
		Game.Step(330);
		Assert.Equal(1, Game.Find("Puppeteer").GetComponent<Puppeteer>().currentLevel);
	}

	/// <summary>Walks frame by frame until the console shows the text; gives what it showed.</summary>
	static string WalkUntil(string text, float horizontal, int frames = 1200)
	{
		string seen = "";
		for (int i = 0; i < frames && !seen.Contains(text); i++)
		{
			Game.Step(1, horizontal);
			seen += Game.Output();
		}
		Assert.Contains(text, seen);
		return seen;
	}

	/// <summary>Waits until no accent plays, then until one starts, and gives it.</summary>
	static AudioSource NextAccent()
	{
		AudioSource[] accents = Game.Find("Music").GetComponent<MusicController>().accentAudioSources;
		for (int i = 0; i < 1500 && accents.Any(source => source.isPlaying); i++)
			Game.Step(1);
		for (int i = 0; i < 1500 && !accents.Any(source => source.isPlaying); i++)
			Game.Step(1);
		return accents.Single(source => source.isPlaying);
	}

	[Fact]
	public void TheCameraFliesInWithInputLockedThenFollowsAtItsDistanceFartherForMrBAndPTakesAScreenshot()
	{
		Game.Load("BedLevel");
		Game.Step(1);
		AssertNear(new Vector3(-30, 20, -40), At("Main Camera"), 0.5f);
		Game.Step(430, 1);
		Assert.Equal(-6, At("Karlson").x, 2);
		Assert.True(Sounds("Main Camera", "earthquake") || Sounds("Main Camera", "earthquake 2"));
		// The first quake (7 s to 8.5 s) pushes the camera off at random; it is back at rest by 12 s.
		Game.Step(289);
		AssertNear(new Vector3(-6, 2, -7), At("Main Camera"), 0.3f);

		Game.Output();
		Game.Step(1, 0, 0, "P");
		string screenshot = Regex.Match(Game.Output(), @"Screenshot (screenshot_\d+\.png) taken").Groups[1].Value;
		Assert.True(File.Exists(screenshot));
		File.Delete(screenshot);

		Game.Step(431, 1);
		Game.Step(1, 0, 0, "Merge");
		Game.Step(300);
		AssertNear(new Vector3(17, 2, -10.5f), At("Main Camera"), 0.3f);
	}

	[Fact]
	public void OfTwoOverlappingCameraZonesTheOneEnteredFirstHoldsTheCameraUntilItIsLeft()
	{
		Game.Load("BedLevel");
		// BedLevel has one camera zone (x 56..62, camera at (59, 4), 12 away); a second one, following at 20, overlaps its right part.
		CameraZone second = Make.Block("Second Camera Zone", new Vector3(60, 0, -2), new Vector3(68, 4, 1), 0, true).AddComponent<CameraZone>();
		second.viewingDistance = 20;
		Game.Step(600);
		Game.Step(1080, 1);
		Game.Step(260);
		Game.Step(160, 1);
		Assert.InRange(At("Karlson").x, 59.8f, 61);
		Game.Step(150);
		AssertNear(new Vector3(59, 4, -12), At("Main Camera"), 0.3f);

		Game.Step(60, 1);
		Assert.InRange(At("Karlson").x, 62.6f, 63.4f);
		Game.Step(200);
		AssertNear(At("Karlson") + new Vector3(0, 2, -20), At("Main Camera"), 0.3f);
	}

	[Fact]
	public void TheFirstQuakeBringsTheHorrorAccentAndLaterAccentsPlayQuieterOnLevelOne()
	{
		Game.Load("BedLevel");
		Game.Step(430);
		Assert.True(Sounds("Music", "horror") && Plays("Music", "Fade Out"));
		Assert.Equal(0.4f, NextAccent().volume, 3);
		GoDownToLevelOne();
		Assert.Equal(0.25f, NextAccent().volume, 3);
	}

	[Fact]
	public void TriggerZonesSetOffEachReactionAfterItsDelay()
	{
		AfterTheIntro();
		Game.Output();
		Assert.False(Game.Find("Lamp").light.enabled || Game.Find("Barrier").collider.enabled);
		Assert.False(Game.Find("Sign").GetComponent<MeshRenderer>().enabled || Game.Find("Sign Picture").GetComponent<SkinnedMeshRenderer>().enabled);
		Assert.Equal(0.1f, Game.Find("Hand").animation["idle"].normalizedSpeed, 3);

		// Trigger A: renderers, sound and particles at once; light and collider after 0.5 s
		WalkUntil("The trigger Trigger A has been activated", 1);
		Assert.True(Game.Find("Sign").GetComponent<MeshRenderer>().enabled && Game.Find("Sign Picture").GetComponent<SkinnedMeshRenderer>().enabled);
		Assert.True(Sounds("Bell", "bell") && Game.Find("Fountain").particleSystem.isPlaying);
		Game.Step(25, 1);
		Assert.False(Game.Find("Lamp").light.enabled || Game.Find("Barrier").collider.enabled);
		Game.Step(10, 1);
		Assert.True(Game.Find("Lamp").light.enabled && Game.Find("Barrier").collider.enabled);

		// Trigger B: the crate moves, the vase is blown up, the lantern goes out and the cup is destroyed after 1 s
		WalkUntil("The trigger Trigger B has been activated", 1);
		Assert.Equal(new Vector3(47, 3, 6), At("Crate"));
		Game.Step(30, 1);
		Assert.True(At("Vase").y > 3);
		Assert.True(Game.Find("Lantern").active && Host.Find("Cup").Length == 1);
		Game.Step(35, 1);
		Assert.False(Game.Find("Lantern").active);
		Assert.Empty(Host.Find("Cup"));

		// Trigger C: Bert walks his path with his clip and steps, the Hand moves, the camera watches Bert, input locked
		WalkUntil("The trigger Trigger C has been activated", 1);
		float karlson = At("Karlson").x;
		string heard = "";
		for (int i = 0; i < 120; i++)
		{
			Game.Step(1, 1);
			heard += (Sounds("Bert", "step") ? "1" : "") + (Sounds("Bert", "step 2") ? "2" : "");
		}
		Assert.True(Plays("Bert", "walk") && Plays("Hand", "idle"));
		Assert.Matches("^1+2+$", heard);
		Assert.Equal(karlson, At("Karlson").x, 2);
		Assert.InRange(At("Bert").x, 52.5f, 54.5f);
		Assert.InRange(At("Main Camera").z, -10.5f, -9.5f);
		Assert.InRange(At("Main Camera").x, 52, 54);
		Game.Step(150);
		Assert.Equal(new Vector3(57, 0, 6), At("Bert"));
		Game.Step(30, 1);
		Assert.True(At("Karlson").x > karlson + 1);
	}

	[Fact]
	public void TheExitDoorOnLevelOneLoadsTheEndSceneASecondAfterKarlsonReachesIt()
	{
		AfterTheIntro();
		GoDownToLevelOne();
		Game.Output();
		WalkUntil("The trigger Exit Door has been activated", -1, 300);
		Game.Step(55);
		Assert.Equal("BedLevel", Host.SceneName);
		Game.Step(10);
		Assert.Equal("EndScene", Host.SceneName);
	}

	[Fact]
	public void LimitedTriggersFireOnlyTheirCountWhileUnlimitedOnesFireOnEveryEntry()
	{
		AfterTheIntro();
		Game.Output();
		Game.Step(1080, 1);
		Game.Step(260);
		Game.Step(240, -1);
		Assert.True(At("Karlson").x < 39);
		Game.Step(300, 1);
		Assert.True(At("Karlson").x > 53.5f);
		string log = Game.Output();
		Assert.Equal(3, Count(log, "The trigger Trigger A has been activated"));
		Assert.Equal(3, Count(log, "The trigger Trigger B has been activated"));
		Assert.Equal(1, Count(log, "The trigger Trigger C has been activated"));
	}

	[Fact]
	public void TheFinalEventLocksInputWalksKarlsonLeftWithQuakesBackToBackThenLoadsTheEndScene()
	{
		AfterTheIntro();
		Game.Step(1080, 1);
		Game.Step(260);
		Game.Output();
		WalkUntil("The trigger Final Trigger has been activated", 1, 900);
		float x = At("Karlson").x;
		Game.Step(110, 1);
		Assert.Equal(x, At("Karlson").x, 2);
		for (int second = 3; second < 8; second++)
		{
			Game.Step(60);
			Assert.NotEmpty(Host.Find("TEMP QUAKE OBJECT"));
			Assert.True(Sounds("Main Camera", "earthquake") || Sounds("Main Camera", "earthquake 2"));
		}
		Assert.InRange(At("Karlson").x, x - 18, x - 14);
		Game.Step(55);
		Assert.Equal("BedLevel", Host.SceneName);
		Game.Step(30);
		Assert.Equal("EndScene", Host.SceneName);
	}

	[Fact]
	public void TheFloatZoneHoldsItsBoxUpNearTheSurface()
	{
		Game.Load("BedLevel");
		Game.Step(1);
		Assert.Equal(-1, At("Floating Box").y, 1);
		// pushed up, it rises to below the surface; slowed down, it hardly sinks back on the way
		float highest = -1, fallBack = 0;
		for (int i = 0; i < 600; i++)
		{
			Game.Step(1);
			highest = Mathf.Max(highest, At("Floating Box").y);
			fallBack = Mathf.Max(fallBack, highest - At("Floating Box").y);
		}
		Assert.InRange(highest, -0.7f, -0.35f);
		Assert.True(fallBack < 0.08f, "fell back " + fallBack);
	}

	[Fact]
	public void TheLevelGateIsSolidOnlyOnLevelOne()
	{
		AfterTheIntro();
		Collider gate = Game.Find("Level Gate").collider;
		Assert.False(gate.enabled);
		GoDownToLevelOne();
		Assert.True(gate.enabled);
		Game.Step(100, 1);
		Game.Step(1, 0, 1);
		Game.Step(400);
		Assert.Equal(0, Game.Find("Puppeteer").GetComponent<Puppeteer>().currentLevel);
		Assert.False(gate.enabled);
	}

	[Fact]
	public void JacksAndMrBsAnimatorsPlayWhatTheirCallersAsk()
	{
		AfterTheIntro();
		// Jack's default parts come alive while Karlson can merge, and die when he walks on
		Game.Step(56, 1);
		Assert.True(Plays("Jack Default", "alive") && Sounds("Jack Default", "jack alive"));
		Game.Step(30, 1);
		Assert.True(Plays("Jack Default", "dead"));
		Assert.False(Sounds("Jack Default", "jack alive"));
		Game.Step(60);
		Assert.True(Plays("Jack Default", "deadloop"));

		// merged, a hop plays a walk clip with the hop sound, the stop a wobble, then the idle of the other head
		Game.Step(30, -1);
		Game.Step(1, 0, 0, "Merge");
		Game.Step(200);
		Game.Step(1, 1);
		Game.Step(10);
		Assert.True(Plays("Jack Cat", "walk2") && Sounds("Jack Cat", "jack hop"));
		Game.Step(40);
		Assert.True(Plays("Jack Cat", "wobble1"));
		Game.Step(40);
		Assert.True(Plays("Jack Cat", "idle2"));

		// three more hops; the fourth lands in the knockback zone, and Mr. B plays his knockback
		for (int hop = 0; hop < 3; hop++)
		{
			Game.Step(1, 1);
			Game.Step(45);
		}
		Assert.False(Plays("Mr. B", "knockback"));
		Game.Step(1, 1);
		Game.Step(30);
		Assert.True(Plays("Mr. B", "knockback") && Sounds("Mr. B", "knockback"));
	}

	[Fact]
	public void TheCameraRendersWithADepthTextureAndTheGUILayerGoesToTheOverlayEachFrame()
	{
		Game.Load("BedLevel");
		Game.Step(2);
		GameObject camera = Game.Find("Main Camera");
		GUIOverlay overlay = camera.GetComponent<GUIOverlay>();
		Material material = (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(overlay);
		Camera gui = Game.Find("GUICamera").camera;
		Assert.Equal(DepthTextureMode.Depth, camera.camera.depthTextureMode);
		Assert.False(gui.enabled);
		Assert.Equal(1 << 13, gui.cullingMask);
		RenderTexture first = gui.targetTexture;
		Assert.Same(first, material.GetTexture("_GUITexture"));
		Game.Step(1);
		Assert.NotSame(first, gui.targetTexture);
		Assert.Same(gui.targetTexture, material.GetTexture("_GUITexture"));

		camera.GetComponent<EnableDepthTexture>().enabled = false;
		overlay.enabled = false;
		Assert.Equal(DepthTextureMode.None, camera.camera.depthTextureMode);
		Assert.Empty(Host.Find("GUICamera"));
	}
}
