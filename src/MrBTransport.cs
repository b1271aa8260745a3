using UnityEngine;

/// <summary>
/// Lets Mr. Bojangles pick up some objects.
/// </summary>
public class MrBTransport : MonoBehaviour {
	/// <summary>
	/// The collider responsible for detecting objects to pick up.
	/// </summary>
	public Collider pickupZone;
	/// <summary>
	/// The local raycast origin.
	/// </summary>
	public Vector3 localRaycastOrigin = Vector3.zero;
	/// <summary>
	/// The ray length.
	/// </summary>
	public float rayLength = 5.0f;
	/// <summary>
	/// The transport bone of Mr. Bojangles in his default form.
	/// </summary>
	public Transform transportBoneDefault;
	/// <summary>
	/// The transport bone of Mr. Bojangles in cat form.
	/// </summary>
	public Transform transportBoneCat;
	/// <summary>
	/// The transported objects euler angles before.
	/// </summary>
	private Vector3 _transportedObjectsEulerAnglesBefore = Constants.DEFAULT_OBJECT_ROTATION_EULER_ANGLES;
	/// <summary>
	/// The object anchor point default.
	/// </summary>
	public Vector3 objectAnchorPointDefault = new Vector3(2.1f, 0.2f, 0.0f);
	/// <summary>
	/// The object anchor point cat.
	/// </summary>
	public Vector3 objectAnchorPointCat = new Vector3(2.1f, 0.2f, 0.0f);
	/// <summary>
	/// The is merged.
	/// </summary>
	private bool _isMerged = false;
	/// <summary>
	/// Indicates whether a hook is drawn to the transported object.
	/// In other words, whether the transported object is being
	/// moved by the transportBone.
	/// </summary>
	private bool _isHooked = false;
	/// <summary>
	/// The extents of the transported object prior to merging.
	/// </summary>
	private Vector3 _transportedObjectExtents = Vector3.zero;
	/// <summary>
	/// The local scale of the transported object prior to merging.
	/// </summary>
	private Vector3 _transportedObjectLocalScale = Vector3.one;
	/// <summary>
	/// The transported object.
	/// </summary>
	private GameObject _transportedObject;
	/// <summary>
	/// Some properties of the transported object.
	/// </summary>
	private TransportableProperties _transportedObjectProperties;
	/// <summary>
	/// Indicates whether this is the active character and thus may control.
	/// </summary>
	private bool _isActive;
	/// <summary>
	/// Indicates whether input is currently allouwed.
	/// </summary>
	private bool _isInputAllowed = true;
	/// <summary>
	/// The transported object layer before.
	/// </summary>
	private int _transportedObjectLayerBefore;
	/// <summary>
	/// The transported object constraints before.
	/// </summary>
	private RigidbodyConstraints _constraintsBefore;
	/// <summary>
	/// The current level.
	/// </summary>
	private int _currentLevel;
	/// <summary>
	/// Indicates whether a pickup is possible
	/// </summary>
	private bool _canPickup;
	/// <summary>
	/// Indicates whether a putdown is possible.
	/// </summary>
	private bool _canPutdown;
	/// <summary>
	/// All transportable objects.
	/// </summary>
	private GameObject[] _transportables;

	/// <summary>
	/// Initializes the <see cref="MrBTransport"/> object.
	/// Subscribes to events.
	/// </summary>
	void Start() {
		EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_MERGE_END, "OnMergeCompleted");
		EventMessenger.Subscribe(this, EventTypes.CTRL_UNMERGE_UNMERGE, "OnUnmerge");
		EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_MERGE_DISAPPEAR, "OnMergeDisappear");
		EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_UNMERGE_END, "OnUnmergeDisappear");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_CHANGELEVEL, "OnChangeLevel");
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_ALLOWED, "OnInputAllowed");
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_DISALLOWED, "OnInputDisallowed");

		// The list is cached once here, so objects tagged "Transportable" after Start are never
		// considered for pickup.
		_transportables = GameObject.FindGameObjectsWithTag("Transportable");
	}

	/// <summary>
	/// Updates the <see cref="MrBTransport"/> object.
	/// Picks up and puts down the transported object.
	/// Makes the object follow Mr. B.
	/// </summary>
	void Update() {
		// Only pickup and putdown input depends on being the active character with input allowed.
		// The hooked object below keeps following in every case.
		if(_isActive && _isInputAllowed) {
			// Not transporting right now
			if(!_transportedObject) {
				GameObject transportedObject = null;
				// The first qualifying transportable in array order wins. Later matches in the
				// same frame are ignored.
				foreach(GameObject transportable in _transportables) {
					TransportableProperties properties = transportable.GetComponent<TransportableProperties>();
					if(transportedObject == null && properties && properties.canBePickedUp &&
					   pickupZone.bounds.Intersects(transportable.collider.bounds))
						transportedObject = transportable;
				}
				// Cleared while not carrying so that the next pickup casts CTRL_SPECIAL_ABLE again
				// for putdown.
				_canPutdown = false;

				// Check for pickup. The possibility of pickup has changed.
				if(!_canPickup && transportedObject) {
					_canPickup = true;
					// Change Special-Input UI
					EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_ABLE, transform.root.gameObject);
				} else if(_canPickup && !transportedObject) {
					_canPickup = false;
					// Change Special-Input UI
					EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_UNABLE, transform.root.gameObject);
				}

				// Check for input.
				if(Input.GetButtonDown("Special") && _canPickup) {
					Debug.Log("MrBTransport: Picking up object \"" + transportedObject + "\".");
					// Set immediately, which stops the pickup search from the next frame on. The
					// object is only hooked after the 0.5 second delay.
					_transportedObject = transportedObject;
					_transportedObjectProperties = _transportedObject.GetComponent<TransportableProperties>();

					EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_TRANSPORT_PICKUP, _transportedObject);
					// Wait for animation to complete.
					Invoke("HookTransportedObject", 0.5f);
				}
			}
			// Transporting right now.
			else {
				// Check for putdown. Has the possibility of putdown changed?
				if(!_canPutdown) {
					_canPutdown = true;
					EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_ABLE, transform.root.gameObject);
				}

				// Check for input.
				if(Input.GetButtonDown("Special")) {
					Debug.Log("MrBTransport: Putting down object \"" + _transportedObject + "\".");
					EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_TRANSPORT_PUTDOWN, _transportedObject);
					_canPutdown = false;
					// The object stays hooked and following until this delayed unhook runs.
					Invoke("UnhookTransportedObject", 0.32f);
				}
			}
		}

		// Position and rotation are rewritten every frame while hooked, which overrides any
		// physics movement relative to the bone.
		if(_transportedObject && _isHooked) {
			if(_isMerged) {
				_transportedObject.transform.localEulerAngles = _transportedObjectProperties.GetTransportRotation();
				_transportedObject.transform.localPosition = new Vector3(objectAnchorPointCat.x, objectAnchorPointCat.y,
					objectAnchorPointCat.z) + _transportedObjectProperties.GetTransportOffset();
			} else {
				_transportedObject.transform.localEulerAngles = _transportedObjectProperties.GetTransportUnmergedRotation();
				_transportedObject.transform.localPosition = new Vector3(objectAnchorPointDefault.x, objectAnchorPointDefault.y,
					objectAnchorPointDefault.z) + _transportedObjectProperties.GetTransportUnmergedOffset();
			}
		}
	}

	/// <summary>
	/// Called when merging is completed.
	/// Makes this the active character, if it is the new character.
	/// </summary>
	/// <param name="newCharacter">New character.</param>
	void OnMergeCompleted(GameObject newCharacter) {
		// Any merge that names another character deactivates this one.
		_isActive = newCharacter == gameObject;
	}

	/// <summary>
	/// Called when merging disappear.
	/// Sets transport bone to the cat bone.
	/// </summary>
	/// <param name="disappearedToy">Disappeared toy.</param>
	void OnMergeDisappear(GameObject disappearedToy) {
		if(disappearedToy == gameObject) {
			_isMerged = true;

			if(_transportedObject != null) {
				// Re-enabled, including children, before being reparented to the cat bone.
				_transportedObject.SetActiveRecursively(true);
				_transportedObject.transform.parent = transportBoneCat;
				_transportedObject.transform.localScale = _transportedObjectLocalScale;
				_transportedObject.transform.localPosition = new Vector3(objectAnchorPointCat.x, objectAnchorPointCat.y,
					objectAnchorPointCat.z) + _transportedObjectProperties.GetTransportOffset();
				// Restores the world rotation saved by the last unmerge.
				_transportedObject.transform.eulerAngles = _transportedObjectsEulerAnglesBefore;
			}
		}
	}

	/// <summary>
	/// Called when unmerging disappear.
	/// Sets transport bone to the default bone.
	/// </summary>
	/// <param name="disappearedToy">Disappeared toy.</param>
	void OnUnmergeDisappear(GameObject disappearedToy) {
		if(disappearedToy == gameObject) {
			_isMerged = false;

			if(_transportedObject != null) {
				_transportedObject.SetActiveRecursively(true);
				_transportedObject.transform.parent = transportBoneDefault;
				_transportedObject.transform.localScale = _transportedObjectLocalScale;
				_transportedObject.transform.localPosition = new Vector3(objectAnchorPointDefault.x, objectAnchorPointDefault.y,
					objectAnchorPointDefault.z) + _transportedObjectProperties.GetTransportOffset();
				// Saved before being overwritten on the next line, so the following merge can
				// restore it.
				_transportedObjectsEulerAnglesBefore = _transportedObject.transform.eulerAngles;
				_transportedObject.transform.eulerAngles = Constants.DEFAULT_OBJECT_ROTATION_EULER_ANGLES +
					_transportedObjectProperties.GetTransportRotation();
			}
		}
	}

	/// <summary>
	/// Called when unmerging.
	/// Resets pickup and putdown state and deactivates this character.
	/// </summary>
	/// <param name="targetObject">Target object.</param>
	void OnUnmerge(GameObject targetObject) {
		// Cast unconditionally, even if no special action was offered.
		EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_UNABLE, gameObject);
		_canPickup = false;
		_canPutdown = false;
		_isActive = false;
	}

	/// <summary>
	/// Called when putdown is complete.
	/// Puts down the transported object.
	/// </summary>
	void OnPutDownComplete() {
		if(_transportedObject) {
			_transportedObject.rigidbody.constraints = _constraintsBefore;
			_transportedObject.rigidbody.useGravity = true;
			_transportedObject.layer = Constants.ENVIRONMENTLEVEL1_LAYER;

			_transportedObject = null;
		}
	}

	/// <summary>
	/// Called when changing level.
	/// Register new level.
	/// </summary>
	/// <param name="newLevel">New level.</param>
	void OnChangeLevel(int newLevel) {
		_currentLevel = newLevel;
	}

	/// <summary>
	/// Hooks the transported object to the cat bone.
	/// </summary>
	void HookTransportedObject() {
		// Read before reparenting and scaling. The bounds extents are in world space.
		_transportedObjectExtents = _transportedObject.collider.bounds.extents;
		_transportedObjectLocalScale = _transportedObject.transform.localScale;
		_transportedObject.transform.parent = transportBoneCat;
		_transportedObject.rigidbody.useGravity = false;
		// Saved before freezeRotation on the next line alters the constraints, so putdown restores
		// the original set.
		_constraintsBefore = _transportedObject.rigidbody.constraints;
		_transportedObject.rigidbody.freezeRotation = true;
		// Saved before switching to CONTROL_LAYER, so putdown restores the original layer.
		_transportedObjectLayerBefore = _transportedObject.layer;
		_transportedObject.layer = Constants.CONTROL_LAYER;
		_transportedObject.rigidbody.velocity = Vector3.zero;
		_transportedObject.rigidbody.angularVelocity = Vector3.zero;
		_transportedObject.transform.eulerAngles = Constants.DEFAULT_OBJECT_ROTATION_EULER_ANGLES;
		// The extents push the object out by half its width on the first placement. For example,
		// anchor x 2.1 with extents.x 0.5 gives 2.6 plus the offset. Update then repositions it
		// without the extents.
		_transportedObject.transform.localPosition = new Vector3(objectAnchorPointCat.x + _transportedObjectExtents.x, objectAnchorPointCat.y,
			objectAnchorPointCat.z) + _transportedObjectProperties.GetTransportOffset();

		EventMessenger.CastEvent(EventTypes.ANIM_MRB_PICKUP_HOOKOBJECT);
		// Set last, so Update never positions the object before the rigidbody and parent are
		// prepared.
		_isHooked = true;
	}

	/// <summary>
	/// Puts down the transported object.
	/// </summary>
	void UnhookTransportedObject() {
		_transportedObject.transform.parent = null;
		_transportedObject.rigidbody.constraints = _constraintsBefore;
		_transportedObject.rigidbody.useGravity = true;
		_transportedObject.layer = _transportedObjectLayerBefore;
		// Pushes the object 5 units per second along +x on even levels and along -x on odd levels.
		// For example, level 3 gives (-5, 0, 0).
		_transportedObject.rigidbody.velocity = Vector3.right * 5.0f * ((_currentLevel % 2 == 0)? 1 : -1);
		// Clearing this lets the pickup search run again on the next frame.
		_transportedObject = null;

		EventMessenger.CastEvent(EventTypes.ANIM_MRB_PUTDOWN_UNHOOKOBJECT);
		_isHooked = false;
	}

	/// <summary>
	/// Called when input is allowed.
	/// </summary>
	void OnInputAllowed() {
		_isInputAllowed = true;
	}

	/// <summary>
	/// Called when input is no longer allowed.
	/// </summary>
	void OnInputDisallowed() {
		_isInputAllowed = false;
	}
}
