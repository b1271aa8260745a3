/*
 * Plays this sparkle effect while merging is reported possible for this object's root, and stops
 * it when that ends or the merge occurs; the unable and merge events are both handled by
 * OnUnableToMerge.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class MergePossibleSparkle : MonoBehaviour 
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
