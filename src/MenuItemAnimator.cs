using UnityEngine;

public class MenuItemAnimator : MonoBehaviour {

	private string _fadeInAnimation = "fadein";
	private string _fadeOutAnimation = "fadeout";
	private string _selectAnimation = "select";
	private string _deselectAnimation = "deselect";

	void Start() {
		// The selection clips play on a layer of their own, so they don't stop a fade.
		animation[_selectAnimation].layer = 1;
		animation[_deselectAnimation].layer = 1;
	}

	// MenuControl sends these four messages to its logo, white plane, buttons and presentation sheets.
	void FadeIn() {
		animation.CrossFade(_fadeInAnimation);
	}

	void FadeOut() {
		animation.CrossFade(_fadeOutAnimation);
	}

	void Select() {
		animation.CrossFade(_selectAnimation);
	}

	void Deselect() {
		animation.CrossFade(_deselectAnimation);
	}
}
