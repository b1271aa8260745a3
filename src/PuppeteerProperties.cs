/*
 * Holds inspector-set movement settings for a puppeteer and has no behaviour of its own.
 */
using UnityEngine;

public class PuppeteerProperties : MonoBehaviour 
{
	public MoveMode movementMode=MoveMode.CONTINUOUS;	
	public float movementSpeed=3.2f;	
	public float maximumCrossableHeight=1;	
	public Vector3 positionOffset=Vector3.zero;	
	public Vector3 rotationOffset=Vector3.zero;
}
