/*
 * Plays a step sound: PlayStep uses the first audio source, PlayStep2 the second.
 */
using UnityEngine;

public class BertAnimator : MonoBehaviour {

	public AudioSource movementAudioSource;
	public AudioSource movement2AudioSource;

	void PlayStep() {
		movementAudioSource.Play ();
	}

	void PlayStep2() {
		movement2AudioSource.Play ();
	}
}
