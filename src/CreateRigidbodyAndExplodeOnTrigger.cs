/*
 * When a listed trigger activates, adds a physics body to this object once and launches it with
 * the configured force and a fixed spin.
 */
using UnityEngine;

public class CreateRigidbodyAndExplodeOnTrigger : MonoBehaviour
{
    public GameObject[] reactToTriggers;
    public Vector3 force;

    // Use this for initialization
    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            // The rigidbody check makes later activations do nothing, because the body added below
            // is then found.
            if (reactToTriggers[i] == activatedTrigger && !gameObject.rigidbody)
            {
                Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
                // Freezing Z keeps the launched object in its plane, and the torque of 300 about Z
                // spins it within that plane.
                rigid.constraints = RigidbodyConstraints.FreezePositionZ;

                rigid.AddForce(force);
                rigid.AddTorque(0, 0, 300);
            }
        }
    }
}
