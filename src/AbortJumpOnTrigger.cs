/*
 * Aborts a jump when one of the listed trigger objects reports activation: Start subscribes to the
 * trigger event, and each match broadcasts AbortJump to every script on this object and its
 * children.
 */
using UnityEngine;

[RequireComponent(typeof(JackJump))]
public class AbortJumpOnTrigger : MonoBehaviour 
{
	public GameObject[] reactToTriggers;
	
	// Use this for initialization
	void Start () 
	{
		if (reactToTriggers==null || reactToTriggers.Length<=0)
			Debug.LogError("reactToTriggers not set properly!");
		EventMessenger.Subscribe(this,EventTypes.TRIG_ACTIVATED,"OnTriggerActivated");
	}
	
	void OnTriggerActivated(GameObject activatedTrigger)
	{
		for(int i=0; i<reactToTriggers.Length; i++)
		{
			if (reactToTriggers[i]==activatedTrigger)
			{
				BroadcastMessage("AbortJump");
			}
		}
	}
}
