//========================
//		CatJackAnimator
// Responsible for playing the sounds and animations
// for the different actions related to the Cat Head.
//========================


using UnityEngine;

public class CatJackAnimator : MonoBehaviour {
	

	public AudioSource walkAudioSource;
	public AudioSource bigJumpAudioSource;
	public AudioSource idleHappyAudioSource;
	public AudioSource idleSadAudioSource;
	
	private MegaBend _megaBendComponent;
	private MegaStretch _megaStrechComponent;
	
	/// <summary>
	/// Seconds left before the next idle sound. It counts down only while an idle clip is playing.
	/// </summary>
	private float timeToNextIdleSound = 0;
	
	private float yRotationOffsetModel = 180;
	private float yRotationOffsetFacingDirection = -90;
	
	private string _walkAnimationFirstHeadName		= "walk1";
	private string _walkAnimationSecondHeadName		= "walk2";
	private string _idleAnimationFirstHeadName		= "idle1";
	private string _idleAnimationSecondHeadName		= "idle2";
	private string _wobbleAnimationFirstHeadName	= "wobble1";
	private string _wobbleAnimationSecondHeadName	= "wobble2";
	private string _squeezeAnimationFirstHeadName	= "squeeze1";
	private string _squeezeAnimationSecondHeadName	= "squeeze2";
	
	
	/// <summary>
	/// Records which of the two heads is up, which picks the idle, walk, wobble and squeeze clips.
	/// It flips after every Stopping call and after every SpecialStop that is not aborted.
	/// </summary>
	private bool _firstHeadUp = true;
	
	void Start () {
		
		_megaBendComponent = this.gameObject.GetComponent<MegaBend>();
		_megaStrechComponent = this.gameObject.GetComponent<MegaStretch>();
		
		animation[_idleAnimationFirstHeadName].normalizedSpeed = 0.7f;
		animation[_idleAnimationSecondHeadName].normalizedSpeed = 0.45f;
		
		timeToNextIdleSound = Random.Range(4.0f, 8.0f);
	}
	
	
	void Update () {
		// Falls back to the idle clip of the current head whenever nothing else is playing.
		if(!animation.isPlaying){
			animation.Play(_firstHeadUp ? _idleAnimationFirstHeadName : _idleAnimationSecondHeadName  );
		}
		
		if(animation.IsPlaying(_idleAnimationFirstHeadName) || animation.IsPlaying(_idleAnimationSecondHeadName)) {
			if(timeToNextIdleSound <= 0) {
				if(_firstHeadUp) {
					idleHappyAudioSource.Play();
				}
				else {
					idleSadAudioSource.Play();
				}
				
				timeToNextIdleSound = Random.Range(4.0f, 8.0f);
			}
			else {
				timeToNextIdleSound -= Time.deltaTime;
			}
		}
		else {
			// Any non-idle clip restarts the wait, so a sound comes 4 to 8 seconds into an
			// uninterrupted idle.
			timeToNextIdleSound = Random.Range(4.0f, 8.0f);
		}
	}
	
	void Move(Vector2 playerInput, Vector3 movementVector, Vector3 specialRotation) {
		_megaBendComponent.angle = 0.0f;
		_megaBendComponent.dir = 0.0f;
		_megaStrechComponent.amount = 0.0f;
		
		bool isBackward = playerInput.x < 0;
		string animName = _walkAnimationFirstHeadName;
		// Forward with the first head up, or backward with the second head up, uses walk2; the
		// other two cases use walk1.
		if(isBackward ^ _firstHeadUp) {
			animName = _walkAnimationSecondHeadName;
		}
		
		animation[animName].speed = isBackward ? -1.5f : 1.5f;
		// A negative speed plays the clip in reverse, so the clip is started from its last frame.
		if(animation[animName].speed < 0)
			animation[animName].time = animation[animName].length;
		
		// The target takes its height from this object, so the look direction stays horizontal.
		transform.LookAt(specialRotation.x * Vector3.right
						 + transform.position.y * Vector3.up
						 + specialRotation.z * Vector3.forward);
		
		// Adds 90 degrees of yaw for rightward input and 270 degrees otherwise, including zero
		// input.
		if(playerInput.x > 0) {
			transform.Rotate(Vector3.up * (yRotationOffsetFacingDirection + yRotationOffsetModel));
		}
		else {
			transform.Rotate(Vector3.up * (-yRotationOffsetFacingDirection + yRotationOffsetModel));
		}
		
		animation.Play(animName);
		
		walkAudioSource.pitch = Random.Range(0.95f, 1.05f);
		walkAudioSource.Play();
	}
	
	void Stopping() {
		
		if(_firstHeadUp) {
			animation.Play(_wobbleAnimationFirstHeadName);
		}
		else {
			animation.Play(_wobbleAnimationSecondHeadName);
		}
		
		transform.eulerAngles = Vector3.up * yRotationOffsetModel;
		
		// Flipping after the wobble makes the next idle and walk use the other head.
		_firstHeadUp = !_firstHeadUp;
	}
	
	void Special(float direction, float pathPosition) {
		_megaBendComponent.angle = 0.0f;
		_megaBendComponent.dir = 0.0f;
		_megaStrechComponent.amount = 0.0f;
		
		bool isBackward = direction < 0;
		
		// With the first head up, forward uses walk1 and backward uses walk2, the reverse of
		// Move's choice.
		string animName = (isBackward ^ !_firstHeadUp) ? _walkAnimationSecondHeadName : _walkAnimationFirstHeadName;
		animation.Play(animName);
		// Scrubs the walk clip to match the path position instead of letting it run. For example,
		// forward at position 0.25 sets normalized time 0.75.
		animation[animName].normalizedTime = isBackward ? pathPosition : (1 - pathPosition);
	}
	
	void SpecialStop(bool abort) {
		if(!abort) {
			 _firstHeadUp = !_firstHeadUp;
		}
		
		// The squeeze runs faster here; Squeeze sets the speed back to 1.
		animation[_squeezeAnimationFirstHeadName].normalizedSpeed = 1.5f;
		animation[_squeezeAnimationSecondHeadName].normalizedSpeed = 1.5f;
		
		// Plays the wobble of the head that is now down, then fades over 0.4 seconds into the
		// squeeze of the head now up.
		if(_firstHeadUp) {
			animation.Play(_wobbleAnimationSecondHeadName);
			animation.CrossFade(_squeezeAnimationFirstHeadName, 0.4f);
		}
		else {
			animation.Play(_wobbleAnimationFirstHeadName);
			animation.CrossFade(_squeezeAnimationSecondHeadName, 0.4f);
		}
		
		transform.eulerAngles = Vector3.up * yRotationOffsetModel;
	}
	
	void Squeeze() {
		_megaBendComponent.angle = 0.0f;
		_megaBendComponent.dir = 0.0f;
		_megaStrechComponent.amount = 0.0f;
			
		animation[_squeezeAnimationFirstHeadName].normalizedSpeed = 1;
		animation[_squeezeAnimationSecondHeadName].normalizedSpeed = 1;
		
		string animName = _firstHeadUp ? _squeezeAnimationFirstHeadName : _squeezeAnimationSecondHeadName;
		
		if(animation.IsPlaying(animName)) {
			// Stopping everything first makes a repeated squeeze start over instead of continuing.
			animation.Stop();
		}
		
		animation.CrossFade(animName);
	}
	
	void AnimateMove(MoveParameters moveParams) {
		Move(moveParams.playerInput, moveParams.movementVector, moveParams.specialRotation);
	}
	
	void AnimateStop() {
		Stopping();
	}
	
	void AnimateSpecial(float[] moveArgs) {
		// Expects at least two values: the direction first, then the path position.
		Special(moveArgs[0], moveArgs[1]);
	}
	
	void AnimateAnticipation() {
		bigJumpAudioSource.Play();
		Squeeze();
	}
	
	void AnimateStopSpecial(bool abort) {
		SpecialStop(abort);
	}
}
