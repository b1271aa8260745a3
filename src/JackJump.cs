/*
 * Lets the player-controlled character leap from a jump zone to that zone's landing point along a
 * curved path. Event subscriptions in Start keep four pieces of state current: the occupied zone,
 * whether this object is the controlled character, whether a discrete movement has paused it, and
 * the level index used for raycasting. Each Update reports whether a jump is available and starts
 * a 0.6 s anticipation when Special is pressed. Jump then builds a five-point path, which Update
 * walks frame by frame until landing, or back to the start after AbortJump.
 */
using UnityEngine;

public class JackJump : MonoBehaviour
{
	/// <summary>
	/// Set by the enter event and cleared only by the matching exit event; non-null means a jump
	/// may be offered.
	/// </summary>
	JumpZone _jumpZoneComponent = null;
	bool _isPlayerInControlOfJack = false;
	bool _isJumping = false;
	Vector3[] _jumpPath;
	float _distanceOnPath = 0;
	int _currentLevel = 0;
	bool _ableToJump = false;
	bool _isReverse = false;
	bool _isAnticipating = false;
	bool _isActive = true;
	
	float _jumpVelocity = 30f;
	
	void Start() 
	{
		EventMessenger.Subscribe(this, EventTypes.JMPZ_ONENTER, "OnJumpZoneEnter");
		EventMessenger.Subscribe(this, EventTypes.JMPZ_ONEXIT, "OnJumpZoneExit");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_CHARACTERCHANGE, "OnCharacterChange");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_DISCRETE_START, "OnDiscreteMovementStart");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_DISCRETE_END, "OnDiscreteMovementEnd");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_CHANGELEVEL, "OnChangeLevel");
	}
	
	void Update() 
	{
		if (_isPlayerInControlOfJack && _isActive)
		{
			// Availability events fire only on a change: entering a zone while idle casts
			// CTRL_SPECIAL_ABLE once, and leaving the zone or starting a jump casts
			// CTRL_SPECIAL_UNABLE once.
			if (!_ableToJump && !_isJumping && _jumpZoneComponent != null)
			{
				_ableToJump = true;
				EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_ABLE, transform.root.gameObject);
			} else if (_ableToJump && (!_jumpZoneComponent || _isJumping == true))
			{
				_ableToJump = false;
				EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_UNABLE, transform.root.gameObject);
			}
			
			// _isAnticipating blocks repeated presses during the wind-up; Jump clears it when the
			// delayed call runs.
			if (_ableToJump && !_isAnticipating && Input.GetButtonDown("Special"))
			{
				_isAnticipating = true;
				EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_JUMP_ANTICIPATE, _jumpZoneComponent);
				gameObject.BroadcastMessage("AnimateAnticipation");
				Invoke("Jump", 0.6f);
			} else if (_isJumping)
			{
				float onCurveRatio = _distanceOnPath / iTween.PathLength(_jumpPath);
				// Speed is highest at the ends and lowest at the middle: at ratio 0 it is 30, at
				// 0.5 it is 15, and at 0.9 it is 27.
				float curveSpeedFunction = (onCurveRatio < 0.5f ? 1 - onCurveRatio : onCurveRatio) * _jumpVelocity;
				_distanceOnPath += _isReverse ? -curveSpeedFunction * Time.deltaTime : curveSpeedFunction * Time.deltaTime; 
				
				// Recomputed after moving and clamped to 0..1, so PutOnPath never gets a point
				// past either end.
				onCurveRatio = _distanceOnPath / iTween.PathLength(_jumpPath);
				if (onCurveRatio >= 1f)
				{
					onCurveRatio = 1f;
				} else if (onCurveRatio <= 0)
				{
					onCurveRatio = 0;
				}
				
				iTween.PutOnPath(gameObject, _jumpPath, onCurveRatio);
				// Sends the sign of start x minus the next point's x, so a path toward negative x
				// gives 1, along with the progress ratio.
				gameObject.BroadcastMessage("AnimateSpecial", new float[]{ Mathf.Sign(_jumpPath[0].x - _jumpPath[1].x), onCurveRatio });
				
				// A forward jump lands at the end and a reversed one at the start; clearing
				// _isReverse means the next jump runs forward.
				if ((!_isReverse && onCurveRatio >= 1f) || (_isReverse && onCurveRatio <= 0f))
				{
					iTween.Stop(gameObject);
					_isJumping = false;
					gameObject.BroadcastMessage("AnimateStopSpecial", _isReverse);
					_isReverse = false;
					EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_JUMP_LAND, gameObject);
				}
			}
		}
	}
	
	void Jump()
	{
		if (_jumpZoneComponent)
		{
			_isAnticipating = false;
			Transform pLanding = _jumpZoneComponent.GetJumpToPoint();
			RaycastHit hit;
			// Casts straight down from the landing point to find the ground under it, using the
			// current level's environment mask.
			Physics.Raycast(pLanding.position, -Vector3.up, out hit, Mathf.Infinity, Constants.RAYCAST_COLLISION_MASK_ENVIRONMENT[_currentLevel]);
			Debug.DrawLine(transform.position, hit.point, Color.blue);
			Vector3 xzDist = hit.point - transform.position;
			_jumpPath = new Vector3[5];
			_jumpPath[0] = transform.position;
			// Control points rise above the mean of start and landing heights by 0.25, 0.48 and
			// 0.25 times |dx+dz|. A start at (0,0,0) and a landing at (10,0,0) give points at x 2,
			// 5 and 8 with heights 2.5, 4.8 and 2.5.
			_jumpPath[1] = new Vector3(transform.position.x + xzDist.x/5, ((hit.point.y + transform.position.y) / 2) + Mathf.Abs(xzDist.x + xzDist.z)*0.25f, transform.position.z + xzDist.z/5);
			_jumpPath[2] = new Vector3(transform.position.x + xzDist.x/2, ((hit.point.y + transform.position.y) / 2) + Mathf.Abs(xzDist.x + xzDist.z)*0.48f, (hit.point.z + transform.position.z) / 2);
			_jumpPath[3] = new Vector3(transform.position.x + xzDist.x*4/5, ((hit.point.y + transform.position.y) / 2) + Mathf.Abs(xzDist.x + xzDist.z)*0.25f, transform.position.z + xzDist.z*4/5);
			_jumpPath[4] = hit.point;
			_isJumping = true;
			_distanceOnPath = 0;
		}
	}
	
	/// <summary>
	/// Only flips direction; Update then walks _distanceOnPath back toward 0.
	/// </summary>
	void AbortJump()
	{
		if (_isJumping)
		{
			_isReverse = true;
		}
		gameObject.BroadcastMessage("ChangeHead");
	}
	
	/// <summary>
	/// Only the first zone entered is kept; a second one is ignored with a warning.
	/// </summary>
	void OnJumpZoneEnter(JumpZone enteredZone)
	{
		if (!_jumpZoneComponent)
		{
			Debug.Log("Now able to jump!");
			_jumpZoneComponent = enteredZone;
		} else {
			Debug.LogWarning("Jack is inside multiple jump zones!");
		}
	}
	
	void OnJumpZoneExit(JumpZone leftZone)
	{
		// The reference comparison keeps an exit from a second, ignored zone from clearing the
		// kept one.
		if (_jumpZoneComponent == leftZone)
		{
			Debug.Log("No longer able to jump!");
			_jumpZoneComponent = null;
		} else {
			Debug.LogWarning("Jack was inside multiple jump zones!");
		}
	}
	
	void OnCharacterChange(GameObject newCharacter)
	{
		_isPlayerInControlOfJack = newCharacter == gameObject;
	}
	
	void OnDiscreteMovementStart(GameObject playedCharacter)
	{
		if (playedCharacter == gameObject)
		{
			_isActive = false;
		}
	}
	
	void OnDiscreteMovementEnd(GameObject playedCharacter)
	{
		if (playedCharacter == gameObject)
		{
			_isActive = true;
		}
	}
	
	void OnChangeLevel(int newLevel)
	{
		// Used as an index into the per-level raycast masks in Jump.
		_currentLevel = newLevel;
	}
	
	void OnDrawGizmos()
	{
		if (_jumpPath != null)
		{
			iTween.DrawPath(_jumpPath, Color.yellow);
		}
	}
}
