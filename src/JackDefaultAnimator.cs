/*
 * Plays a toy's dead or alive poses as it becomes mergeable or not, and loops the dead pose when
 * nothing else plays. During the jump-off clip it holds the bend and stretch deformers fixed and
 * plays the box jump sound.
 */
using UnityEngine;

public class JackDefaultAnimator : MonoBehaviour {
	
	public AudioSource boxJumpAudioSource;
	public AudioSource mergeAudioSource;
		
	private MegaBend _megaBendComponent;
	private MegaStretch _megaStretchComponent;
	
	private string _deadloopAnimation 	= "deadloop";
	private string _deadAnimation 		= "dead";
	private string _aliveAnimation 		= "alive";
	private string _jumpOffAnimation 	= "jumpOff";
	
	void Start () {
		_megaBendComponent = GetComponent<MegaBend>();
		_megaStretchComponent = GetComponent<MegaStretch>();
		
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_ABLE,		"OnMergeAble"		);
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_UNABLE, 	"OnMergeUnable"		);
	}
	
	
	
	void Update () {
		if(!animation.isPlaying) {
			animation.CrossFade(_deadloopAnimation);
		}
		else if(animation.IsPlaying(_jumpOffAnimation)){
			_megaBendComponent.angle = 0.0f;
			_megaBendComponent.dir = 90.0f;
			_megaStretchComponent.amount = 0.0f;
		}
			
		// Checking isPlaying starts the sound once per jump-off instead of on every frame.
		if(animation.IsPlaying(_jumpOffAnimation) && !boxJumpAudioSource.isPlaying) {
			boxJumpAudioSource.Play();
		}
	}
	
	void OnMergeAble(GameObject mergeTarget) {
		if(mergeTarget == transform.root.gameObject) {
			_megaBendComponent.dir = 90;
			animation.CrossFade(_aliveAnimation);
			mergeAudioSource.Play();
		}
	}
	
	void OnMergeUnable(GameObject mergeTarget) {
		if(mergeTarget == transform.root.gameObject) {
			animation.CrossFade(_deadAnimation);
			// Plays the dead clip, then loops deadloop after it ends.
			animation.CrossFadeQueued(_deadloopAnimation);
			mergeAudioSource.Stop();
		}
	}
}
