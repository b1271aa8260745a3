using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// By default we require the character to sit on a rigid body for physics to apply properly
[RequireComponent(typeof(Rigidbody))]

/*
 * Puppeteer class. This class controls the player object(s) and is most relevant to the handling of player input.
 */
public class Puppeteer : MonoBehaviour
{
	// Instance attributes -----------------------------------------------------

    // puppetObject               - A GameObject reference to the GameObject that sits on top of each level. Rather than moving each of the control objects around and manually
    //                              keeping them in sync, this class assumes that each player/control object has exactly the same movement schema and thus only changes the active
    //                              player/control character when a toy merge occurs.
    public GameObject puppetObject;

    // currentLevel               - An integer value signifying the current level that the character is on.
    // _propertiesComponent       - A reference to the PuppeteerProperties script attached to the current puppetObject.
    //
    // _positionBefore            - A Vector3 property that determines where the player character (not the puppet object, the parent object) was standing before it changed positions.
    //                              This way, the player character can easily be shifted back to where it was standing were it to hit an obstacle by setting its transform position
    //                              properties back to this value.
    // _positionBeforeLeft        - A Vector3 property that determines where the player character (not the puppet object, the parent object) was standing before it changed positions,
    //                              but only while attempting to move leftwards.
    // _positionBeforeRight       - A Vector3 property that determines where the player character (not the puppet object, the parent object) was standing before it changed positions,
    //                              but only while attempting to move rightwards.
    // _originalPuppetObject      - A reference to the original puppet object that began the game scene, the puppet object controlled by Karlson.
    //
    // _isCurrentPuppetOriginal   - A boolean property that determines if the active puppet object is the original puppet object.
    // _inputAllowed              - A boolean property that determines if player input to control the puppet object should be allowed.
    // _inputLocks                - An integer property that, when higher than zero, forces the player to be unable to control the puppet object, but can still potentially trigger scripted events.
    //
    // _ableToMergeWithToy        - A reference to a GameObject that has a MergeParameters script attached, and allows the active puppet object to merge with itself.
    // _ableToUnmergeFromToy      - A boolean property that determines if the current active control object can unmerge itself from a toy object at any given moment.
	//
	// _transportedObject         - A reference to an object being transported with the Frog.
    //
    // _pathMovementActive        - A boolean property that determines if the character is being animated as being moved automatically along a predetermined path.
    // _discreteMovementActive    - A boolean property that determines if the character is being animated as being moved conditionally along a predetermined path.
    //
    // _transitionZoneComponent   - A reference to a TransitionZone script attached to a GameObject that has a collider that the player can go through to access a higher level.
    // 
    // _jumpInProgress            - A boolean property that determines if the frog is jumping.
    //
    // _finaleStarted             - A boolean property that determines if a final event has started.
    //
    // _pathMovementPlayerInput   - A number property that determines the user's input at the time when the automated path movement began.
    //                              If this number is positive, the player was heading right and the acceleration direction will be the same.
    //                              If this number is negative, the player was heading left and the acceleration direction will be the same.
    //                              If this number is zero, the player will be decelerated until stopping fully, as if in discrete movement mode.

    public int currentLevel;
    private PuppeteerProperties	   _propertiesComponent;
	private Vector3				   _positionBefore, _positionBeforeLeft, _positionBeforeRight;
    private GameObject             _originalPuppetObject;
	private bool				   _isCurrentPuppetOriginal = true;
	private bool				   _inputAllowed = true;
    private int                    _inputLocks = 0;
    
    private GameObject             _ableToMergeWithToy;
    private bool                   _ableToUnmergeFromToy = false;

	private GameObject             _transportedObject;

	private bool                   _pathMovementActive = false, _discreteMovementActive = false;
    private TransitionZone         _transitionZoneComponent;

    private bool                   _jumpInProgress = false;

    private bool                   _finaleStarted = false;
    
	/* Puppeteer::Pathing Properties
	 * This section of properties is used specifically to move the character along a predetermined path. This behaviour is used when a level change is needed (a character moves from Level 2
     * to Level 3 for example. Because the player does not have the ability to fly, the character must be automatically moved along the TransitionZone's path transform until it lands on the target
     * level. Its _pathMovementActive bool is set to true and the appropriate variables will be set in both the internal and external scripts.
	 * 
	 * _pathMovementPlayerInput  - A number property that determines the user's input at the time when the automated path movement began.
	 *								If this number is positive, the player was heading right and the acceleration direction will be the same.
	 *								If this number is negative, the player was heading left and the acceleration direction will be the same.
	 *								If this number is zero, the player will be decelerated until stopping fully, as if in discrete movement mode.
	 */

	private float                  _pathMovementPlayerInput = 0;

	// Methods -----------------------------------------------------------------

	// Start() - Unity's built-in method for setting up whatever needs to be set up for the behaviour this attaches to.
	void Start()
	{
        Screen.showCursor = false;

        // STEP 1: Register Events
        EventMessenger.Subscribe(this, EventTypes.ANIM_AVATAR_UNMERGE_END,             "OnUnmergeKarlsonComplete");
        EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_MERGE_END,           "OnMergeToyComplete");
        EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_UNMERGE_END,         "OnUnmergeToyComplete");
        EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_MERGE_DISAPPEAR,     "OnDisappearToyComplete");
        EventMessenger.Subscribe(this, EventTypes.ANIM_MRB_PICKUP_HOOKOBJECT,          "OnObjectHooked");
        EventMessenger.Subscribe(this, EventTypes.ANIM_MRB_PUTDOWN_UNHOOKOBJECT,       "OnObjectUnhooked");
        
        EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_TRANSPORT_PICKUP,       "OnSpecialTransportPickup");
        EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_TRANSPORT_PUTDOWN,      "OnSpecialTransportPutdown");
        EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_JUMP_ANTICIPATE,        "OnSpecialJumpAnticipate");
        EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_JUMP_LAND,              "OnSpecialJumpLand");

        EventMessenger.Subscribe(this, EventTypes.EVNT_START,                          "OnEventStart");
        EventMessenger.Subscribe(this, EventTypes.EVNT_END,                            "OnEventEnd");

        EventMessenger.Subscribe(this, EventTypes.TRNZ_ONENTER,                        "OnTransitionZoneEnter");
        EventMessenger.Subscribe(this, EventTypes.TRNZ_ONEXIT,                         "OnTransitionZoneExit");
        EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_CHANGELEVEL,               "OnChangeLevel");
        
        EventMessenger.Subscribe(this, EventTypes.KNBZ_ONENTER,                        "OnKnockbackZoneEntered");

        // STEP 2: Check to see that the current puppet object is set up correctly
        _originalPuppetObject = puppetObject;
        
		SetPuppetObject(puppetObject);

        // STEP 3: Set the level properly
        EventMessenger.CastEvent(EventTypes.CTRL_MOVE_CHANGELEVEL, currentLevel);
	}

	// Update() - Unity's built-in method for updating things every frame, such as animations, control input, and more.
	void Update()
	{
		RaycastHit raycastMergeify = new RaycastHit();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("MainMenu");
        }

		// STEP 1: Get the vertical axis value, if we're allowed to. Vertical values will determine whether to change levels via transition zones.
		float verticalAxis = 0;
		if (_inputAllowed)
		{
			verticalAxis = Input.GetAxis("Vertical");
		}

		// STEP 2: If applicable, check if the player is using a transition zone to shift to a new level.
		if (_transitionZoneComponent)
		{
			if ((verticalAxis < -0.5 && _transitionZoneComponent.targetLevel > currentLevel) || (verticalAxis > 0.5 && _transitionZoneComponent.targetLevel < currentLevel))
			{
                EventMessenger.CastEvent(EventTypes.EVNT_START, new EventInformation(_transitionZoneComponent.zDistance, puppetObject));
				
				EventMessenger.CastEvent(EventTypes.CTRL_MOVE_PATH_START);

                // NOTE: TEMPORARY HEIGHT CODE
                List<Vector3> nodes = _transitionZoneComponent.targetPath.nodes;
                if (_transitionZoneComponent.reversePath)
                {
                    // Reverses the zone's own node list in place, so it must be reversed back
                    // below; any early exit between the two reversals would leave the zone's path
                    // flipped for the next use.
                    nodes.Reverse();
                }

                // Built after the reversal, so index 0 is the start node in travel order. The path
                // must have at least two nodes: with one, jumpArray is empty and the DISCRETE case
                // throws on jumpArray[0].
                Vector3[] pathNodeArray = _transitionZoneComponent.targetPath.nodes.ToArray();
                // Drops the first node, so iTween starts from the snapped position rather than
                // walking back to node 0. Four nodes give a three-point path made of nodes 1 to 3.
                Vector3[] jumpArray = new Vector3[pathNodeArray.Length - 1];
                for (int i = 1; i < pathNodeArray.Length;  i++)
                {
                    jumpArray[i - 1] = pathNodeArray[i];
                }
                switch (_propertiesComponent.movementMode)
                {
                    case MoveMode.CONTINUOUS:
                        // Continuous mode keeps x and z and takes only the start node's height, so
                        // the walk into the path stays smooth. Discrete mode instead jumps
                        // straight to the first target node.
                        transform.position = (Vector3.right * transform.position.x) + (Vector3.up * pathNodeArray[0].y) + (Vector3.forward * transform.position.z);
                        break;
                    case MoveMode.DISCRETE:
                        transform.position = jumpArray[0];
                        break;
                }
                // NOTE: END TEMPORARY CODE

                if (_transitionZoneComponent.reversePath)
                {
                    nodes.Reverse();
                }

				// Set before the tween starts so the movement branches below treat every frame as
				// moving, whatever the axis reads, until OnPathMovementComplete clears it.
				_pathMovementActive = true;
                _pathMovementPlayerInput = _transitionZoneComponent.playerInput;
				Hashtable args = new Hashtable();
                args.Add("path", jumpArray);
				// Path speed is tied to the walking speed, 2.2 times movementSpeed, so a faster
				// character also changes level faster.
				args.Add("speed", _propertiesComponent.movementSpeed * 2.2f);
				args.Add("easeType", iTween.EaseType.linear);
                // Only continuous movers are tweened onto the first path point. Discrete movers
                // were already placed on jumpArray[0] above.
                args.Add("moveToPath", _propertiesComponent.movementMode == MoveMode.CONTINUOUS);
				args.Add("orientToPath", true);
				args.Add("oncomplete", "OnPathMovementComplete");
				args.Add("oncompletetarget", gameObject);
				// The target level is carried through to the completion callback, which both
				// raises the level-change event and resets the tracked positions for that level.
				args.Add("oncompleteparams", _transitionZoneComponent.targetLevel);
				iTween.MoveTo(gameObject, args);
			}
		}

		// STEP 3: Get the horizontal axis value, if we're allowed to.
		// NOTE: Way more complicated for the object! Mostly for collision issues.
		float horizontalAxis = 0;
        // During the finale the character walks left on its own and ignores input. This takes
        // effect two seconds after the "Final Event" starts, through StartFinale.
        if (_finaleStarted)
        {
            horizontalAxis = -1;
        }
		else if (_inputAllowed)
		{
			horizontalAxis = Input.GetAxis("Horizontal");
		}

        if (_propertiesComponent && _propertiesComponent.movementMode == MoveMode.CONTINUOUS)
        {
            // STEP 4: Check to see if, by moving further in some direction, the player's character will hit an incline it can't climb or glitchily discover an edge.
            bool collisionBlockedByTooHeight = false, collisionBlockedByTooDeep = false;
            bool collisionBlockedByTooHeightRight = false, collisionBlockedByTooDeepRight = false;

            // Do a check to see if there will be any issues with movement.
            if (Mathf.Abs(horizontalAxis) >= 0.1f)
            {
                // Get values for features on the left and right of the object.
                RaycastHit raycastHitLeft;
                // Probes the ground below the puppet's left collider edge. It is cast from this
                // object's height, which is kept at MAXIMUM_LEVEL_HEIGHT for the level, so it
                // comes from above all terrain on that level.
                Physics.Raycast(new Vector3(puppetObject.collider.bounds.min.x, transform.position.y, transform.position.z), Vector3.down, out raycastHitLeft, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);

				float checkX = puppetObject.collider.bounds.max.x;
				if (_transportedObject != null)
				{
					// While carrying something, the right-hand probe uses whichever right edge
					// reaches further, so the carried object cannot hang over a ledge or a wall.
					checkX = Mathf.Max(puppetObject.collider.bounds.max.x, _transportedObject.collider.bounds.max.x);
				}
                RaycastHit raycastHitRight;
                Physics.Raycast(new Vector3(checkX, transform.position.y, transform.position.z), Vector3.down, out raycastHitRight, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);

                Debug.DrawLine(new Vector3(puppetObject.collider.bounds.min.x, transform.position.y, transform.position.z), raycastHitLeft.point, Color.red);
                Debug.DrawLine(new Vector3(checkX, transform.position.y, transform.position.z), raycastHitRight.point, Color.red);

                // LEFT --------------------
                // These conditions need to be matched on the left.
                collisionBlockedByTooHeight = !raycastHitLeft.collider || (horizontalAxis < 0 && raycastHitLeft.collider && raycastHitLeft.point.y - _positionBeforeLeft.y > _propertiesComponent.maximumCrossableHeight);
                // Too deep is the mirror of too high: a drop larger than maximumCrossableHeight.
                // For example, with a limit of 1, ground 1.5 below the last left point blocks
                // leftward movement.
                collisionBlockedByTooDeep = !raycastHitLeft.collider || (horizontalAxis < 0 && raycastHitLeft.collider && _positionBeforeLeft.y - raycastHitLeft.point.y > _propertiesComponent.maximumCrossableHeight);

                // RIGHT -------------------
                // These conditions need to be matched on the right.
                collisionBlockedByTooHeightRight = !raycastHitRight.collider || (horizontalAxis > 0 && raycastHitRight.collider && raycastHitRight.point.y - _positionBeforeRight.y > _propertiesComponent.maximumCrossableHeight);
                collisionBlockedByTooDeepRight = !raycastHitRight.collider || (horizontalAxis > 0 && raycastHitRight.collider && _positionBeforeRight.y - raycastHitRight.point.y > _propertiesComponent.maximumCrossableHeight);

                // SAVE CHANGES -----------
                if (!collisionBlockedByTooHeight && !collisionBlockedByTooDeep)
                {
                    _positionBeforeLeft = raycastHitLeft.point;
                }
                if (!collisionBlockedByTooHeightRight && !collisionBlockedByTooDeepRight)
                {
                    _positionBeforeRight = raycastHitRight.point;
                }
            }

            // STEP 5: Check to see if the object is on solid ground. This method of calculation will mainly be used for moving the player around based on control input.
            RaycastHit raycastGround;
            // Main ground probe straight down from this object. The puppet is snapped onto the hit
            // point each frame.
            Physics.Raycast(transform.position, Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);

            Debug.DrawLine(transform.position, raycastGround.point, Color.blue);
            Debug.DrawLine(raycastGround.point, raycastGround.point + (raycastGround.normal * 3), Color.yellow);

            if (Mathf.Abs(horizontalAxis) >= 0.1f || _pathMovementActive)
            {
                bool okayToMove = false;
                if (!_pathMovementActive)
                {
                    float horizontalMove = _propertiesComponent.movementSpeed * horizontalAxis;
                    // The dot product of the ground normal and the travel direction scales speed
                    // with slope. On a slope facing the way of travel (dot > 0) speed rises, and
                    // against it speed falls. A normal of (0.5, 0.87, 0) moving right gives 1.5
                    // times the speed.
                    float moveDot = Vector3.Dot(raycastGround.normal, (horizontalAxis < 0 ? Vector3.left : Vector3.right));
                    rigidbody.velocity = new Vector3(horizontalMove + (horizontalMove * moveDot), 0, 0);
                    // Both directions also need a centre ground hit. Input with an exact zero does
                    // not reach here because of the 0.1 dead zone.
                    okayToMove = (raycastGround.collider && !collisionBlockedByTooHeight && !collisionBlockedByTooDeep && horizontalAxis < 0) || (raycastGround.collider && !collisionBlockedByTooHeightRight && !collisionBlockedByTooDeepRight && horizontalAxis > 0);
                }
                else
                {
                    okayToMove = true;
                    // On a path, iTween moves this object, so physics velocity is cleared to keep
                    // it from fighting the tween.
                    rigidbody.velocity = Vector3.zero;
                }

                if (okayToMove)
                {
                    puppetObject.transform.position = raycastGround.point + _propertiesComponent.positionOffset;
                }
                else
                {
                    rigidbody.velocity = Vector3.zero;
                    if (collisionBlockedByTooHeight || collisionBlockedByTooHeightRight)
                    {
                        EventMessenger.CastEvent(EventTypes.CTRL_MOVE_TOOHIGH, puppetObject);
                        puppetObject.BroadcastMessage("AnimateCollision");
                    }
                    else if (collisionBlockedByTooDeep || collisionBlockedByTooDeepRight)
                    {
                        EventMessenger.CastEvent(EventTypes.CTRL_MOVE_TOODEEP, puppetObject);
                        puppetObject.BroadcastMessage("AnimateToodeep");
                    }
                    
                    // A blocked move puts this object back at the last accepted x and z, and at
                    // the level's probe height, so the next frame's casts still start above the
                    // terrain.
                    transform.position = new Vector3(_positionBefore.x, Constants.MAXIMUM_LEVEL_HEIGHT[currentLevel], _positionBefore.z);
                }

                // Figure out what key is being pressed on the keyboard for key animations, and what angle the player is traveling at to play terrain-adjacent walking animations, if desired.
                MoveParameters moveParams = new MoveParameters(_pathMovementActive ? Vector2.right * _pathMovementPlayerInput : (Vector2.right * horizontalAxis) + (Vector2.up * verticalAxis), puppetObject.transform.position - _positionBefore, transform.eulerAngles, currentLevel);
                puppetObject.BroadcastMessage("AnimateMove", moveParams);

                if (okayToMove)
                {
                    _positionBefore = puppetObject.transform.position;
                }
            }
            else
            {
                puppetObject.transform.position = raycastGround.point + _propertiesComponent.positionOffset;
                rigidbody.velocity = Vector3.zero;
                puppetObject.BroadcastMessage("AnimateStop");
            }
        }
        else if (_propertiesComponent && _propertiesComponent.movementMode == MoveMode.DISCRETE && !_jumpInProgress)
        {
            RaycastHit raycastGround;
            // Discrete movement also hits colliders on the discrete-movement mask, so hops can
            // land on markers that continuous walking ignores.
            Physics.Raycast(transform.position, Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);

            if (Mathf.Abs(horizontalAxis) >= 0.1f || _pathMovementActive)
            {
                // Only one hop runs at a time. The flag is cleared by OnDiscreteMovementComplete
                // when the tween finishes.
                if (!_discreteMovementActive)
                {
                    Vector3 positionBeforeCollide = transform.position;
                    if (!_pathMovementActive)
                    {
                        // Each hop first moves a full movementSpeed in world units. Later checks
                        // step back from that point toward the start until valid ground is found.
                        transform.Translate((horizontalAxis < 0 ? Vector3.left : Vector3.right) * _propertiesComponent.movementSpeed);
                    }
                    Physics.Raycast(transform.position, Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);

                    Debug.DrawLine(transform.position, raycastGround.point, Color.blue);
                    Debug.DrawLine(raycastGround.point, raycastGround.point + (raycastGround.normal * 3), Color.yellow);

                    bool consideredValidGround = false;
                    if (!_pathMovementActive)
                    {
                        // The landing spot is valid only if there is ground and its height is
                        // within maximumCrossableHeight of the puppet's current height.
                        consideredValidGround = raycastGround.collider && Mathf.Abs(puppetObject.transform.position.y - raycastGround.point.y) <= _propertiesComponent.maximumCrossableHeight;
                        float xPositionDistance = positionBeforeCollide.x - transform.position.x;
                        if (consideredValidGround)
                        {
                            RaycastHit raycastA, raycastB;
                            Physics.Raycast(new Vector3(transform.position.x - puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), Vector3.down, out raycastA, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);
                            Physics.Raycast(new Vector3(transform.position.x + puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), Vector3.down, out raycastB, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);

                            // A spot is also rejected when the ground under either half-width edge
                            // differs from the centre by more than 0.5, which is treated as
                            // slanted or uneven.
                            consideredValidGround = Mathf.Abs(raycastA.point.y - raycastGround.point.y) <= 0.5f && Mathf.Abs(raycastB.point.y - raycastGround.point.y) <= 0.5f;

                            Debug.DrawLine(new Vector3(transform.position.x - puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), raycastA.point, consideredValidGround ? Color.white : Color.black, 3);
                            Debug.DrawLine(new Vector3(transform.position.x + puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), raycastB.point, consideredValidGround ? Color.white : Color.black, 3);
                        }

						if (!consideredValidGround)
						{
							// The first step back happens only if the move actually went forward.
							// The loop below then re-tests after every further step.
							if ((horizontalAxis < 0 && positionBeforeCollide.x > transform.position.x) || (horizontalAxis > 0 && positionBeforeCollide.x < transform.position.x))
							{
								// Each step back is 0.1 times movementSpeed plus 0.2. With a speed
								// of 3, that is a step of 0.5.
								transform.Translate((horizontalAxis < 0 ? Vector3.right : Vector3.left) * ((_propertiesComponent.movementSpeed * 0.1f) + 0.2f));
							}
						}
                        // Stops once valid ground is found or the position is back at or past the
                        // start. In the second case consideredValidGround stays false and the
                        // start position is restored.
                        while (!consideredValidGround && ((horizontalAxis < 0 && positionBeforeCollide.x > transform.position.x) || (horizontalAxis > 0 && positionBeforeCollide.x < transform.position.x)))
                        {
                            Physics.Raycast(transform.position, Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);

                            consideredValidGround = raycastGround.collider && Mathf.Abs(puppetObject.transform.position.y - raycastGround.point.y) <= _propertiesComponent.maximumCrossableHeight;

                            // Check to see if the ground that the player's about to step on is slanted.
                            if (consideredValidGround)
                            {
                                RaycastHit raycastA, raycastB;
                                Physics.Raycast(new Vector3(transform.position.x - puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), Vector3.down, out raycastA, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);
                                Physics.Raycast(new Vector3(transform.position.x + puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), Vector3.down, out raycastB, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel] | Constants.RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER);


                                consideredValidGround = Mathf.Abs(raycastA.point.y - raycastGround.point.y) <= 0.5f && Mathf.Abs(raycastB.point.y - raycastGround.point.y) <= 0.5f;

                                Debug.DrawLine(new Vector3(transform.position.x - puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), raycastA.point, consideredValidGround ? Color.white : Color.black, 3);
                                Debug.DrawLine(new Vector3(transform.position.x + puppetObject.collider.bounds.extents.x, transform.position.y, transform.position.z), raycastB.point, consideredValidGround ? Color.white : Color.black, 3);
                            }

                            Debug.DrawLine(transform.position, raycastGround.point, consideredValidGround ? Color.green : Color.red, 3);

                            // Stepping back after each test means a valid result is found one step
                            // before the final position. The landing point used is the ray hit
                            // from before this step.
                            transform.Translate((horizontalAxis < 0 ? Vector3.right : Vector3.left) * ((_propertiesComponent.movementSpeed * 0.1f) + 0.2f));
                        }
                    }
                    else
                    {
                        consideredValidGround = true;
                    }
                    if (consideredValidGround)
                    {
                        // Input stays locked for the whole hop. OnDiscreteMovementComplete
                        // releases this lock.
                        AllowInput(false);
                        _discreteMovementActive = true;
						EventMessenger.CastEvent(EventTypes.CTRL_MOVE_DISCRETE_START, puppetObject);
                        // This object jumps to the landing x and z at once while the puppet is
                        // tweened there over 0.65 seconds, so the probes stay ahead of the
                        // animation.
                        gameObject.transform.position = new Vector3(raycastGround.point.x, Constants.MAXIMUM_LEVEL_HEIGHT[currentLevel], raycastGround.point.z);
                        Hashtable args = new Hashtable();
                        args.Add("position", raycastGround.point);
                        args.Add("time", 0.65f);
                        args.Add("easeType", iTween.EaseType.easeInOutSine);
                        args.Add("oncomplete", "OnDiscreteMovementComplete");
                        args.Add("oncompletetarget", gameObject);
                        iTween.MoveTo(puppetObject, args);
                        
                        MoveParameters moveParams = new MoveParameters(_pathMovementActive ? Vector2.right * _pathMovementPlayerInput : (Vector2.right * horizontalAxis) + (Vector2.up * verticalAxis), puppetObject.transform.position - _positionBefore, raycastGround.point, currentLevel);
                        puppetObject.BroadcastMessage("AnimateMove", moveParams);
                        _positionBefore = puppetObject.transform.position;
                    }
                    else
                    {
                        transform.position = positionBeforeCollide;
                    }
                }
            }
            else
            {
                if (!_discreteMovementActive)
                {
                    // Idle in discrete mode keeps the puppet glued to the ground. It is skipped
                    // during a hop so the tween is not overridden.
                    puppetObject.transform.position = raycastGround.point + _propertiesComponent.positionOffset;
                }
            }
        }

        if (_inputAllowed)
        {
            if (_isCurrentPuppetOriginal)
            {
                // The original puppet can only merge, never unmerge, so the unmerge flag is
                // cleared here.
                _ableToUnmergeFromToy = false;

                // Looks forward along +z from the puppet's mid-height for a controllable toy. The
                // first toy hit becomes the merge candidate.
                Physics.Raycast(puppetObject.transform.position + new Vector3(0, puppetObject.collider.bounds.extents.y, 0), Vector3.forward, out raycastMergeify, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_CONTROL);

                Debug.DrawLine(puppetObject.transform.position + new Vector3(0, puppetObject.collider.bounds.extents.y, 0), puppetObject.transform.position + new Vector3(0, puppetObject.collider.bounds.extents.y, 0) + (Vector3.forward * 3), Color.magenta);

                // Events are raised only on change: a new candidate, a lost one, or a swap of one
                // for another. Listeners get one ABLE or UNABLE per change, not one each frame.
                if (!_ableToMergeWithToy && raycastMergeify.collider)
                {
                    _ableToMergeWithToy = raycastMergeify.collider.gameObject;
                    EventMessenger.CastEvent(EventTypes.CTRL_MERGE_ABLE, _ableToMergeWithToy);
                }
                else if (_ableToMergeWithToy && !raycastMergeify.collider)
                {
                    EventMessenger.CastEvent(EventTypes.CTRL_MERGE_UNABLE, _ableToMergeWithToy);
                    _ableToMergeWithToy = null;
                }
                else if (_ableToMergeWithToy && raycastMergeify.collider && _ableToMergeWithToy != raycastMergeify.collider.gameObject)
                {
                    EventMessenger.CastEvent(EventTypes.CTRL_MERGE_UNABLE, _ableToMergeWithToy);
                    _ableToMergeWithToy = raycastMergeify.collider.gameObject;
                    EventMessenger.CastEvent(EventTypes.CTRL_MERGE_ABLE, _ableToMergeWithToy);
                }
            }
            else
            {
                // Unmerging needs the character to stand still and needs a clear spot 2.5 beyond
                // the z extent. That is the spot the original puppet is checked at.
                if (Mathf.Abs(horizontalAxis) < 0.1f && !IsMergePositionObstructed(puppetObject.collider.bounds.extents.z + 2.5f))
                {
                    if (!_ableToUnmergeFromToy)
                    {
                        EventMessenger.CastEvent(EventTypes.CTRL_UNMERGE_ABLE, puppetObject);
                    }
                    _ableToUnmergeFromToy = true;
                }
                else
                {
                    if (_ableToUnmergeFromToy)
                    {
                        EventMessenger.CastEvent(EventTypes.CTRL_UNMERGE_UNABLE, puppetObject);
                    }
                    _ableToUnmergeFromToy = false;
                }
                _ableToMergeWithToy = null;
            }

            if (Input.GetButtonDown("Merge"))
            {
                if (_ableToMergeWithToy && _isCurrentPuppetOriginal)
                {
                    AllowInput(false);
                    // Passes the toy from this frame's raycast. That is the same object as the
                    // candidate, because the candidate was updated from this ray just above.
                    EventMessenger.CastEvent(EventTypes.CTRL_MERGE_MERGE, raycastMergeify.collider.gameObject);
                }
                else if (_ableToUnmergeFromToy && !_isCurrentPuppetOriginal)
                {
                    AllowInput(false);
                    EventMessenger.CastEvent(EventTypes.CTRL_UNMERGE_UNMERGE, puppetObject);
                }
            }
        }
	}

    // IsMergePositionObstructed() - A method that determines if the spot the original puppet would be placed on when unmerging is unsuitable ground or overlaps another toy.
    private bool IsMergePositionObstructed(float zOffset)
    {
        RaycastHit raycastGround;
        Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z + zOffset), Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);
        float groundDifference = puppetObject.transform.position.y - raycastGround.point.y;
        // The unmerge spot is refused if its ground is more than 1 above, or more than 2 below,
        // the puppet's current height.
        if (groundDifference < -1 || groundDifference > 2)
        {
            
            return true;
        }
        
        GameObject[] controlObjects = GameObject.FindGameObjectsWithTag("Controllable Toy");
        // A temporary box the size of the puppet's bounds is placed on the found ground to test
        // overlap with other toys. It is destroyed on both return paths.
        GameObject tempObject = new GameObject("TEMP OBSTRUCTION TEST OBJECT");
        BoxCollider tempColl = tempObject.AddComponent<BoxCollider>();
        tempColl.size = puppetObject.collider.bounds.size;
        tempObject.transform.position = raycastGround.point + (Vector3.up * tempColl.extents.y);
        
        foreach (GameObject controlObject in controlObjects)
        {
            // The current toy and the original puppet are left out, since both are expected near
            // the unmerge spot.
            if (controlObject != puppetObject && controlObject != _originalPuppetObject)
            {
                if (tempColl.bounds.Intersects(controlObject.collider.bounds))
                {
                    Destroy(tempObject);
                    return true;
                }
            }
        }
        Destroy(tempObject);
        return false;
    }

	/*
	 * SetPuppetObject() - A method that sets the current puppet object.
	 *
	 * puppetObject - The puppet object that will be set.
	 */
	public void SetPuppetObject(GameObject puppetObject)
	{
        // STEP 1: Check to make sure the puppet object is valid, and get its PuppeteerProperties component, if applicable.
        GameObject previousPuppetObject = this.puppetObject;
		this.puppetObject = puppetObject;
		_propertiesComponent = this.puppetObject.GetComponent<PuppeteerProperties>();
        if (!_propertiesComponent)
        {
            Debug.LogError("Puppeteer: Puppeteer did not find a valid properties component on the given puppet object!");
        }

		_isCurrentPuppetOriginal = this.puppetObject == _originalPuppetObject;

        // STEP 2: If it's different from the old one, make sure the appropriate vertical positions are from the old one to the new one.
        if (this.puppetObject != previousPuppetObject)
        {
            if (this.puppetObject == _originalPuppetObject)
            {
                // When unmerging, the original puppet takes the toy's place. The toy is then
                // dropped onto ground 3 beyond its own z extent, so the two do not overlap.
                this.puppetObject.transform.position = previousPuppetObject.transform.position;

                RaycastHit raycastGround;
                // This uses the parameter's collider, which in this branch is the original puppet,
                // while the cast starts from this object's position.
                float zOffset = puppetObject.collider.bounds.extents.z + 3;
                Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z + zOffset), Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);
                previousPuppetObject.transform.position = raycastGround.point;
            }
            else
            {
                // When merging, the puppet's extent minus 3 usually gives a negative offset. The
                // new toy is then placed on the ground at that z shift, cast from the level's
                // maximum height.
                float zOffset = puppetObject.collider.bounds.extents.z - 3;
                RaycastHit raycastGround;
                Physics.Raycast(new Vector3(this.puppetObject.transform.position.x, Constants.MAXIMUM_LEVEL_HEIGHT[currentLevel], this.puppetObject.transform.position.z + zOffset), Vector3.down, out raycastGround, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);
                this.puppetObject.transform.position = raycastGround.point;
            }
        }

        // STEP 3: Set the position of this control object to the new one.
        EventMessenger.CastEvent(EventTypes.CTRL_MERGE_CHARACTERCHANGE, this.puppetObject);

        // This object always sits at the level's maximum height above the puppet, which is where
        // every downward probe in Update starts.
        transform.position = new Vector3(this.puppetObject.transform.position.x, Constants.MAXIMUM_LEVEL_HEIGHT[currentLevel], this.puppetObject.transform.position.z);

        // STEP 4: Reset _positionBefore so that we don't end up with annoying problems.
        _positionBefore = this.puppetObject.transform.position;

        RaycastHit raycastPositionBeforeLeft, raycastPositionBeforeRight;
        // Resets the edge reference points to the new puppet's edges. Otherwise the first frame
        // would compare the new ground against the old puppet's edges and might block movement.
        Physics.Raycast(new Vector3(puppetObject.collider.bounds.min.x, transform.position.y, transform.position.z), Vector3.down, out raycastPositionBeforeLeft, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);
        Physics.Raycast(new Vector3(puppetObject.collider.bounds.max.x, transform.position.y, transform.position.z), Vector3.down, out raycastPositionBeforeRight, float.PositiveInfinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[currentLevel]);

        _positionBeforeLeft = raycastPositionBeforeLeft.point;
        _positionBeforeRight = raycastPositionBeforeRight.point;
    }

    /*
     * AllowInput() - a method that changes the state of the _inputAllowed boolean.
     *
     * state - The state that the _inputAllowed boolean will be changed to.
     */
    private void AllowInput(bool state)
	{
        // This is a counter, not a flag: every false must be matched by one true. Extra true calls
        // are clamped at zero, so they cannot bank unlocks ahead of time.
        if (state)
        {
            _inputLocks--;
        }
        else
        {
            _inputLocks++;
        }

        // The allowed or disallowed event fires on every call, not only when the state changes.
        if (_inputLocks <= 0)
        {
            _inputAllowed = true;
            _inputLocks = 0;
            EventMessenger.CastEvent(EventTypes.CTRL_ALLOW_ALLOWED);
        }
        else
        {
            _inputAllowed = false;
            EventMessenger.CastEvent(EventTypes.CTRL_ALLOW_DISALLOWED);
        }

        Debug.Log("Puppeteer: Input " + (state ? "allowed" : "disallowed" ) + "! There are now " + _inputLocks + " locks in effect.");
    }

    #region Event handling

    /* Event Handlers:
     *  Here are all the methods that are called by the event messenger as part of communication with the different objects interacting with the puppeteer.
     */

    private void OnMergeToyComplete(GameObject targetObject)
    {
        AllowInput(true);
    }

    private void OnDisappearToyComplete(GameObject targetObject)
    {
        SetPuppetObject(targetObject);
    }

    private void OnUnmergeToyComplete(GameObject targetObject)
    {
        SetPuppetObject(_originalPuppetObject);
    }

    private void OnUnmergeKarlsonComplete()
    {
        AllowInput(true);
    }
    
    private void OnDiscreteMovementComplete()
    {
        _discreteMovementActive = false;
        puppetObject.BroadcastMessage("AnimateStop");
        AllowInput(true);
        EventMessenger.CastEvent(EventTypes.CTRL_MOVE_DISCRETE_END, puppetObject);

        if (_pathMovementActive)
        {
            // A hop that finishes during path movement ends the path only if the puppet has
            // reached this object's x and z within 0.5. For discrete movers this object stands
            // over the path's end.
            if (Mathf.Abs(puppetObject.transform.position.x - transform.position.x) < 0.5f)
            {
                if (Mathf.Abs(puppetObject.transform.position.z - transform.position.z) < 0.5f)
                {
                    // Passes the current level, so the CHANGELEVEL event raised here does not move
                    // the character to another level.
                    OnPathMovementComplete(currentLevel);
                }
            }
        }
    }

	private void OnSpecialTransportPickup(GameObject transportedObject)
	{
        // Both pickup and putdown take a lock. The matching releases are expected from
        // OnObjectHooked and OnObjectUnhooked.
        AllowInput(false);

		// Only an object with a collider is tracked, because the right-edge probe in Update reads
		// its bounds.
		if (transportedObject.collider != null)
		{
			_transportedObject = transportedObject;
		}
	}

	private void OnSpecialTransportPutdown(GameObject transportedObject)
	{
		AllowInput(false);

		_transportedObject = null;
	}

    private void OnSpecialJumpAnticipate()
    {
        _jumpInProgress = true;
        AllowInput(false);
    }

	private void OnSpecialJumpLand(GameObject currentPuppet)
	{
        _jumpInProgress = false;

        // After a jump, this object is put back above the landing point at the probe height, and
        // the rollback point moves with it.
        transform.position = new Vector3(puppetObject.transform.position.x, Constants.MAXIMUM_LEVEL_HEIGHT[currentLevel], puppetObject.transform.position.z);
        _positionBefore = puppetObject.transform.position;
        AllowInput(true);
	}

    private void OnEventStart(EventInformation eventInfo)
    {
        AllowInput(false);
        // Every event start locks input. Only "Final Event" also starts the forced leftward walk,
        // after two seconds.
        if (eventInfo.eventName.Equals("Final Event"))
        {
            Invoke("StartFinale", 2f);
        }
    }

    private void StartFinale()
    {
        _finaleStarted = true;
    }
    
    private void OnEventEnd()
    {
        
        AllowInput(true);
    }

    private void OnTransitionZoneEnter(TransitionZone enteredZone)
    {
        _transitionZoneComponent = enteredZone;
    }

    private void OnTransitionZoneExit(TransitionZone leftZone)
    {
        // Clears the zone only when it is the one being tracked, so leaving an older overlapping
        // zone does not drop the current one.
        if (leftZone == _transitionZoneComponent)
        {
            _transitionZoneComponent = null;
        }
    }

    private void OnPathMovementComplete(int newLevel)
    {
        // While a hop is still running, the cleanup is left for OnDiscreteMovementComplete to
        // trigger later. The level change event still fires now.
        if (!_discreteMovementActive)
        {
            transform.position = ((Vector3.right * puppetObject.transform.position.x)) + (Vector3.up * Constants.MAXIMUM_LEVEL_HEIGHT[newLevel]) + ((Vector3.forward * puppetObject.transform.position.z));
            _positionBefore = puppetObject.transform.position;
            // The edge reference points are rebuilt from the collider's bottom corners rather than
            // by raycast, so the first walking frame on the new level has a baseline.
            _positionBeforeLeft = (Vector3.right * puppetObject.collider.bounds.min.x) + (Vector3.up * puppetObject.collider.bounds.min.y) + (Vector3.forward * puppetObject.collider.bounds.center.z);
            _positionBeforeRight = (Vector3.right * puppetObject.collider.bounds.max.x) + (Vector3.up * puppetObject.collider.bounds.min.y) + (Vector3.forward * puppetObject.collider.bounds.center.z);
            transform.eulerAngles = Vector3.zero;
            _pathMovementActive = false;
            _pathMovementPlayerInput = 0;
            EventMessenger.CastEvent(EventTypes.CTRL_MOVE_PATH_END);
            // Ends the event that the transition zone started in Update, releasing the input lock
            // it took.
            EventMessenger.CastEvent(EventTypes.EVNT_END);
        }
        EventMessenger.CastEvent(EventTypes.CTRL_MOVE_CHANGELEVEL, newLevel);
    }

    private void OnChangeLevel(int newLevel)
    {
        currentLevel = newLevel;
    }

    private void OnObjectHooked()
    {
        AllowInput(true);
    }

    private void OnObjectUnhooked()
    {
        AllowInput(true);
    }

    private void OnKnockbackZoneEntered(KnockbackZone zone)
    {
        float timeAllow = 1.5f;

        AllowInput(false);
        // This pushes the character 3 units away from the zone's x, over 1.5 seconds. A zone
        // exactly level in x pushes left.
        iTween.MoveBy(gameObject, Vector3.right * (zone.gameObject.transform.position.x < puppetObject.transform.position.x ? 3 : -3), timeAllow);
        Invoke("OnKnockbackEnd", timeAllow);
    }

    private void OnKnockbackEnd()
    {
        // The reference points are rebuilt after the push so the next move is measured from the
        // knocked-back spot and does not snap back.
        _positionBefore = puppetObject.transform.position;
        _positionBeforeLeft = (Vector3.right * puppetObject.collider.bounds.min.x) + (Vector3.up * puppetObject.collider.bounds.min.y) + (Vector3.forward * puppetObject.collider.bounds.center.z);
        _positionBeforeRight = (Vector3.right * puppetObject.collider.bounds.max.x) + (Vector3.up * puppetObject.collider.bounds.min.y) + (Vector3.forward * puppetObject.collider.bounds.center.z);

        AllowInput(true);
    }

    #endregion
}
