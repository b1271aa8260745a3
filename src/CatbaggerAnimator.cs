//================
//	CatbaggerAnimator
// Responsible for playing the sounds and animations
// for the different actions related to the Catbagger.
// It listens to the event of the different triggers by itself.
//================

using UnityEngine;

public class CatbaggerAnimator : MonoBehaviour {
	
	public AudioSource motorAudioSource;
	public AudioSource pickupAudioSource;
	public AudioSource putdownAudioSource;
	public AudioSource knockbackAudioSource;
	public AudioSource collisionAudioSource;
	
	/// <summary>
	/// Set by pickup and cleared by putdown. It chooses between the plain and shovel clips for
	/// driving and stopping.
	/// </summary>
	private bool _isTransporting = false;
	
	
	private string _idleAnimationName  			= "idle";
	private string _driveAnimationName 			= "drive";
	private string _driveshovelAnimationName 	= "driveshovel";
	private string _pickupAnimationName 		= "pickup";
	private string _putdownAnimationName 		= "putdown";
	private string _rotatewheelsAnimationName 	= "rotatewheels";
	private string _rotatewheelspickupAnimationName 	= "rotatewheelspickup";
	private string _earsAnimationName			= "ears";
	private string _lookLeftAnimationName		= "lookleft";
	private string _lookAroundAnimationName		= "lookaround";
	private string _lookRightAnimationName		= "lookright";
	private string _collisionAnimationName		= "collision";
	private string _toodeepAnimationName		= "toodeep";
	private string _knockbackAnimationName		= "knockback";
	
	//rotationoffset of the catbagger model
	private float yRotationOffsetFacingDirection = -90;
	
	/// <summary>
	/// Seconds until the next random look or ears clip.
	/// </summary>
	private float _randomTimeToNextAnimation = 0;
	
	
	//number of the current level, needed to reverse the wheels on odd levels
	private int _currentLevel = 0;
	
	void Start () {
		EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_TRANSPORT_PICKUP,	"OnPickup"			);
		EventMessenger.Subscribe(this, EventTypes.CTRL_SPECIAL_TRANSPORT_PUTDOWN,	"OnPutdown"			);
		EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_CHANGELEVEL, 			"OnChangeLevel"		);
		EventMessenger.Subscribe(this, EventTypes.KNBZ_ONENTER, 					"OnKnockbackZoneEntered");

		
		// Additive blending lets the look and ears motions add on top of whatever drive or idle
		// pose is playing.
		animation[_lookRightAnimationName].blendMode = AnimationBlendMode.Additive;
		animation[_lookAroundAnimationName].blendMode = AnimationBlendMode.Additive;
		animation[_lookLeftAnimationName].blendMode = AnimationBlendMode.Additive;
		animation[_earsAnimationName].blendMode = AnimationBlendMode.Additive;
		
		animation[_knockbackAnimationName].normalizedSpeed = 0.5f;
		
		animation[_idleAnimationName].normalizedSpeed = 0.7f;
		animation[_toodeepAnimationName].normalizedSpeed = 1.3f;
		
		// Zero speed keeps the wheel clip from advancing until Moving sets a speed.
		animation[_rotatewheelsAnimationName].normalizedSpeed = 0;
		
		// Higher layers take weight first. Knockback at 10 overrides everything, then the looks
		// and ears at 4, the two wheel clips at 3 and 2, and pickup and putdown at 1; the other
		// clips stay on layer 0.
		animation[_rotatewheelsAnimationName].layer = 2;
		animation[_rotatewheelspickupAnimationName].layer = 3;
		
		animation[_pickupAnimationName].layer = 1;
		animation[_putdownAnimationName].layer = 1;
		
		animation[_earsAnimationName].layer = 4;
		animation[_lookRightAnimationName].layer = 4;
		animation[_lookAroundAnimationName].layer = 4;
		animation[_lookLeftAnimationName].layer = 4;
		
		animation[_knockbackAnimationName].layer = 10;
	}
	void Update () {
		_randomTimeToNextAnimation -= Time.deltaTime;
		
		if(_randomTimeToNextAnimation <= 0) {
			_randomTimeToNextAnimation = Random.Range(1.5f, 4.0f);
			
			// Random.Range with ints excludes the upper bound, so the pick is 0 to 3, one case per
			// clip.
			int random = Random.Range(0,4);
			
			switch(random) {
				case 0:
					animation.Blend(_lookLeftAnimationName);
					break;
				case 1:
					animation.Blend(_lookRightAnimationName);
					break;
				case 2:
					animation.Blend(_lookAroundAnimationName);
					break;
				case 3:
					animation.Blend(_earsAnimationName);
				break;
			}
		}
	}
	
	void AnimateCollision() {
		Collide();
	}
	
	void AnimateToodeep() {
		Toodeep();
	}
	
	void AnimateMove(MoveParameters moveArgs) {
		Moving(moveArgs.movementVector, moveArgs.specialRotation, moveArgs.playerInput);
	}
	
	void AnimateStop() {
		Stopping();
	}

	void Collide() {
		animation.Play(_collisionAnimationName);
		
		if(!collisionAudioSource.isPlaying) {
			collisionAudioSource.Play();
		}
	}
	
	void Toodeep() {
		animation.Play(_toodeepAnimationName);
		
		// Shares the knockback sound with knockback zones. The isPlaying check avoids restarting a
		// sound that is still playing.
		if(!knockbackAudioSource.isPlaying) {
			knockbackAudioSource.Play();
		}
	}
	
	void OnPickup(GameObject targetObject) {
		
		_isTransporting = true;
		animation.Play(_pickupAnimationName);
		// Brings the pickup wheel clip to half weight at once, with no fade.
		animation.Blend(_rotatewheelspickupAnimationName, 0.5f, 0);
		
		pickupAudioSource.Play();
	}

	void OnPutdown() {
		
		_isTransporting = false;
		animation.Play(_putdownAnimationName);
		putdownAudioSource.Play();
	}
	
	void Moving(Vector3 movementVector, Vector3 specialRotation, Vector2 playerInput) {
		
		// Distance this frame divided by frame time gives units per second; for example, 0.05
		// units in 0.02 s gives 2.5.
		float speed = Vector3.Magnitude(movementVector) / Time.deltaTime;
		
		// The IsPlaying checks keep the cross-fade from restarting on every move call.
		if(!animation.IsPlaying(_driveAnimationName) && !_isTransporting) {
			animation.CrossFade(_driveAnimationName);
		}
		else if(!animation.IsPlaying(_driveshovelAnimationName) && _isTransporting){
			animation.CrossFade(_driveshovelAnimationName);
		}
			
		// Wheel speed follows input direction and ground speed, and flips on odd levels. At 2.5
		// units per second, rightward input gives 0.25 on level 0 and -0.25 on level 1. Mathf.Sign
		// returns 1 for zero input.
		animation[_rotatewheelsAnimationName].speed = Mathf.Sign(playerInput.x) * speed * 0.1f * (_currentLevel%2==0 ? 1 : -1);
		animation[_driveshovelAnimationName].normalizedSpeed = 2;
		
		// Motor pitch rises with speed; 2.5 units per second gives a pitch of 1.125.
		motorAudioSource.pitch = 1 + speed * 0.05f;
	}
	
	void Stopping() {
		
		// Freezes the wheels and returns the shovel clip to normal speed before fading to the
		// resting pose.
		animation[_rotatewheelsAnimationName].normalizedSpeed = 0;
		animation[_driveshovelAnimationName].normalizedSpeed = 1;
		
		if(_isTransporting) {
			animation.CrossFade(_driveshovelAnimationName);
		}
		else {
			animation.CrossFade(_idleAnimationName);
		}
		
		motorAudioSource.pitch = 1;
	}
	
	void OnChangeLevel(int newLevel) {
		// Moving uses only whether this level number is odd or even.
		_currentLevel = newLevel;
	}
	
	void OnKnockbackZoneEntered() {
		animation.Play(_knockbackAnimationName);
		
		if(!knockbackAudioSource.isPlaying) {
			knockbackAudioSource.Play();
		}
	}

}
