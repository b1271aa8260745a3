/*
 * Turns this object into a trigger volume that casts enter and exit events, carrying this zone,
 * when its reactionObject crosses it; listeners then read the landing transform through
 * GetJumpToPoint.
 */
using UnityEngine;

public class JumpZone : MonoBehaviour 
{
	public Transform jumpToPoint;
	public GameObject reactionObject;
	
	void Awake()
	{
        //set layer to "trigger" and isTrigger to true
		gameObject.layer = Constants.TRIGGER_LAYER;
        collider.isTrigger = true;
		
        if (!jumpToPoint)
		{
            Debug.LogError("jumpToPoint in " + gameObject + " is not set properly!");
        }
    }

    public Transform GetJumpToPoint()
    {
        return jumpToPoint;
    }

    void OnTriggerEnter(Collider otherCollider) 
	{
        // Other colliders are ignored, and passing this zone lets a listener match an exit to the
        // zone it entered.
        if (otherCollider.gameObject == reactionObject)
		{
            EventMessenger.CastEvent(EventTypes.JMPZ_ONENTER, this);
        }
    }

    void OnTriggerExit(Collider otherCollider) 
	{
        if (otherCollider.gameObject == reactionObject)
		{
            EventMessenger.CastEvent(EventTypes.JMPZ_ONEXIT, this);
        }
    }
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(gameObject.transform.position, collider.bounds.size);
	}
}
