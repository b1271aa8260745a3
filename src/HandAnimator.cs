using UnityEngine;

public class HandAnimator : MonoBehaviour {
	
	//handanimator
	//animates the main hand
	
	
	void Start () {
		// Plays idle at a tenth of its normal speed.
		animation["idle"].normalizedSpeed = 0.1f;
	}
	
}
