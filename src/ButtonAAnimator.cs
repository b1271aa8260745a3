/*
 * Pops a merge button in and out by animation, driven by state flags fed through EventMessenger.
 * Start shrinks it to zero scale and subscribes handlers by method name; each handler sets one
 * flag, mostly only when the event's toy is this object's root. Update compares the flags each
 * frame: a hidden button shows when input is allowed and an action is available (merge while
 * unmerged, unmerge while merged), and a shown one hides as soon as that stops holding.
 */
using UnityEngine;

public class ButtonAAnimator : MonoBehaviour {

	private bool _isVisible = false;
	private bool _isAbleToMerge = false;
	private bool _isAbleToUnmerge = false;
	private bool _isMerged = false;
	private bool _isInputAllowed = true;

	private string _popupAnimation = "popup";
	private string _stayAnimation = "stay";
	private string _popoutAnimation = "popout";

	void Start () {
		transform.localScale = Vector3.zero;

		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_ABLE, "OnMergeAble");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_MERGE, "OnMerge");
		EventMessenger.Subscribe(this, EventTypes.CTRL_UNMERGE_UNMERGE, "OnUnmerge");
		EventMessenger.Subscribe(this, EventTypes.CTRL_UNMERGE_UNABLE, "OnUnmergeUnable");
		EventMessenger.Subscribe(this, EventTypes.CTRL_UNMERGE_ABLE, "OnUnmergeAble");
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_UNABLE, "OnMergeUnable");
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_ALLOWED, "OnInputAllowed");
		EventMessenger.Subscribe(this, EventTypes.CTRL_ALLOW_DISALLOWED, "OnInputDisallowed");
	}

	void Update () {
		if (_isVisible) {
			// Keeps the button upright whatever the toy's rotation while shown.
			transform.eulerAngles = Vector3.zero;
			if (!_isInputAllowed) {
				Hide ();
				return;
			}
			if ((!_isMerged && !_isAbleToMerge) || (_isMerged && !_isAbleToUnmerge)) {
				Hide();
				return;
			}
			
		} else {
			if (!_isInputAllowed) {
				return;
			}
			if ((!_isMerged && _isAbleToMerge) || (_isMerged && _isAbleToUnmerge)) {
				Show ();
				return;
			}
		}
	}

	void Show() {
		_isVisible = true;

		animation.CrossFade (_popupAnimation);
		// Queued so stay plays only after popup has finished.
		animation.CrossFadeQueued (_stayAnimation);
	}

	void Hide() {
		_isVisible = false;

		animation.CrossFade(_popoutAnimation);
	}



	void OnMergeAble(GameObject mergeToy) {
		if (mergeToy == transform.root.gameObject) {
			_isAbleToMerge = true;
		} else {
			_isAbleToMerge = false;
		}

	}

	void OnMergeUnable(GameObject mergeToy) {
		if (mergeToy == transform.root.gameObject) {
			_isAbleToMerge = false;
		}
	}

	void OnMerge(GameObject mergedToy) {
		if (mergedToy == transform.root.gameObject) {
			_isMerged = true;
		} else {
			_isMerged = false;
		}
	}
	
	void OnUnmerge(GameObject mergedToy) {
		if (mergedToy == transform.root.gameObject) {
			_isMerged = false;
		}
	}

	void OnUnmergeUnable(GameObject mergedToy) {
		if (mergedToy == transform.root.gameObject) {
			_isAbleToUnmerge = false;
		}
	}

	void OnUnmergeAble(GameObject mergedToy) {
		if (mergedToy == transform.root.gameObject) {
			_isAbleToUnmerge = true;
		}
	}


	void OnInputAllowed() {
		_isInputAllowed = true;
	}

	void OnInputDisallowed() {
		_isInputAllowed = false;
	}
}
