/*
 * Slows rigidbodies as they enter this trigger and then buoys them: each physics step inside,
 * velocity is damped and an upward force grows with how far the body's center sits below the
 * zone's top.
 */
using UnityEngine;

public class FloatZone : MonoBehaviour 
{	
	public float appliedUpwardDrift=15f;
	public float deviation=5f;
	public float speed=1f;
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.rigidbody!=null)
			collider.gameObject.rigidbody.velocity*=0.3f;
	}
	
	void OnTriggerStay(Collider collider)
	{
		GameObject other=collider.gameObject;
		if (collider.gameObject.rigidbody!=null)
		{
			collider.gameObject.rigidbody.velocity*=0.95f;		
			// The drift term swings between appliedUpwardDrift minus deviation and plus deviation,
			// which is 10 to 20 with the defaults; at mass 2 and a depth of 1 that gives 20 to 40
			// upward, and zero once the center rises above the top.
			other.rigidbody.AddForce(Vector3.up*((appliedUpwardDrift+Mathf.PingPong(Time.time*speed,deviation*2))-deviation)*other.rigidbody.mass*Mathf.Max(transform.collider.bounds.max.y-other.collider.bounds.center.y,0));
		}
	}
}
