//========================
//		JackAnimator
// Resposible to scale the current character when merged/unmerged
// and to set the right child objects active/inactive. It also
// triggers events when the model disappears on the merge/unmerge transition.
//========================

using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the merge and unmerge transitions for its own object by chaining iTween scale tweens, and
/// announces each stage with an event.
/// </summary>
public class JackAnimator : MonoBehaviour {
	
	public GameObject defaultSubobjects;
	public GameObject catSubobjects;
	
	// Use this for initialization
	void Start () {
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_MERGE, 			"OnMerge"				);
		EventMessenger.Subscribe(this, EventTypes.CTRL_UNMERGE_UNMERGE, 		"OnUnmerge"				);
		
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_CHARACTERCHANGE,	"OnCharacterChange"		);
		
		// Starts in the default look with the cat parts hidden.
		catSubobjects.SetActiveRecursively(false);
		defaultSubobjects.SetActiveRecursively(true);
	}
	
	void OnMerge(GameObject targetObject) {
		// Merge events name a target, and only an event naming this object starts a tween.
		if(targetObject == gameObject) {
			Hashtable tweenArray = new Hashtable();
			tweenArray.Add("scale", Vector3.zero);
			tweenArray.Add("time", 1.2f);
			tweenArray.Add("easeType", iTween.EaseType.easeInBack);
			// When the shrink ends, iTween calls this method by name on this object and passes the
			// target object back.
			tweenArray.Add("oncomplete", "OnMergeTweenComplete");
			tweenArray.Add("oncompleteparams", targetObject);
			
			iTween.ScaleTo(gameObject, tweenArray);	
		}
	}
	
	void OnMergeTweenComplete(GameObject targetObject) {
		if(targetObject == gameObject) {
			// Sent while the model is at zero scale, so listeners can swap the toy out of sight.
			EventMessenger.CastEvent(EventTypes.ANIM_GENERICTOY_MERGE_DISAPPEAR, targetObject);
			
			
			//change toy, then reappear with new toy
			Hashtable tweenArray = new Hashtable();
			// Waits 0.35 s, then grows back with an elastic overshoot.
			tweenArray.Add("delay", 0.35f);
			tweenArray.Add("scale", Vector3.one);
			tweenArray.Add("time", 1.2f);
			tweenArray.Add("easeType", iTween.EaseType.easeOutElastic);
			tweenArray.Add("oncomplete", "OnReappearTweenComplete");
			tweenArray.Add("oncompleteparams", targetObject);
				
			iTween.ScaleTo(gameObject, tweenArray);
		}
	}
	
	void OnReappearTweenComplete(GameObject targetObject) {
		if(targetObject == gameObject) {
			// Marks the end of the whole merge, after the shrink, the pause and the regrowth.
			EventMessenger.CastEvent(EventTypes.ANIM_GENERICTOY_MERGE_END, targetObject);
		}
	}
	
	void OnUnmerge(GameObject targetObject) {
		if(targetObject == gameObject) {
			Hashtable tweenArray = new Hashtable();
			tweenArray.Add("scale", Vector3.zero);
			tweenArray.Add("time", 1.2f);
			tweenArray.Add("easeType", iTween.EaseType.easeInBack);
			tweenArray.Add("oncomplete", "OnUnmergeTweenComplete");
			tweenArray.Add("oncompleteparams", targetObject);
			
			iTween.ScaleTo(gameObject, tweenArray);
		}
	}
	
	void OnUnmergeTweenComplete(GameObject targetObject) {
		if(targetObject == gameObject) {
			// The unmerge end is sent at zero scale, before regrowth. The regrowth that follows
			// has no delay and no completion callback.
			EventMessenger.CastEvent(EventTypes.ANIM_GENERICTOY_UNMERGE_END, targetObject);
			
			Hashtable tweenArray = new Hashtable();
			tweenArray.Add("scale", Vector3.one);
			tweenArray.Add("time", 1.2f);
			tweenArray.Add("easeType", iTween.EaseType.easeOutElastic);
			
			iTween.ScaleTo(gameObject, tweenArray);
		}
	}
	
	//disable/enable child objects
	void OnCharacterChange(GameObject newCharacter) {
		// The cat parts show only on the object that became the new character; every other object
		// reverts to its default parts.
		if(newCharacter == gameObject) {
			catSubobjects.SetActiveRecursively(true);
			defaultSubobjects.SetActiveRecursively(false);
		}
		else {
			catSubobjects.SetActiveRecursively(false);
			defaultSubobjects.SetActiveRecursively(true);
		}
	}
}
