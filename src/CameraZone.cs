/*
 * Marks a trigger volume that tells the camera when the current character enters or leaves it, and
 * carries the zone's viewing distance and optional fixed viewing position. The character to watch
 * arrives through the character-change event, and until one arrives no collider matches, so no
 * zone event is cast.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CameraZone : MonoBehaviour 
{	
	public float viewingDistance;
	public bool fixViewingPosition;
	public Vector2 viewingPosition;
	
	private GameObject _reactionObject;
	private bool _isEntered=false;
	
	void Awake()
	{
		// Forcing the trigger layer and isTrigger at startup makes the zone work however its
		// collider was set up in the editor.
		gameObject.layer=Constants.TRIGGER_LAYER;
		collider.isTrigger=true;
		EventMessenger.Subscribe(this,EventTypes.CTRL_MERGE_CHARACTERCHANGE,"OnCharacterChange");
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color=Color.blue;
		Gizmos.DrawWireCube(gameObject.transform.position,collider.bounds.size);
		if (fixViewingPosition)
		{
			// The fixed viewing position is drawn as a unit cube at z equal to minus
			// viewingDistance, which is where the camera settles for this zone.
			Gizmos.DrawWireCube(viewingPosition.x*Vector3.right+
								viewingPosition.y*Vector3.up+
								Vector3.forward*-viewingDistance,
								Vector3.one);
				
		}
	}
	
	void OnTriggerEnter(Collider otherCollider)
	{
		// _isEntered allows one ENTER per visit, so a repeated enter before an exit casts nothing,
		// and an exit without an enter is ignored.
		if (_isEntered==false && 
			otherCollider.gameObject==_reactionObject)
		{ 
			Debug.Log("The camera zone "+gameObject.name+" has been ENTERED.");
			_isEntered=true;
			EventMessenger.CastEvent(EventTypes.CAMZ_ONENTER,this);
		}
		
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if (_isEntered==true && 
			otherCollider.gameObject==_reactionObject)
		{
			Debug.Log("The camera zone "+gameObject.name+" has been LEFT.");
			_isEntered=false;	
			EventMessenger.CastEvent(EventTypes.CAMZ_ONEXIT,this);
		}
	}
	
	void OnCharacterChange(GameObject newCharacter)
	{
		_reactionObject=newCharacter;	
	}
}
