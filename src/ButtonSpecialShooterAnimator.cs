/*
 * Shows and hides a toy's special-action button. The event handlers set two flags: input allowed,
 * and special available. Each frame Update compares those flags with the visible state. When both
 * flags hold, it plays the pop-up clip and then the stay clip; as soon as either flag clears, it
 * plays the pop-out clip. The button starts at zero scale.
 */
using UnityEngine;

public class ButtonSpecialShooterAnimator : MonoBehaviour {
	
	private bool _isVisible = false;
	
	private bool _isSpecialAble = false;
	
	private string _popupAnimation		= "popup";
	private string _stayAnimation		= "stay";
	private string _popoutAnimation		= "popout";
	
	private bool _isInputAllowed = true;
	
	void Start () {
		this.transform.localScale = Vector3.zero;
		
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_ALLOWED,	"OnInputAllowed"	);
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_DISALLOWED, "OnInputDisallowed"	);
		EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_ABLE, 	"OnSpecialAble"		);
		EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_UNABLE, 	"OnSpecialUnable"	);
	}
	
	void Update () {
		// _isVisible makes Show and Hide run once per change rather than on every frame.
		if( _isVisible == false ) {
			if(	_isInputAllowed == true && 
				_isSpecialAble == true ) {
				Show();
			}
		}
		else {
			// Zeroing the world rotation each frame keeps the button level however the toy turns.
			transform.eulerAngles = Vector3.zero;
			
			if(	_isInputAllowed == false ||
				_isSpecialAble == false ) {
				Hide ();
			}
		}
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
		// Only events for the toy at the root of this button's hierarchy are counted.
		if(mergedToy == transform.root.gameObject) {
			_isSpecialAble = true;
		}
	}
	
	void OnSpecialUnable(GameObject mergedToy) {
		if(mergedToy == transform.root.gameObject) {
			_isSpecialAble = false;
		}
	}
}
