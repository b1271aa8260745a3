/*
 * Turns this collider on a set delay after one of the listed triggers activates, and nothing here
 * turns it off again.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ActivateColliderOnTrigger : MonoBehaviour 
{
	
	public GameObject[] reactToTriggers;
	public float delay;
	
	void Start()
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
				// A trigger listed twice schedules Activate twice, which only enables the same
				// collider again.
				Invoke("Activate",delay);
			}
		}
	}
	
	void Activate()
	{
		gameObject.collider.enabled=true;
	}
}
