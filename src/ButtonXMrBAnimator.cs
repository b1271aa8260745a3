/*
 * Pops up a toy's button when input is allowed and the toy's special is available, and pops it out
 * when either stops. It starts at zero scale and stays level in world space while shown.
 */
using UnityEngine;

public class ButtonXMrBAnimator : MonoBehaviour {
	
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
		if( _isVisible == false ) {
			if(	_isInputAllowed == true && 
				_isSpecialAble == true ) {
				Show();
			}
		}
		else {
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
		// CrossFadeQueued starts the stay clip once the pop-up clip has finished.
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
		// Events for other toys are ignored by comparing against this button's hierarchy root.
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
