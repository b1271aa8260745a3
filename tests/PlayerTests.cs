/*
 * Drives BedLevel's characters by held axes and pressed buttons, then checks positions, logged
 * event lines and the puppeteer's private input fields read by reflection. Jack moves in hops of
 * 2.5 units, so his positions below are traced from his start at x -3. Game.Output is called
 * before an action so that later Contains checks see only what that action printed.
 */
using UnityEngine;
using Xunit;
using static Game;

public class PlayerTests
{
	/// <summary>BedLevel after its intro (input counts from here on).</summary>
	static Puppeteer Begin()
	{
		AfterTheIntro();
		return Game.Find("Puppeteer").GetComponent<Puppeteer>();
	}

	/// <summary>Karlson walks to Jack and merges; Jack is the character when this returns.</summary>
	static Puppeteer MergeJack()
	{
		MergeAfterWalking(56);
		return Game.Find("Puppeteer").GetComponent<Puppeteer>();
	}

	static void Hop(float direction)
	{
		// One frame of push starts a hop; the 45 idle frames let it finish before the next call.
		Game.Step(1, direction);
		Game.Step(45);
	}

	static bool InputAllowed(Puppeteer puppeteer)
	{
		return Game.Field<bool>(puppeteer, "_inputAllowed");
	}

	[Fact]
	public void KarlsonWalksAlongTheGroundStandsAtRestAndStopsBeforeAStepTooHighAndAGapNarrowerThanHim()
	{
		Begin();
		// He stops within -3..-2.6 and is still there after thirty idle frames, so standing does
		// not drift.
		Game.Step(60, 1);
		Assert.InRange(At("Karlson").x, -3.0f, -2.6f);
		Game.Step(30);
		Assert.InRange(At("Karlson").x, -3.0f, -2.6f);
		Game.Output();

		// Walking left, the step too high stops him near x -11.5 at y 0, and the refusal is logged
		// with his name.
		Game.Step(200, -1);
		Assert.InRange(At("Karlson").x, -11.7f, -11.3f);
		Assert.Equal(0, At("Karlson").y, 2);
		Assert.Contains("\"CTRL_MOVE_TOOHIGH\" triggered with parameters \"Karlson", Game.Output());

		// BedLevel's ground has no gap. Walking right, one 0.2 wide (Karlson is 1 wide) opens in every slab just ahead of his centre.
		Game.Step(10, 1);
		float x = At("Karlson").x;
		foreach (string slab in new string[] { "Ground Level 0", "Ground Level 1", "Ground Level 2" })
			foreach (GameObject block in Host.Find(slab)) block.layer = 0;
		// The left block ends at x + 0.1 and the right begins at x + 0.3: a 0.2 gap whose edge is
		// 0.1 ahead of Karlson's centre.
		Make.Block("Left Of The Gap", new Vector3(-12, -1, -4), new Vector3(x + 0.1f, 0, 8), Constants.ENVIRONMENTLEVEL1_LAYER);
		Make.Block("Right Of The Gap", new Vector3(x + 0.3f, -1, -4), new Vector3(0, 0, 8), Constants.ENVIRONMENTLEVEL1_LAYER);
		for (int frame = 0; frame < 30; frame++)
		{
			Game.Step(1, 1);
			// Each frame he must stay within 0.1 of where he started, so he never steps past the
			// gap's edge.
			Assert.InRange(At("Karlson").x, x, x + 0.1f);
		}
	}

	[Fact]
	public void MrBIsStoppedByTheBookAndThePoolEdgeAndIdlesAtRest()
	{
		Begin();
		Game.Step(431, 1);
		Assert.InRange(At("Karlson").x, 16.5f, 17.5f);
		Game.Step(1, 0, 0, "Merge");
		Game.Step(200);
		CatbaggerAnimator mrB = Game.Find("Mr. B").GetComponent<CatbaggerAnimator>();
		Game.Output();

		Game.Step(20, -1);
		// Going left Mr. B stops within 16..16.4 on the too-high check, and his collision source
		// sounds.
		Assert.InRange(At("Mr. B").x, 16.0f, 16.4f);
		Assert.Contains("\"CTRL_MOVE_TOOHIGH\" triggered with parameters \"Mr. B", Game.Output());
		Assert.True(mrB.collisionAudioSource.isPlaying);

		Game.Step(30);
		Assert.True(mrB.animation.IsPlaying("idle"));
		Assert.InRange(At("Mr. B").x, 16.0f, 16.4f);

		// Going right he halts at 26..26.4 on the too-deep check, with his knockback source
		// playing.
		Game.Step(230, 1);
		Assert.InRange(At("Mr. B").x, 26.0f, 26.4f);
		Assert.Contains("\"CTRL_MOVE_TOODEEP\" triggered with parameters \"Mr. B", Game.Output());
		Assert.True(mrB.knockbackAudioSource.isPlaying);
	}

	[Fact]
	public void JackHopsHisSpeedAPushWithInputLockedForTheHop()
	{
		Puppeteer puppeteer = MergeJack();
		Game.Step(1, 1);
		Game.Step(20);
		Assert.InRange(At("Jack").x, -2.5f, -1f);
		Assert.False(InputAllowed(puppeteer));
		// This push comes 21 frames into a hop, while input is locked, so it is dropped: the hop
		// ends at -3 + 2.5 = -0.5, not at 2.
		Game.Step(1, 1);
		Game.Step(24);
		Assert.Equal(-0.5f, At("Jack").x, 2);
		Assert.True(InputAllowed(puppeteer));
		Hop(1);
		Assert.Equal(2f, At("Jack").x, 2);
	}

	[Fact]
	public void JackBeforeAStepTooHighHopsBackToTheLastValidGroundAndThenNoFurther()
	{
		MergeJack();
		Hop(-1);
		Hop(-1);
		Hop(-1);
		// Three hops left: -3, -5.5, -8, -10.5.
		Assert.Equal(-10.5f, At("Jack").x, 2);
		Hop(-1);
		// The fourth hop would land beyond the step, so Jack ends back near x -11.2 and a further
		// push does not even start a hop.
		Assert.InRange(At("Jack").x, -11.3f, -11.1f);
		Game.Output();
		Hop(-1);
		Assert.InRange(At("Jack").x, -11.3f, -11.1f);
		Assert.DoesNotContain("CTRL_MOVE_DISCRETE_START", Game.Output());
	}

	[Fact]
	public void TransitionZonesTakeKarlsonDownToLevelOneAndBackUpWithInputLockedOnTheWay()
	{
		Puppeteer puppeteer = Begin();
		// Right past Trigger C, which holds Karlson over the 260 idle frames, then on into the
		// down zone where its prompt pops up.
		Game.Step(1080, 1);
		Game.Step(260);
		Game.Step(228, 1);
		Assert.True(Game.Find("Transition Down Prompt").animation.IsPlaying("popup"));
		// out of the zone down does nothing; in it, up is the wrong way
		Game.Step(40, -1);
		// Vertical -1 out of the zone changes nothing; back in it, Vertical 1, the wrong way, also
		// leaves input allowed.
		Game.Step(1, 0, -1);
		Assert.True(InputAllowed(puppeteer));
		Game.Step(40, 1);
		Game.Step(1, 0, 1);
		Assert.True(InputAllowed(puppeteer));

		Game.Step(1, 0, -1);
		Game.Step(100, 1);
		// 100 frames after going down, input is locked and the level still reads 0; it reads 1
		// only 230 frames later, at about (65, -8, 20).
		Assert.False(InputAllowed(puppeteer));
		Assert.Equal(0, puppeteer.currentLevel);
		Game.Step(230);
		Assert.Equal(1, puppeteer.currentLevel);
		AssertNear(new Vector3(65, -8, 20), At("Karlson"), 0.3f);
		Assert.True(InputAllowed(puppeteer));

		Game.Step(100, 1);
		Game.Step(1, 0, 1);
		Game.Step(100);
		Assert.False(InputAllowed(puppeteer));
		Game.Step(300);
		Assert.Equal(0, puppeteer.currentLevel);
		AssertNear(new Vector3(71, 0, 0), At("Karlson"), 0.3f);
		Assert.True(InputAllowed(puppeteer));
	}

	[Fact]
	public void KarlsonBeforeJackMergesAndJackRegrowsAsTheCharacter()
	{
		Puppeteer puppeteer = Begin();
		Game.Step(56, 1);
		Assert.Contains("\"CTRL_MERGE_ABLE\" triggered with parameters \"Jack", Game.Output());
		Assert.True(Game.Find("Jack Sparkle").particleSystem.isPlaying && Game.Find("Jack Smoke").particleSystem.isPlaying);
		Assert.True(Game.Find("Jack Button A").animation.IsPlaying("popup") && Game.Find("Jack Default").animation.IsPlaying("alive"));

		Game.Step(1, 0, 0, "Merge");
		Game.Step(40);
		Assert.True(Game.Find("Karlson").animation.IsPlaying("merge"));
		Assert.False(Game.Find("Jack Sparkle").particleSystem.isPlaying);
		// Forty frames into the merge Karlson is still the puppet; by 100 frames the vanish burst
		// plays and Jack is.
		Assert.Equal("Karlson", puppeteer.puppetObject.name);
		Game.Step(60);
		Assert.True(Game.Find("Karlson Vanish").particleSystem.isPlaying);
		Assert.Equal("Jack", puppeteer.puppetObject.name);
		// Jack's cat parts are shown, his default parts hidden, and he stands on Karlson's spot,
		// about (-3, 0, -0.5).
		Assert.True(Game.Find("Jack Cat").active && !Game.Find("Jack Default").active);
		AssertNear(new Vector3(-3, 0, -0.5f), At("Jack"), 0.3f);
		Game.Step(100);
		Assert.Equal(1, Game.Find("Jack").transform.localScale.x, 2);
		Assert.True(InputAllowed(puppeteer));
	}

	[Fact]
	public void MergedJackUnmergesWithKarlsonInHisPlaceAndJackSetDownBehind()
	{
		Puppeteer puppeteer = MergeJack();
		Assert.True(Game.Find("Jack Button A").animation.IsPlaying("stay"));
		Game.Step(1, 0, 0, "Merge");
		Game.Step(80);
		Assert.Equal("Karlson", puppeteer.puppetObject.name);
		// Karlson appears on Jack's spot while Jack is set down 3.5 behind in z.
		AssertNear(new Vector3(-3, 0, -0.5f), At("Karlson"), 0.3f);
		AssertNear(new Vector3(-3, 0, 3), At("Jack"), 0.3f);
		Assert.True(Game.Find("Karlson").animation.IsPlaying("unmerge"));
		Assert.False(InputAllowed(puppeteer));
		Game.Step(70);
		Assert.True(InputAllowed(puppeteer));
		Assert.True(Game.Find("Jack Default").active);
	}

	[Fact]
	public void UnmergingIsRefusedWhereTheSpotBehindIsTakenByAToyOrItsGroundIsOutOfReach()
	{
		// The layout has no such spot on a merged toy's way, so two are added behind Jack's way:
		// a toy at his own spot (x -3) and ground 1.5 high behind x -5.5.
		Game.Load("BedLevel");
		// Tagged as a toy, this block covers the spot behind Jack's merge position, x -3 at z
		// 2..3.
		Make.Block("Blocking Toy", new Vector3(-3.5f, 0, 2), new Vector3(-2.5f, 1, 3)).tag = "Controllable Toy";
		// Ground 1.5 high at x -6..-5, behind Jack's first hop left; both blocks exist before the
		// intro's frames run.
		Make.Block("Raised Ground", new Vector3(-6, 0, 2), new Vector3(-5, 1.5f, 3), LayerMask.NameToLayer("EnvironmentLevel1"));
		Game.Step(600);
		Puppeteer puppeteer = Game.Find("Puppeteer").GetComponent<Puppeteer>();
		Game.Step(56, 1);
		Game.Step(1, 0, 0, "Merge");
		Game.Step(200);
		Assert.Equal("Jack", puppeteer.puppetObject.name);
		Game.Step(1, 0, 0, "Merge");   // the toy stands behind
		Game.Step(20);
		Hop(-1);
		Assert.Equal(-5.5f, At("Jack").x, 2);
		Game.Step(1, 0, 0, "Merge");   // the ground behind is too high
		Game.Step(100);
		Assert.Equal("Jack", puppeteer.puppetObject.name);
		string output = Game.Output();
		Assert.DoesNotContain("\"CTRL_UNMERGE_ABLE\" triggered", output);
		Assert.DoesNotContain("\"CTRL_UNMERGE_UNMERGE\" triggered", output);

		Hop(-1);
		// One more hop, to -8, leaves both blocks behind, and unmerging becomes available.
		Assert.Contains("\"CTRL_UNMERGE_ABLE\" triggered", Game.Output());
	}

	[Fact]
	public void InputLocksCountEveryLockAndExtraReleasesAreNotBanked()
	{
		Game.Load("BedLevel");
		Game.Step(1);
		Puppeteer puppeteer = Game.Find("Puppeteer").GetComponent<Puppeteer>();
		// a second event during the intro: the intro's end releases one of the two locks
		EventInformation karlsonEvent = new EventInformation(7, Game.Find("Karlson"));
		EventMessenger.CastEvent(EventTypes.EVNT_START, karlsonEvent);
		Game.Step(600);
		// Two EVNT_START events were cast, the intro's and this one; the intro's end released one,
		// leaving one lock, so Karlson stays at his start x -6.
		Assert.Equal(1, Game.Field<int>(puppeteer, "_inputLocks"));
		Game.Step(30, 1);
		Assert.Equal(-6, At("Karlson").x, 2);

		// two releases too many are not kept for the next lock
		EventMessenger.CastEvent(EventTypes.EVNT_END);
		EventMessenger.CastEvent(EventTypes.EVNT_END);
		// Three releases against one lock: none are kept, so the next EVNT_START locks input
		// again.
		EventMessenger.CastEvent(EventTypes.EVNT_END);
		EventMessenger.CastEvent(EventTypes.EVNT_START, karlsonEvent);
		Game.Step(30, 1);
		Assert.Equal(-6, At("Karlson").x, 2);
		Assert.False(InputAllowed(puppeteer));

		// One release frees that lock, and 30 frames of walking take Karlson from -6 to about
		// -4.5.
		EventMessenger.CastEvent(EventTypes.EVNT_END);
		Game.Step(30, 1);
		Assert.InRange(At("Karlson").x, -4.7f, -4.3f);
	}

	[Fact]
	public void TheKnockbackZonePushesJackThreeUnitsBackWithInputLocked()
	{
		Puppeteer puppeteer = MergeJack();
		for (int i = 0; i < 4; i++)
			Hop(1);
		Game.Output();
		Game.Step(1, 1);   // the fifth hop lands in the zone (x 9.5)
		Game.Step(29);
		Assert.Contains("\"KNBZ_ONENTER\" triggered", Game.Output());
		Assert.True(Game.Find("Mr. B").animation.IsPlaying("knockback"));
		Game.Step(30);   // the hop is over; the push still locks input
		Assert.False(InputAllowed(puppeteer));
		Game.Step(60);
		// Four hops made -3 + 4 × 2.5 = 7; the fifth reached 9.5, and the push back three units
		// leaves about 6.5.
		Assert.InRange(At("Jack").x, 6.2f, 6.8f);
		Game.Step(20);
		Assert.True(InputAllowed(puppeteer));
	}
}
