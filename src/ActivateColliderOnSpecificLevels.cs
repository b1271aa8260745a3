/*
 * Enables this collider only on levels flagged in isActiveOnLevel, and re-checks the flag whenever
 * a level-change event arrives.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ActivateColliderOnSpecificLevels : MonoBehaviour 
{
	
	public bool[] isActiveOnLevel=new bool[Constants.MAXIMUM_LEVEL_HEIGHT.Length];
	
	void Start()
	{
		EventMessenger.Subscribe(this,EventTypes.CTRL_MOVE_CHANGELEVEL,"OnChangeLevel");
	}
	
	void OnChangeLevel(int newLevel)
	{
		// The level number indexes the flags directly, so a true flag at index 2 means the
		// collider is on at level 2 and off on the others.
		if (isActiveOnLevel[newLevel])
		{
			collider.enabled=true;
		}
		else
		{
			collider.enabled=false;
		}
	}
}
