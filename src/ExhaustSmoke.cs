/*
 * Runs this exhaust particle effect while the merge system reports that this object's root can be
 * merged, and stops it when merging becomes impossible or the merge happens; both of those events
 * are handled by OnUnableToMerge.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ExhaustSmoke : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		EventMessenger.Subscribe(this,EventTypes.CTRL_MERGE_ABLE,"OnAbleToMerge");
		EventMessenger.Subscribe(this,EventTypes.CTRL_MERGE_UNABLE,"OnUnableToMerge");
		EventMessenger.Subscribe(this,EventTypes.CTRL_MERGE_MERGE,"OnUnableToMerge");
	}
	
	void OnAbleToMerge(GameObject target)
	{
		if (target==transform.root.gameObject)
			particleSystem.Play();
	}
	
	void OnUnableToMerge(GameObject target)
	{
		if (target==transform.root.gameObject)
			particleSystem.Stop();
	}
}
