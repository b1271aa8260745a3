/*
 * Plays this particle system when the avatar-merge-end event arrives, with no check on which
 * avatar merged.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class KarlsonVanish : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		EventMessenger.Subscribe(this,EventTypes.ANIM_AVATAR_MERGE_END,"OnMergeCarlsonComplete");
	}
	
	void OnMergeCarlsonComplete()
	{
		particleSystem.Play();
	}

}
