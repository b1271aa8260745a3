/*
 * Pops a button in and out by animation, based on whether input is allowed and whether this
 * object's parent transition zone last reported an enter rather than an exit. Start zeroes the
 * scale and subscribes by method name to input and zone events. Update hides a shown button once
 * either condition fails and shows a hidden one when both hold.
 */
using UnityEngine;

public class ButtonDownAnimator : MonoBehaviour {

	private bool _isVisible = false;
	private bool _isAbleToUseTransition = false;
	private bool _isInputAllowed = true;
	
	private string _popupAnimation = "popup";
	private string _stayAnimation = "stay";
	private string _popoutAnimation = "popout";
	
	void Start () {
		transform.localScale = Vector3.zero;
		
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_ALLOWED, "OnInputAllowed");
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_DISALLOWED, "OnInputDisallowed");
		EventMessenger.Subscribe(this, EventTypes.TRNZ_ONENTER, "OnTransitionZoneEnter");
		EventMessenger.Subscribe(this, EventTypes.TRNZ_ONEXIT, "OnTransitionZoneExit");
	}
	
	void Update () {
		if (_isVisible) {
			if (!_isInputAllowed) {
				Hide ();
				return;
			}
			if (!_isAbleToUseTransition) {
				Hide();
				return;
			}
			
		} else {
			if (!_isInputAllowed) {
				return;
			}
			if (_isAbleToUseTransition) {
				Show ();
				return;
			}
		}
	}
	
	void Show() {
		_isVisible = true;
		
		animation.CrossFade (_popupAnimation);
		animation.CrossFadeQueued (_stayAnimation);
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

	void OnTransitionZoneEnter(TransitionZone enteredZone) {
		// Events from other zones are ignored, so their enters and exits never change this button.
		if (enteredZone.gameObject == transform.parent.gameObject) {
			_isAbleToUseTransition = true;
		}
	}
	
	void OnTransitionZoneExit(TransitionZone leftZone) {
		if (leftZone.gameObject == transform.parent.gameObject) {
			_isAbleToUseTransition = false;
		}
	}
}
