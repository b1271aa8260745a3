/*
 * Gates and fires a special shot from a pool of projectiles while this object is the merged
 * character. Update counts down the cooldown, and when input is allowed, the object is merged, not
 * moving and the cooldown has run out, it casts the able event. A Special press then casts the
 * unable and fire events and schedules Shoot. Receiving AnimateMove withdraws readiness, and the
 * allow, disallow and character-change events set the gating flags.
 */
using UnityEngine;

public class ShooterSpecial : MonoBehaviour
{
	public GameObject catSubobject;
	public GameObject[] projectiles;
	public Transform projectileSpawnPoint;
	public float shootCooldown=3f;
	
	private int _currentProjectile=0;
	private float _currentCooldown=0f;
	private bool _isMerged=false;
	private bool _ableToFire=false; 
	private bool _isMoving=false; 
	private bool _isInputAllowed=true;
	
	// Use this for initialization
	void Start () 
	{	
		EventMessenger.Subscribe(this,EventTypes.CTRL_ALLOW_ALLOWED,"OnInputAllowed");
		EventMessenger.Subscribe(this,EventTypes.CTRL_ALLOW_DISALLOWED,"OnInputDisallowed");
		EventMessenger.Subscribe(this,EventTypes.CTRL_MERGE_CHARACTERCHANGE,"OnCharacterChange");
	}
	
	void AnimateMove()
	{
		_isMoving=true;	
		// Unable is cast only when readiness was announced, so each able event is matched by one
		// unable event.
		if (_ableToFire)
		{
			_ableToFire=false;
			EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_UNABLE,gameObject.transform.root.gameObject);
		}
	}
	void AnimateStop()
	{
		_isMoving=false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The cooldown keeps counting down while unmerged or while input is blocked.
		if (_currentCooldown>0) 
			_currentCooldown-=Time.deltaTime;
		if (_isInputAllowed && _isMerged && _currentCooldown<=0)
		{
			if (!_ableToFire && !_isMoving)
			{
				_ableToFire=true;
				EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_ABLE,gameObject.transform.root.gameObject);
			}
			else if (_ableToFire && !_isMoving && Input.GetButtonDown("Special"))
			{
				_ableToFire=false;
				// With the default of 3, the next able event comes about three seconds after this
				// press.
				_currentCooldown=shootCooldown;
				EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_UNABLE,gameObject.transform.root.gameObject);  
				EventMessenger.CastEvent(EventTypes.CTRL_SPECIAL_SHOOT_FIRE);
				// Shoot runs 0.2 s after the fire event.
				Invoke("Shoot",0.2f);
			}       
		}
	}
	
	void Shoot()
	{
		projectiles[_currentProjectile].active=true;
		projectiles[_currentProjectile].SendMessage("ResetLifetime");
		projectiles[_currentProjectile].transform.position=projectileSpawnPoint.position;
		// The launch is 25 units along the cat subobject's right axis plus 15 upward, and any
		// leftover spin is cleared.
		projectiles[_currentProjectile].rigidbody.velocity=(catSubobject.transform.right*25)+(Vector3.up*15);
		projectiles[_currentProjectile].rigidbody.angularVelocity=Vector3.zero;
		// Shots cycle through the pool: with three projectiles the order is 0, 1, 2, 0, so the
		// oldest shot is reused.
		_currentProjectile=(_currentProjectile+1)%(projectiles.Length);                                             
	}               
	
	void OnCharacterChange(GameObject newToy)
	{
		_isMerged=this.transform.root.gameObject==newToy;
	}
	
	void OnInputDisallowed()
	{
		_isInputAllowed=false;
	}
	
	void OnInputAllowed()
	{
		_isInputAllowed=true;
	}
}
