/*
 * Moves a rigidbody camera toward a reference point each frame by changing its velocity: the focus
 * object at a viewing distance, a fixed camera-zone position, or an event's target. Camera-zone
 * enter and exit events keep a list, and the first entry in it supplies the zone distance and
 * position. Event start and end switch event mode, and both the intro and the final event use that
 * mode. Earthquakes run on a timer: each one spawns a temporary object shaken by iTween, and its
 * position and rotation are added to the camera until OnQuakeEnd destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class SidescrollerCamera : MonoBehaviour 
{
	public bool startWithIntro=true;
	public Vector3 introStartPosition;
	public GameObject focusObject;

	public float verticalOffset=2;
	public float speedFactor=2;
	public float speedTreshold=0.1f;
	/// <summary>
	/// This is the per-axis cap on the velocity change added each frame outside events, 0.5 on each
	/// axis by default.
	/// </summary>
	public Vector3 maximumAcceleration=Vector3.one/2;
	
	public bool enableEarthquakes=true;
	public AudioSource earthquakeAudioSource;
	public AudioSource earthquake2AudioSource;
	
	/// <summary>
	/// Entry i of this array pairs with entry i of specialViewingDistances, and that distance is
	/// used when entry i is the focus object.
	/// </summary>
	public GameObject[] specialDistanceObjects;
	public float []specialViewingDistances;
	public float defaultViewingDistance=7;
					
	/// <summary>
	/// Zone values are copied from the first active camera zone; a zone distance of zero means the
	/// focus object's viewing distance applies instead.
	/// </summary>
	private bool _cameraZoneFixPosition=false;	
	private Vector2 _cameraZonePosition=Vector2.zero;
	private float _viewingDistance;	
	private float _cameraZoneDistance;
	private bool _firstQuake=true;
	/// <summary>
	/// Seconds until the first quake; the timer counts down each frame while earthquakes are
	/// enabled.
	/// </summary>
	private float _timeUntilNextQuake=7f;
	private List<CameraZone> _activeCameraZones;
	
	private bool _playIntro=true;
	private bool _inEvent=false;
	private float _eventZDistance;
	private GameObject _eventFocusObject;
	private GameObject _quakeObject;
	private float _speedFactorBeforeIntro;
	private bool _finalEvent=false;
	private int _currentLevel=0;
	
	// Use this for initialization
	void Start () 
	{
		_activeCameraZones=new List<CameraZone>();
		// Subscribe to events.
		EventMessenger.Subscribe(this,EventTypes.CTRL_MERGE_CHARACTERCHANGE,"OnPuppetChanged");
		EventMessenger.Subscribe(this,EventTypes.CAMZ_ONENTER,"OnCameraZoneActivation");
		EventMessenger.Subscribe(this,EventTypes.CAMZ_ONEXIT,"OnCameraZoneDeactivation");	
		EventMessenger.Subscribe(this,EventTypes.EVNT_START,"OnEventStart");	
		EventMessenger.Subscribe(this,EventTypes.EVNT_END,"OnEventEnd");	
		EventMessenger.Subscribe(this,EventTypes.CTRL_MOVE_CHANGELEVEL,"OnChangeLevel");
		ChangeFocusObject(focusObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// START INTRO //
		if (startWithIntro && _playIntro)
		{
			// StartIntro clears _playIntro, so the intro starts on the first frame only.
			StartIntro();		
		}
		// EARTHQUAKES //
		if (startWithIntro==false && _playIntro==true)
		{
			// Without an intro, the first-quake event is cast at once; the earthquake branch below
			// casts it separately.
			_playIntro=false;
			EventMessenger.CastEvent(EventTypes.INTR_FIRSTQUAKE);
		}
			
		if (enableEarthquakes)
		{
			_timeUntilNextQuake-=Time.deltaTime;
			// A new quake waits until OnQuakeEnd has destroyed the one before it.
			if (_timeUntilNextQuake<=0 && _quakeObject==null)
			{
				if (_firstQuake)
				{
					_firstQuake=false;
					EventMessenger.CastEvent(EventTypes.INTR_FIRSTQUAKE);
				}
				// Select parameters.
				float scalar=1.5f;
				// The quake object starts at the origin, so its shaken position and rotation act
				// as offsets; the vertical position shake and the forward rotation shake grow with
				// level plus one.
				_quakeObject=new GameObject("TEMP QUAKE OBJECT");
				iTween.ShakePosition(_quakeObject, Random.Range(-1f,1f)*Vector3.right+Random.Range(-0.2f,0.2f)*Vector3.up*(_currentLevel+1), scalar);
				iTween.ShakeRotation(_quakeObject, Random.Range(-1f,1f)*Vector3.right+Random.Range(-1f,1)*Vector3.up+Random.Range(-1f,1)*Vector3.forward*(_currentLevel+1), scalar);   
				// Play earthquake sound.
				if (Random.Range(0,2)==0)
					earthquakeAudioSource.Play();
				else
					earthquake2AudioSource.Play();			
				// Clean up!
				
				if (_finalEvent==false)
				{
					// At level 0 the next quake waits 51.5 to 201.5 s, and level 1 halves the
					// random part to 25 to 100 s plus the 1.5 s shake. During the final event a
					// new quake follows each one after 1.5 s.
					_timeUntilNextQuake=scalar+Random.Range(50f,200f)/(_currentLevel+1);
				}
				else
					_timeUntilNextQuake=scalar;                           
				// Destroying the object after the shake ends the camera offset and lets the next
				// quake start.
				Invoke("OnQuakeEnd",scalar);
			}
		}
		else
		{
			if (_firstQuake)
			{
				_firstQuake=false;
				EventMessenger.CastEvent(EventTypes.INTR_FIRSTQUAKE);
			}
		}
		
		// Choose position reference.
		Vector3 referencePosition;
		// Event mode aims at the event object raised by verticalOffset at z equal to minus
		// _eventZDistance. A zone's fixed position counts only while a zone is active, and it
		// becomes a Vector3 with z 0. Otherwise the target is the focus object raised by
		// verticalOffset.
		if (_inEvent)
			referencePosition=new Vector3(_eventFocusObject.transform.position.x,_eventFocusObject.transform.position.y+verticalOffset,-_eventZDistance);        
		else if (_cameraZoneFixPosition && _activeCameraZones.Count>0)
			referencePosition=_cameraZonePosition;  
		else
			referencePosition= focusObject.transform.position+verticalOffset*Vector3.up;
				
		// Move camera.
		Vector3 acceleration;
		if (_inEvent)
		{
			// In event mode the target z already includes the distance, and the change is not
			// capped.
			acceleration=new Vector3(speedFactor*(referencePosition.x-this.transform.position.x)-this.rigidbody.velocity.x,
									 speedFactor*(referencePosition.y-this.transform.position.y)-this.rigidbody.velocity.y,
									 speedFactor*(referencePosition.z-this.transform.position.z)-this.rigidbody.velocity.z);
		}
		else
		{
			// The z target subtracts the zone distance, or the viewing distance when that is zero,
			// so with the focus at z 0 and a distance of 7 the camera settles at z -7.
			acceleration=new Vector3(speedFactor*(referencePosition.x-this.transform.position.x)-this.rigidbody.velocity.x,
									 speedFactor*(referencePosition.y-this.transform.position.y)-this.rigidbody.velocity.y,
									 speedFactor*(referencePosition.z-this.transform.position.z-(_cameraZoneDistance!=0?_cameraZoneDistance:_viewingDistance))-this.rigidbody.velocity.z);
			// Each axis is clamped to plus or minus maximumAcceleration: with speedFactor 2, a
			// 3-unit x gap and zero velocity, the raw 6 becomes 0.5.
			acceleration=new Vector3(acceleration.x>0?Mathf.Min(acceleration.x,maximumAcceleration.x):Mathf.Max(acceleration.x,-maximumAcceleration.x),
									 acceleration.y>0?Mathf.Min(acceleration.y,maximumAcceleration.y):Mathf.Max(acceleration.y,-maximumAcceleration.y),
									 acceleration.z>0?Mathf.Min(acceleration.z,maximumAcceleration.z):Mathf.Max(acceleration.z,-maximumAcceleration.z));
		}
		
		// Damping comes before the change is added, so in event mode the new velocity is
		// speedFactor times the gap minus 0.05 of the old velocity.
		this.rigidbody.velocity*=0.95f;
		this.rigidbody.velocity+=acceleration;
		// Below speedTreshold the camera stops and its rotation snaps back to zero.
		if (this.rigidbody.velocity.magnitude<speedTreshold)
		{
			this.rigidbody.velocity=Vector3.zero;
			this.transform.rotation=Quaternion.Euler(Vector3.zero);
		}
		// Apply rotation and translation to camera according to quake object, if one exists.
		if (_quakeObject!=null)
		{
			// These offsets are added every frame for as long as the quake object exists.
			this.transform.position+=_quakeObject.transform.position;
			this.transform.eulerAngles+=_quakeObject.transform.eulerAngles;
		}
		else if (_quakeObject==null)
		{
			// Without a quake, the rotation eases 30% of the way back to zero each frame.
			this.transform.rotation=Quaternion.Lerp(this.transform.rotation,Quaternion.Euler(Vector3.zero),0.3f);
		}
		
		// DEBUG
		if(Input.GetKeyDown(KeyCode.P)) {
			TakeScreenshot();
		}
		// END DEBUG
	}
	
	void StartIntro()
	{
		// The intro runs at a slower follow speed, and EndIntro restores the previous one.
		_speedFactorBeforeIntro=speedFactor;
		speedFactor=0.8f;
		_playIntro=false;
		this.transform.position=introStartPosition;
		// This camera is itself subscribed to EVNT_START, so this cast also switches it into event
		// mode.
		EventMessenger.CastEvent(EventTypes.EVNT_START, new EventInformation(7f,focusObject));
		// After 9.5 s EndIntro restores the speed and casts EVNT_END, which ends event mode.
		Invoke("EndIntro",9.5f);
	}
	
	void EndIntro()
	{
		speedFactor=_speedFactorBeforeIntro;
		EventMessenger.CastEvent(EventTypes.EVNT_END);
	}
	
	private void ChangeFocusObject(GameObject focusObject)
	{
		this.focusObject=focusObject;
		ResetViewingDistance();		
	}
	
	/// <summary>
	/// Scans the paired arrays for the current focus object and takes the first match's distance;
	/// with no match, or empty arrays, the default applies.
	/// </summary>
	private void ResetViewingDistance()
	{
		bool foundSpecialObject=false;
		if (specialDistanceObjects.Length>0)
		{
			for(int i=0; i<specialDistanceObjects.Length && foundSpecialObject==false; i++)
			{
				GameObject currentSpecialDistanceObject=specialDistanceObjects[i];
				if (currentSpecialDistanceObject==focusObject)
				{
					_viewingDistance=specialViewingDistances[i];
					foundSpecialObject=true;
				}
			}
		}
		if (foundSpecialObject==false)
		{
			_viewingDistance=defaultViewingDistance;
		}
	}	
		
	private void TakeScreenshot()
	{
		// Picks the first screenshot_N.png name not already on disk, counting up from 0.
		int screenshotNumber=0;
		string name="screenshot_"+screenshotNumber+".png";
		while(System.IO.File.Exists(name))
		{
			screenshotNumber++;
			name="screenshot_"+screenshotNumber+".png";
		}
		// The second argument renders the screenshot at four times the screen resolution.
		Application.CaptureScreenshot(name,4);
		Debug.Log("Screenshot "+name+" taken.");
	}
	
	private void UpdateCameraZoneParameters()
	{	
		if (_activeCameraZones.Count==0)
		{
			Debug.Log("There is no camera zone active now.");
			_cameraZoneDistance=0;
			_cameraZonePosition=Vector2.zero;
		}
		else
		{
			// The first zone in the list wins, so the earliest-entered zone that is still active
			// drives the camera.
			Debug.Log("Switching to camera zone "+_activeCameraZones[0].name+" now.");
			_cameraZoneDistance=_activeCameraZones[0].viewingDistance;
			_cameraZonePosition=_activeCameraZones[0].viewingPosition;
			_cameraZoneFixPosition=_activeCameraZones[0].fixViewingPosition;
		}
	}
	
	void OnPuppetChanged(GameObject targetObject)
	{
		ChangeFocusObject(targetObject);	
	}
	
	void OnCameraZoneActivation(CameraZone cameraZone)
	{
		if( !_activeCameraZones.Contains(cameraZone))
		{
			Debug.Log("Camera zone "+cameraZone.name+" entered!");
			// UpdateCameraZoneParameters below replaces these values at once with those of the
			// list's first zone.
			_cameraZoneFixPosition=cameraZone.fixViewingPosition;	
			_cameraZoneDistance=cameraZone.viewingDistance;
			_cameraZonePosition=cameraZone.viewingPosition;
			_activeCameraZones.Add(cameraZone);
			UpdateCameraZoneParameters();
		}
	}
	
	void OnCameraZoneDeactivation(CameraZone cameraZone)
	{
		Debug.Log("Camera zone "+cameraZone.name+" left!");
		// Removing a zone that is not in the list changes nothing, but the parameters are still
		// refreshed.
		_activeCameraZones.Remove(cameraZone);
		UpdateCameraZoneParameters();
	}
	
	void OnEventStart(EventInformation eventInfo)
	{		
		_inEvent=true;
		_eventZDistance=eventInfo.zDistance;
		_eventFocusObject=eventInfo.targetObject;
		// The final event cuts the wait before the next quake to 2 s and from then on repeats
		// quakes back to back; when it ends, EndScene is loaded.
		if (eventInfo.eventName.Equals("Final Event"))
		{
			_timeUntilNextQuake=2f;
			_finalEvent=true;
		}
	}
	
	void OnEventEnd()
	{
		_inEvent=false;
		if (_finalEvent==true)
			Application.LoadLevel("EndScene");
	}
	
	void OnQuakeEnd()
	{
		Destroy(_quakeObject);		
	}
	
	void OnChangeLevel(int newLevel)
	{	
		// The level raises quake strength and shortens the time between quakes.
		_currentLevel=newLevel;
	}
}
