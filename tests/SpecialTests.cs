/*
 * Checks the specials of Jack, Mr. B and the shooter, the animation events at the ends of
 * Karlson's merge and unmerge clips, and the timing of a broadcast trigger, each by stepping
 * frames and reading positions, playing clips and logged lines.
 */
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// Jobs 9, 10, 11 and 23: the toys' specials, and the events at the ends of Karlson's clips.
/// </summary>
public class SpecialTests
{
	/// <summary>Runs the frames one by one and gives the highest point the object reached.</summary>
	static Vector3 Highest(string name, int frames)
	{
		// A later position replaces the kept one only when strictly higher, so of equal peaks the
		// first is kept.
		Vector3 highest = At(name);
		for (int i = 0; i < frames; i++)
		{
			Game.Step(1);
			if (At(name).y > highest.y)
				highest = At(name);
		}
		return highest;
	}

	[Fact]
	public void JacksFirstLeapIsSentBackByTheArcTriggerAndTheSecondLandsUnderTheJumpPoint()
	{
		MergeAfterWalking(56);
		Game.Step(1, 1);
		Game.Step(45);
		Game.Step(1, 1);
		Game.Step(45);
		Assert.True(Plays("Jack Button X", "popup"));
		// Two hops bring Jack from -3 to 2, where the prompt for the jump point at x 13 pops up.
		Assert.Equal(13, At("Jack Button X").x, 1);
		Game.Output();

		Game.Step(1, 0, 0, "Special");
		Game.Step(30);
		Assert.True(Plays("Jack Cat", "squeeze1") && Sounds("Jack Cat", "jack big jump"));
		Assert.Equal(2, At("Jack").x, 1);
		Vector3 turn = Highest("Jack", 100);
		Assert.InRange(turn.y, 1.5f, 6);
		Assert.InRange(turn.x, 3, 9);
		// The first leap turns between x 3 and 9, the arc trigger fires once, and Jack lands back
		// at (2, 0).
		Assert.Equal(1, Count(Game.Output(), "The trigger Arc Trigger has been activated"));
		Assert.Equal(2, At("Jack").x, 1);
		Assert.Equal(0, At("Jack").y, 1);

		Game.Step(1, 0, 0, "Special");
		Assert.InRange(Highest("Jack", 120).y, 5, 10);
		// The second leap, with no arc trigger, lands at x 13.
		Assert.DoesNotContain("Arc Trigger", Game.Output());
		Assert.Equal(13, At("Jack").x, 1);
		Assert.Equal(0, At("Jack").y, 1);
	}

	[Fact]
	public void MrBCarriesTheBoxThatTheLeverMadePickableAndPushesItOffWhenHePutsItDown()
	{
		AfterTheIntro();
		Game.Step(575, 1);
		Game.Step(141, -1);
		Game.Step(1, 0, 0, "Merge");
		Game.Step(200);
		// Unlike the next test, which merges straight after 431 frames right and gets no prompt,
		// Karlson walks 575 frames right and 141 back before merging into Mr. B.
		Game.Step(60, 1);
		Assert.True(Plays("Mr. B Button X", "popup"));
		Game.Output();

		Game.Step(1, 0, 0, "Special");
		Game.Step(40);
		GameObject box = Game.Find("Box");
		Assert.Contains("Picking up object \"Box", Game.Output());
		Assert.Equal("Mr. B Cat Bone", box.transform.parent.name);
		Game.Step(150, 1);
		// While carried the box keeps 2.1 ahead of Mr. B in x; once put down it loses its parent
		// and ends beyond x 28.
		Assert.Equal(At("Mr. B").x + 2.1f, box.transform.position.x, 1);
		Assert.InRange(box.transform.position.x, 26, 27);

		Game.Step(1, 0, 0, "Special");
		Game.Step(100);
		Assert.Contains("Putting down object \"Box", Game.Output());
		Assert.Null(box.transform.parent);
		Assert.True(box.transform.position.x > 28);
	}

	[Fact]
	public void BeforeTheLeverMrBGetsNoPromptAndSpecialLeavesTheBox()
	{
		MergeAfterWalking(431);
		Game.Step(60, 1);
		Assert.Equal("Mr. B", Game.Find("Puppeteer").GetComponent<Puppeteer>().puppetObject.name);
		Assert.InRange(At("Mr. B").x, 19.5f, 20.5f);
		Assert.False(Plays("Mr. B Button X", "popup") || Plays("Mr. B Button X", "stay"));
		Game.Output();

		Game.Step(1, 0, 0, "Special");
		Game.Step(60);
		Assert.DoesNotContain("Picking up", Game.Output());
		Assert.Null(Game.Find("Box").transform.parent);
		Assert.Equal(new Vector3(22, 0, 0), At("Box"));
	}

	[Fact]
	public void TheShooterFiresTheNextProjectileThenWaitsOutItsCooldownAndProjectilesDieAfterTheirLifetime()
	{
		MergeAfterWalking(788);
		GameObject[] projectiles = Host.Find("Projectile");
		Assert.True(Plays("Shooter Button Special", "popup") || Plays("Shooter Button Special", "stay"));
		Game.Output();

		Game.Step(1, 0, 0, "Special");
		Game.Step(20);
		Assert.True(projectiles[0].active);
		Assert.InRange(projectiles[0].transform.position.x, 38, 43);
		Assert.InRange(projectiles[0].transform.position.y, 1.5f, 4.5f);
		Assert.False(projectiles[1].active || projectiles[2].active);

		// within the cooldown (3 s) Special fires nothing
		Game.Step(60);
		Game.Step(1, 0, 0, "Special");
		Game.Step(20);
		Assert.False(projectiles[1].active || projectiles[2].active);
		Assert.True(projectiles[0].active);
		// The log was last cleared before the first shot, so one fire line across both presses
		// shows the second press fired nothing.
		Assert.Equal(1, Count(Game.Output(), "\"CTRL_SPECIAL_SHOOT_FIRE\" triggered"));

		// the first has died after its lifetime (3 s); the cooldown is over: the second goes
		Game.Step(120);
		// 20 + 60 + 1 + 20 + 120 = 221 frames have passed since the first shot, and it is
		// inactive.
		Assert.False(projectiles[0].active);
		Game.Step(1, 0, 0, "Special");
		Game.Step(20);
		Assert.Equal(1, Count(Game.Output(), "\"CTRL_SPECIAL_SHOOT_FIRE\" triggered"));
		Assert.True(projectiles[1].active);
		Assert.False(projectiles[0].active || projectiles[2].active);
		Assert.InRange(projectiles[1].transform.position.x, 38, 43);
	}

	[Fact]
	public void KarlsonsMergeClipEndsWithHisVanishBurstAndTheEndOfHisUnmergeClipGivesInputBack()
	{
		AfterTheIntro();
		Game.Step(56, 1);
		Game.Output();
		Game.Step(1, 0, 0, "Merge");
		Game.Step(40);
		// Forty frames in, the merge clip still plays and neither its end event nor the vanish
		// burst has come; by 80 frames both have.
		Assert.True(Plays("Karlson", "merge"));
		Assert.False(Game.Find("Karlson Vanish").particleSystem.isPlaying);
		Assert.DoesNotContain("ANIM_AVATAR_MERGE_END", Game.Output());
		Game.Step(40);
		Assert.Contains("\"ANIM_AVATAR_MERGE_END\" triggered", Game.Output());
		Assert.True(Game.Find("Karlson Vanish").particleSystem.isPlaying);

		Game.Step(120);
		Game.Step(1, 0, 0, "Merge");
		Game.Step(80);
		Assert.True(Plays("Karlson", "unmerge"));
		float x = At("Karlson").x;
		Game.Step(30, 1);
		// Held input moves Karlson nowhere while the unmerge clip plays; only after its end event
		// does walking take him more than a unit.
		Assert.Equal(x, At("Karlson").x, 2);
		Assert.DoesNotContain("ANIM_AVATAR_UNMERGE_END", Game.Output());
		Game.Step(60, 1);
		Assert.Contains("\"ANIM_AVATAR_UNMERGE_END\" triggered", Game.Output());
		Assert.True(At("Karlson").x > x + 1);
	}

	class AnimationEventReceiver : MonoBehaviour
	{
		public string received = "";

		void OnAnimationEvent(string message) { received += message + ";"; }
	}

	[Fact]
	public void ABroadcastTriggerAtAFrameFiresAtThatFramesTimeInTheClip()
	{
		Game.Reset();
		GameObject go = new GameObject("Clock");
		AnimationEventReceiver receiver = go.AddComponent<AnimationEventReceiver>();
		AnimationClip clip = new AnimationClip("tick", 1f);
		clip.frameRate = 30;
		// A 1 s clip at 30 frames a second, so a trigger at its frame 15 falls half a second in.
		clip.AddBroadcastTrigger(15, "half");
		Make.Clips(go, clip).Play("tick");
		// Nothing after 28 host steps and the message by 32, so the trigger fires at its frame's
		// time in the clip, not at host step 15.
		Host.Step(28);
		Assert.Equal("", receiver.received);
		Host.Step(4);
		Assert.Equal("half;", receiver.received);
	}
}
