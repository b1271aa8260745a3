using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The builder of BedLevel: three depth levels laid out along x. Level 0 is the path at z = 0 (ground top y = 0),
/// level 1 lies behind it at z = 20 (top y = -8), level 2 at the bottom (top y = -20). The toys stand behind the
/// path at z = 2.5, where Karlson's merge ray (+z) finds them. Where each thing stands: README.md.
/// </summary>
public static class BedLevel
{
	const float ToyZ = 2.5f;

	public static void Build()
	{
		int level1 = LayerMask.NameToLayer("EnvironmentLevel1");
		int level2 = LayerMask.NameToLayer("EnvironmentLevel2");
		int level3 = LayerMask.NameToLayer("EnvironmentLevel3");

		// ---- Ground: each level's slab reaches under the ones before it, so every probe finds ground ----
		Make.Block("Ground Level 0", new Vector3(-20, -1, -4), new Vector3(27, 0, 8), level1);
		Make.Block("Ground Level 0", new Vector3(33, -1, -4), new Vector3(100, 0, 8), level1);
		Make.Block("Step Too High", new Vector3(-20, 0, -4), new Vector3(-12, 3, 8), level1);
		Make.Block("Book", new Vector3(14.5f, 0, -4), new Vector3(15.5f, 1.5f, 8), level1);
		Make.Block("Pool Floor", new Vector3(27, -2.5f, -4), new Vector3(33, -1.5f, 8), level1);
		Make.Block("Ground Level 1", new Vector3(-20, -9, -4), new Vector3(80, -8, 32), level2);
		Make.Block("Ground Level 2", new Vector3(-20, -21, -4), new Vector3(120, -20, 48), level3);
		// Where the way up from level 1 ends: level 1's probes see only layers 11 and 12, so the character must
		// land on a level-2-layer piece at level 0's height, or it would end the path still on level 1's ground.
		Make.Block("Landing Level 0", new Vector3(68, -1, -4), new Vector3(74, 0, 8), level2);

		// ---- Karlson, the original puppet ----
		GameObject karlson = Make.Object("Karlson", new Vector3(-6, 0, 0));
		Make.Box(karlson, new Vector3(0, 0.5f, 0), Vector3.one);
		karlson.AddComponent<MeshRenderer>();
		PuppeteerProperties karlsonProperties = karlson.AddComponent<PuppeteerProperties>();
		karlsonProperties.movementMode = MoveMode.CONTINUOUS;
		karlsonProperties.movementSpeed = 3.2f;
		karlsonProperties.maximumCrossableHeight = 2;   // the toys: 1, so the book and the pool stop them
		Make.Clips(karlson, "merge", 1.2f, "unmerge", 1f);
		karlson.AddComponent<KarlsonAnimator>();
		GameObject vanish = Make.Object("Karlson Vanish", new Vector3(-6, 0.5f, 0), karlson);
		vanish.AddComponent<ParticleSystem>();
		vanish.AddComponent<KarlsonVanish>();

		// ---- Jack, the jack-in-the-box: hops, and leaps out of a jump zone ----
		GameObject jackDefault, jackCat;
		GameObject jack = Toy("Jack", -3, MoveMode.DISCRETE, 2.5f, out jackDefault, out jackCat);
		Make.Clips(jackDefault, "deadloop", 1f, "dead", 0.5f, "alive", 0.8f, "jumpOff", 0.6f);
		jackDefault.AddComponent<MegaBend>();
		jackDefault.AddComponent<MegaStretch>();
		JackDefaultAnimator jackDefaultAnimator = jackDefault.AddComponent<JackDefaultAnimator>();
		jackDefaultAnimator.boxJumpAudioSource = Make.Sound(jackDefault, "box jump", 0.5f);
		jackDefaultAnimator.mergeAudioSource = Make.Sound(jackDefault, "jack alive", 1.5f);
		Make.Clips(jackCat, "walk1", 0.65f, "walk2", 0.65f, "idle1", 2f, "idle2", 2f,
			"wobble1", 0.5f, "wobble2", 0.5f, "squeeze1", 0.6f, "squeeze2", 0.6f);
		jackCat.AddComponent<MegaBend>();
		jackCat.AddComponent<MegaStretch>();
		CatJackAnimator catJackAnimator = jackCat.AddComponent<CatJackAnimator>();
		catJackAnimator.walkAudioSource = Make.Sound(jackCat, "jack hop", 0.4f);
		catJackAnimator.bigJumpAudioSource = Make.Sound(jackCat, "jack big jump", 1f);
		catJackAnimator.idleHappyAudioSource = Make.Sound(jackCat, "jack happy", 1f);
		catJackAnimator.idleSadAudioSource = Make.Sound(jackCat, "jack sad", 1f);
		jack.AddComponent<JackJump>();
		AbortJumpOnTrigger abortJump = jack.AddComponent<AbortJumpOnTrigger>();
		Prompt("Jack Button X", jack, new Vector3(-3, 2, ToyZ)).AddComponent<ButtonXJackAnimator>();

		// ---- Mr. B, the catbagger: carries Transportable objects ----
		GameObject mrBDefault, mrBCat;
		GameObject mrB = Toy("Mr. B", 17, MoveMode.CONTINUOUS, 3f, out mrBDefault, out mrBCat);
		MrBTransport transport = mrB.AddComponent<MrBTransport>();
		GameObject pickupZone = Make.Object("Mr. B Pickup Zone", new Vector3(17, 0, ToyZ), mrB);
		transport.pickupZone = Make.Box(pickupZone, new Vector3(1.5f, 0.5f, 0), new Vector3(1.5f, 1, 1), true);
		transport.transportBoneDefault = Make.Object("Mr. B Default Bone", new Vector3(17, 0.5f, ToyZ), mrBDefault).transform;
		transport.transportBoneCat = Make.Object("Mr. B Cat Bone", new Vector3(17, 0.5f, ToyZ), mrBCat).transform;
		Make.Clips(mrB, "idle", 2f, "drive", 1f, "driveshovel", 1f, "pickup", 0.5f, "putdown", 0.32f, "rotatewheels", 1f,
			"rotatewheelspickup", 1f, "ears", 1f, "lookleft", 1f, "lookaround", 1.5f, "lookright", 1f,
			"collision", 0.5f, "toodeep", 0.8f, "knockback", 1.5f);
		CatbaggerAnimator catbagger = mrB.AddComponent<CatbaggerAnimator>();
		catbagger.motorAudioSource = Make.Sound(mrB, "motor", 1f);
		catbagger.pickupAudioSource = Make.Sound(mrB, "pickup", 0.5f);
		catbagger.putdownAudioSource = Make.Sound(mrB, "putdown", 0.5f);
		catbagger.knockbackAudioSource = Make.Sound(mrB, "knockback", 1f);
		catbagger.collisionAudioSource = Make.Sound(mrB, "collision", 0.5f);
		Prompt("Mr. B Button X", mrB, new Vector3(17, 2, ToyZ)).AddComponent<ButtonXMrBAnimator>();

		// ---- The shooter: fires pooled projectiles ----
		GameObject shooterDefault, shooterCat;
		GameObject shooter = Toy("Shooter", 36, MoveMode.CONTINUOUS, 3f, out shooterDefault, out shooterCat);
		ShooterSpecial shooterSpecial = shooter.AddComponent<ShooterSpecial>();
		shooterSpecial.catSubobject = shooterCat;
		shooterSpecial.projectileSpawnPoint = Make.Object("Shooter Spawn Point", new Vector3(37, 1, ToyZ), shooterCat).transform;
		shooterSpecial.shootCooldown = 3f;
		shooterSpecial.projectiles = new GameObject[3];
		for (int i = 0; i < shooterSpecial.projectiles.Length; i++)
		{
			GameObject projectile = Make.Object("Projectile", new Vector3(36, -30, 0));
			Make.Box(projectile, Vector3.zero, Vector3.one * 0.3f);
			projectile.AddComponent<Rigidbody>();
			projectile.AddComponent<Projectile>().lifetime = 3f;
			projectile.active = false;
			shooterSpecial.projectiles[i] = projectile;
		}
		Prompt("Shooter Button Special", shooter, new Vector3(36, 2, ToyZ)).AddComponent<ButtonSpecialShooterAnimator>();

		GameObject[] characters = { karlson, jack, mrB, shooter };

		// ---- Jack's jump zone (x 2..5) to the ground under x 13, over the knockback zone; a trigger on the arc aborts the first leap ----
		GameObject jumpZoneObject = Make.Block("Jump Zone", new Vector3(2, 0, -2), new Vector3(5, 3, 1), 0, true);
		JumpZone jumpZone = jumpZoneObject.AddComponent<JumpZone>();
		jumpZone.jumpToPoint = Make.Object("Jump Target", new Vector3(13, 5, 0)).transform;
		jumpZone.reactionObject = jack;
		abortJump.reactToTriggers = new GameObject[] { Trigger("Arc Trigger", new Vector3(7.5f, 3, -2), new Vector3(8.5f, 9, 1), 1, jack) };

		// ---- Knockback zone (x 9.5..10.5): pushes every character but Karlson back ----
		GameObject knockback = Make.Block("Knockback Zone", new Vector3(9.5f, 0, -2), new Vector3(10.5f, 1.5f, 1), 0, true);
		knockback.AddComponent<KnockbackZone>().exception = karlson;

		// ---- The Transportable box; Karlson passing the lever (x 24) makes it pickable ----
		GameObject lever = Trigger("Pickup Lever", new Vector3(24, 0, -2), new Vector3(25, 3, 1), 0, karlson);
		GameObject box = Make.Object("Box", new Vector3(22, 0, 0));
		box.tag = "Transportable";
		Make.Box(box, new Vector3(0, 0.5f, 0), Vector3.one);
		box.AddComponent<MeshRenderer>();
		box.AddComponent<Rigidbody>().useGravity = false;
		TransportableProperties boxProperties = box.AddComponent<TransportableProperties>();
		boxProperties.canBePickedUp = false;
		CanBePickedUpOnTrigger pickable = box.AddComponent<CanBePickedUpOnTrigger>();
		pickable.reactToTriggers = new GameObject[] { lever };
		pickable.transportableProperties = boxProperties;

		// ---- The pool (float zone over a pit 1.5 deep, x 27..33) with a floating box ----
		Make.Block("Pool", new Vector3(27, -1.5f, -3), new Vector3(33, 0, 1), 0, true).AddComponent<FloatZone>();
		GameObject floatingBox = Make.Object("Floating Box", new Vector3(30, -1, -2));
		Make.Box(floatingBox, Vector3.zero, Vector3.one);
		floatingBox.AddComponent<MeshRenderer>();
		floatingBox.AddComponent<Rigidbody>();

		// ---- Trigger A (x 40): light, collider, visibility, sound, particles ----
		GameObject triggerA = Trigger("Trigger A", new Vector3(40, 0, -2), new Vector3(41, 3, 1), 0, characters);
		GameObject lamp = Make.Object("Lamp", new Vector3(41, 4, 4));
		lamp.AddComponent<Light>().enabled = false;
		ActivateLightOnTrigger lampOn = lamp.AddComponent<ActivateLightOnTrigger>();
		lampOn.reactToTriggers = new GameObject[] { triggerA };
		lampOn.delay = 0.5f;
		GameObject barrier = Make.Block("Barrier", new Vector3(42, 0, 4), new Vector3(43, 2, 5));
		barrier.collider.enabled = false;
		ActivateColliderOnTrigger barrierOn = barrier.AddComponent<ActivateColliderOnTrigger>();
		barrierOn.reactToTriggers = new GameObject[] { triggerA };
		barrierOn.delay = 0.5f;
		GameObject sign = Make.Object("Sign", new Vector3(43, 2, 5));
		sign.AddComponent<MeshRenderer>();
		Make.Object("Sign Picture", new Vector3(43, 2.5f, 5), sign).AddComponent<SkinnedMeshRenderer>();
		sign.AddComponent<ChangeObjectVisibilityOnTrigger>().reactToTriggers = new GameObject[] { triggerA };
		GameObject bell = Make.Object("Bell", new Vector3(40, 3, 5));
		Make.Sound(bell, "bell", 2f);
		bell.AddComponent<PlaySoundOnTrigger>().reactToTriggers = new GameObject[] { triggerA };
		GameObject fountain = Make.Object("Fountain", new Vector3(44, 0, 5));
		PlayParticleEffectOnTrigger fountainEffect = fountain.AddComponent<PlayParticleEffectOnTrigger>();
		fountainEffect.reactToTriggers = new GameObject[] { triggerA };
		fountainEffect.targetParticleSystem = fountain.AddComponent<ParticleSystem>();

		// ---- Trigger B (x 46): position, explode, deactivate, destroy ----
		GameObject triggerB = Trigger("Trigger B", new Vector3(46, 0, -2), new Vector3(47, 3, 1), 0, characters);
		GameObject crate = Make.Object("Crate", new Vector3(46, 0, 5));
		crate.AddComponent<MeshRenderer>();
		ChangePositionOnTrigger move = crate.AddComponent<ChangePositionOnTrigger>();
		move.reactToTriggers = new GameObject[] { triggerB };
		move.targetPosition = new Vector3(47, 3, 6);
		GameObject vase = Make.Object("Vase", new Vector3(47, 1, 5));
		vase.AddComponent<MeshRenderer>();
		CreateRigidbodyAndExplodeOnTrigger explode = vase.AddComponent<CreateRigidbodyAndExplodeOnTrigger>();
		explode.reactToTriggers = new GameObject[] { triggerB };
		explode.force = new Vector3(120, 600, 0);
		GameObject lantern = Make.Object("Lantern", new Vector3(48, 2, 5));
		lantern.AddComponent<Light>();
		DeactivateObjectOnTrigger lanternOff = lantern.AddComponent<DeactivateObjectOnTrigger>();
		lanternOff.reactToTriggers = new GameObject[] { triggerB };
		lanternOff.delay = 1f;
		GameObject cup = Make.Object("Cup", new Vector3(49, 1, 5));
		cup.AddComponent<MeshRenderer>();
		DestroyObjectOnTrigger cupGone = cup.AddComponent<DestroyObjectOnTrigger>();
		cupGone.reactToTriggers = new GameObject[] { triggerB };
		cupGone.delay = 1f;

		// ---- Trigger C (x 52, once): Bert walks with his step sounds, the Hand moves, the camera watches Bert ----
		GameObject triggerC = Trigger("Trigger C", new Vector3(52, 0, -2), new Vector3(53, 3, 1), 1, characters);
		GameObject bert = Make.Object("Bert", new Vector3(50, 0, 6));
		bert.AddComponent<SkinnedMeshRenderer>();
		AnimationClip walk = new AnimationClip("walk", 4f);
		for (int i = 0; i < 4; i++)
		{
			AnimationEvent step = new AnimationEvent();
			step.time = 0.5f + i;
			step.functionName = i % 2 == 0 ? "PlayStep" : "PlayStep2";
			walk.AddEvent(step);
		}
		Make.Clips(bert, walk);
		BertAnimator bertAnimator = bert.AddComponent<BertAnimator>();
		bertAnimator.movementAudioSource = Make.Sound(bert, "step", 0.3f);
		bertAnimator.movement2AudioSource = Make.Sound(bert, "step 2", 0.3f);
		PlayAnimationOnTrigger bertWalk = bert.AddComponent<PlayAnimationOnTrigger>();
		bertWalk.reactToTriggers = new GameObject[] { triggerC };
		bertWalk.animationToPlay = "walk";
		bertWalk.normalizedAnimationSpeed = 0.25f;   // of the 4 s clip per second: normal speed
		TweenMovementOnTrigger bertPath = bert.AddComponent<TweenMovementOnTrigger>();
		bertPath.reactToTriggers = new GameObject[] { triggerC };
		bertPath.pathNodes = new Transform[] { Make.Object("Bert Node 1", new Vector3(53, 0, 6)).transform, Make.Object("Bert Node 2", new Vector3(57, 0, 6)).transform };
		bertPath.speed = 2f;
		bertPath.easeType = iTween.EaseType.linear;
		GameObject hand = Make.Object("Hand", new Vector3(52, 6, 6));
		hand.AddComponent<SkinnedMeshRenderer>();
		Make.Clips(hand, "idle", 3f);
		hand.AddComponent<HandAnimator>();
		PlayAnimationOnTrigger handMove = hand.AddComponent<PlayAnimationOnTrigger>();
		handMove.reactToTriggers = new GameObject[] { triggerC };
		handMove.animationToPlay = "idle";
		handMove.crossfade = true;
		handMove.normalizedAnimationSpeed = 0.1f;
		InvokeEventOnTrigger watchBert = triggerC.AddComponent<InvokeEventOnTrigger>();
		watchBert.reactToTriggers = new GameObject[] { triggerC };
		watchBert.targetObject = bert;
		watchBert.zDistance = 10;
		watchBert.eventName = "Bert Walks";
		watchBert.duration = 4f;

		// ---- Camera zone (x 56..62): the camera holds still at (59, 4), 12 away ----
		CameraZone cameraZone = Make.Block("Camera Zone", new Vector3(56, 0, -2), new Vector3(62, 4, 1), 0, true).AddComponent<CameraZone>();
		cameraZone.viewingDistance = 12;
		cameraZone.fixViewingPosition = true;
		cameraZone.viewingPosition = new Vector2(59, 4);

		// ---- Level changes: down at x 64..66 (level 0), up at x 70..72 (level 1) ----
		Transition("Transition Down", new Vector3(64, 0, -2), new Vector3(66, 3, 1), 1,
			new Vector3(65, 10, 0), new Vector3(65, 10, 20), new Vector3(65, -6.7f, 20));
		Transition("Transition Up", new Vector3(70, -8, 18), new Vector3(72, -5, 22), 0,
			new Vector3(71, -6.7f, 20), new Vector3(71, 10, 20), new Vector3(71, 10, 0));

		// ---- Level 1: a door to EndScene (x 50), a gate solid only on level 1 (x 75), the edge at x 80 ----
		GameObject exitDoor = Trigger("Exit Door", new Vector3(50, -8, 18), new Vector3(51, -5, 22), 0, characters);
		ChangeLevelOnTrigger exit = exitDoor.AddComponent<ChangeLevelOnTrigger>();
		exit.reactToTriggers = new GameObject[] { exitDoor };
		exit.levelToLoad = "EndScene";
		exit.delay = 1f;
		Make.Block("Level Gate", new Vector3(75, -8, 23), new Vector3(76, -5, 24))
			.AddComponent<ActivateColliderOnSpecificLevels>().isActiveOnLevel = new bool[] { false, true, false };

		// ---- The final trigger (x 92, level 0): the "Final Event", then EndScene ----
		GameObject finalTrigger = Trigger("Final Trigger", new Vector3(92, 0, -2), new Vector3(93, 3, 1), 1, characters);
		InvokeEventOnTrigger finalEvent = finalTrigger.AddComponent<InvokeEventOnTrigger>();
		finalEvent.reactToTriggers = new GameObject[] { finalTrigger };
		finalEvent.targetObject = karlson;
		finalEvent.zDistance = 15;
		finalEvent.eventName = "Final Event";
		finalEvent.duration = 8f;

		// ---- The camera: intro flight, following, quakes, image effects ----
		GameObject camera = Make.Object("Main Camera", new Vector3(-30, 20, -40));
		camera.AddComponent<Camera>();
		camera.AddComponent<Rigidbody>().useGravity = false;
		SidescrollerCamera follow = camera.AddComponent<SidescrollerCamera>();
		follow.startWithIntro = true;
		follow.introStartPosition = camera.transform.position;
		follow.focusObject = karlson;
		follow.enableEarthquakes = true;
		follow.earthquakeAudioSource = Make.Sound(camera, "earthquake", 3f);
		follow.earthquake2AudioSource = Make.Sound(camera, "earthquake 2", 3f);
		follow.specialDistanceObjects = new GameObject[] { mrB };
		follow.specialViewingDistances = new float[] { 10 };
		follow.defaultViewingDistance = 7;
		camera.AddComponent<EnableDepthTexture>();
		camera.AddComponent<GUIOverlay>().shader = Shader.Find("Hidden/GUIOverlay");

		// ---- Music ----
		GameObject music = Make.Object("Music", new Vector3(0, 0, -10));
		MusicController musicController = music.AddComponent<MusicController>();
		musicController.accentAudioSources = new AudioSource[]
		{
			Make.Sound(music, "accent 1", 3f), Make.Sound(music, "accent 2", 3f), Make.Sound(music, "accent 3", 3f), Make.Sound(music, "accent 4", 3f),
		};
		musicController.horrorAudioSource = Make.Sound(music, "horror", 6f);
		Make.Clips(music, "Fade Out", 2f);

		// ---- The Puppeteer last, so every listener has subscribed when its Start casts the first character and level ----
		GameObject puppeteerObject = Make.Object("Puppeteer", new Vector3(-6, 10, 0));
		puppeteerObject.AddComponent<Rigidbody>().useGravity = false;
		Puppeteer puppeteer = puppeteerObject.AddComponent<Puppeteer>();
		puppeteer.puppetObject = karlson;
		puppeteer.currentLevel = 0;
	}

	/// <summary>A toy standing behind the path: tag, Control layer, collider, properties, merge animator, sub-objects, A prompt, sparkle and smoke.</summary>
	static GameObject Toy(string name, float x, MoveMode mode, float speed, out GameObject defaultParts, out GameObject catParts)
	{
		Vector3 position = new Vector3(x, 0, ToyZ);
		GameObject toy = Make.Object(name, position);
		toy.tag = "Controllable Toy";
		toy.layer = LayerMask.NameToLayer("Control");
		Make.Box(toy, new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 1));
		PuppeteerProperties properties = toy.AddComponent<PuppeteerProperties>();
		properties.movementMode = mode;
		properties.movementSpeed = speed;
		properties.maximumCrossableHeight = 1;
		JackAnimator merging = toy.AddComponent<JackAnimator>();
		defaultParts = Make.Object(name + " Default", position, toy);
		defaultParts.AddComponent<MeshRenderer>();
		catParts = Make.Object(name + " Cat", position, toy);
		catParts.AddComponent<SkinnedMeshRenderer>();
		merging.defaultSubobjects = defaultParts;
		merging.catSubobjects = catParts;
		Prompt(name + " Button A", toy, position + Vector3.up * 2.5f).AddComponent<ButtonAAnimator>();
		GameObject sparkle = Make.Object(name + " Sparkle", position + Vector3.up, toy);
		sparkle.AddComponent<ParticleSystem>();
		sparkle.AddComponent<MergePossibleSparkle>();
		GameObject smoke = Make.Object(name + " Smoke", position, toy);
		smoke.AddComponent<ParticleSystem>();
		smoke.AddComponent<ExhaustSmoke>();
		return toy;
	}

	/// <summary>A button prompt over its owner, with its popup, stay and popout clips.</summary>
	static GameObject Prompt(string name, GameObject owner, Vector3 position)
	{
		GameObject prompt = Make.Object(name, position, owner);
		Make.Clips(prompt, "popup", 0.3f, "stay", 1f, "popout", 0.3f);
		return prompt;
	}

	/// <summary>A TriggerZone between min and max for those objects; enterCount > 0 limits its enter events.</summary>
	static GameObject Trigger(string name, Vector3 min, Vector3 max, int enterCount, params GameObject[] reactionObjects)
	{
		GameObject go = Make.Block(name, min, max, 0, true);
		TriggerZone zone = go.AddComponent<TriggerZone>();
		zone.reactionObjects = reactionObjects;
		zone.limitedNumberOfEnterEvents = enterCount > 0;
		zone.numberOfPossibleEnterEvents = enterCount > 0 ? enterCount : 1;
		return go;
	}

	/// <summary>A TransitionZone to a level along a path (its first node is where the walk starts), with its down prompt.</summary>
	static void Transition(string name, Vector3 min, Vector3 max, int targetLevel, params Vector3[] nodes)
	{
		GameObject go = Make.Block(name, min, max, 0, true);
		iTweenPath path = go.AddComponent<iTweenPath>();
		path.nodes = new List<Vector3>(nodes);
		TransitionZone zone = go.AddComponent<TransitionZone>();
		zone.targetPath = path;
		zone.targetLevel = targetLevel;
		zone.zDistance = 20;
		zone.playerInput = 1;
		Prompt(name + " Prompt", go, (min + max) * 0.5f + Vector3.up * 3).AddComponent<ButtonDownAnimator>();
	}
}
