/*
 * Supplies per-object transport settings: a default offset and rotation, an unmerged offset and
 * rotation, and whether the object can be picked up. The getters return the fields unchanged.
 */
using UnityEngine;

public class TransportableProperties : MonoBehaviour 
{
	public Vector3 transportRotation;
	public Vector3 transportOffset;
	public Vector3 transportUnmergedRotation;
	public Vector3 transportUnmergedOffset;
	public bool canBePickedUp=true;
	
	public Vector3 GetTransportRotation()
	{
		return transportRotation;	
	}
	
	public Vector3 GetTransportOffset()
	{
		return transportOffset;	
	}
	
	public Vector3 GetTransportUnmergedRotation()
	{
		return transportUnmergedRotation;	
	}
	
	public Vector3 GetTransportUnmergedOffset()
	{
		return transportUnmergedOffset;	
	}
}
