/*
 * Deactivates this GameObject delay seconds after a listed trigger announces activation through
 * EventMessenger.
 */
using UnityEngine;

public class DeactivateObjectOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public float delay;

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
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Each match schedules Die by name; a second scheduled call only sets the object
                // inactive again.
                Invoke("Die", delay);
            }
        }
    }

    private void Die()
    {
        // Uses the legacy active property of the GameObject itself.
        gameObject.active = false;
    }
}
