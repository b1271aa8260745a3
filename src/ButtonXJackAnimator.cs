/*
 * Uses the same show and hide scheme as the special-shooter button, with a third condition: the
 * button appears only while its own toy is the merged character. Separately, LateUpdate pulls the
 * button toward a point one unit above the jump-to point of the last jump zone entered.
 */
using UnityEngine;

public class ButtonXJackAnimator : MonoBehaviour {
	
	private bool _isVisible = false;
	
	private bool _isMerged = false;
	private bool _isSpecialAble = false;
	
	private JumpZone _jumpZone = null;
	
	private string _popupAnimation		= "popup";
	private string _stayAnimation		= "stay";
	private string _popoutAnimation		= "popout";
	
	private bool _isInputAllowed = true;
	
	private Vector3 _jumpToPoint = Vector3.zero;
	
	void Start () {
		this.transform.localScale = Vector3.zero;
		
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_ALLOWED,			"OnInputAllowed"		);
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_DISALLOWED, 		"OnInputDisallowed"		);
		EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_ABLE, 			"OnSpecialAble"			);
		EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_UNABLE, 			"OnSpecialUnable"		);
		EventMessenger.Subscribe(this, EventTypes.JMPZ_ONENTER, 				"OnEnterJumpZone"		);
		EventMessenger.Subscribe(this, EventTypes.JMPZ_ONEXIT, 					"OnExitJumpZone"		);
		
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_CHARACTERCHANGE,	"OnCharacterChange"		);
	}
	
	void Update () {
		if( _isVisible == false ) {
			if(	_isMerged &&
				_isInputAllowed == true && 
				_isSpecialAble == true ) {
				Show();
			}
		}
		else {
			transform.eulerAngles = Vector3.zero;
			
			if(	_isMerged == false ||
				_isInputAllowed == false ||
				_isSpecialAble == false ) {
				Hide ();
			}
		}
	}
	void LateUpdate() {
		// Moves 40% of the remaining distance each frame, so the approach eases in and depends on
		// frame rate. For example, from 10 units away, 6 remain after one frame and 3.6 after two.
		// Before any zone is entered, the target is one unit above the world origin.
		transform.position = Vector3.Lerp(transform.position, _jumpToPoint + Vector3.up, 0.4f);
	}
	
	
	void Show() {
		_isVisible = true;
		
		animation.CrossFade(_popupAnimation);
		animation.CrossFadeQueued(_stayAnimation);
	}
	
	void Hide() {
		_isVisible = false;
		
		animation.CrossFade(_popoutAnimation);
	}
	
	void OnInputAllowed() {
		_isInputAllowed = true;
	}
	
	void OnInputDisallowed() {
		_isInputAllowed = false;
	}
	
	void OnSpecialAble(GameObject mergedToy) {
		if(mergedToy == transform.root.gameObject) {
			_isSpecialAble = true;
		}
	}
	
	void OnSpecialUnable(GameObject mergedToy) {
		if(mergedToy == transform.root.gameObject) {
			_isSpecialAble = false;
		}
	}
	
	void OnEnterJumpZone(JumpZone jumpZone) {
		_jumpZone = jumpZone;
		_jumpToPoint = jumpZone.GetJumpToPoint().position;
	}
	
	void OnExitJumpZone(JumpZone jumpZone) {
		// Only the zone entered last clears the reference. The jump-to point is kept, so the
		// button stays at the last zone.
		if(jumpZone == _jumpZone) {
			_jumpZone = null;
		}
	}
	
	void OnCharacterChange(GameObject newToy) {
		// A change to any other toy clears the flag, which hides a visible button on the next
		// Update.
		_isMerged = newToy == transform.root.gameObject;
	}
}
