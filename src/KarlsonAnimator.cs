//================
//	KarlsonAnimator
// Responsible for playing the merge and unmerge animations
// of the avatar Karlson, the original puppet. The end of each
// clip is announced as an event through a broadcast trigger.
//================

using UnityEngine;

public class KarlsonAnimator : MonoBehaviour {
	
	private string _mergeAnimationName		= "merge";
	private string _unmergeAnimationName	= "unmerge";
	
	void Start () {
		EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_MERGE,				"OnMerge"		);
		EventMessenger.Subscribe(this, EventTypes.ANIM_GENERICTOY_UNMERGE_END,	"OnUnmerge"		);
		
		// Each clip casts the event of the same name as the message when it ends.
		animation[_mergeAnimationName].clip.AddBroadcastTrigger(animation[_mergeAnimationName].length, EventTypes.ANIM_AVATAR_MERGE_END.ToString());
		animation[_unmergeAnimationName].clip.AddBroadcastTrigger(animation[_unmergeAnimationName].length, EventTypes.ANIM_AVATAR_UNMERGE_END.ToString());
	}
	
	void OnMerge(GameObject targetObject) {
		animation.Play(_mergeAnimationName);
	}
	
	void OnUnmerge(GameObject targetObject) {
		animation.Play(_unmergeAnimationName);
	}
	
	void OnAnimationEvent(string message) {
		EventMessenger.CastEvent((EventTypes)System.Enum.Parse(typeof(EventTypes), message));
	}
}
