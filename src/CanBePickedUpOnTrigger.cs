/*
 * After a listed trigger announces activation through EventMessenger, waits delay seconds and then
 * marks the linked TransportableProperties as able to be picked up.
 */
using UnityEngine;

public class CanBePickedUpOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public TransportableProperties transportableProperties;
    public float delay;

    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");

        if (!transportableProperties)
        {
            // Falls back to a TransportableProperties on the same object when none was assigned in
            // the inspector.
            transportableProperties = GetComponent<TransportableProperties>();
        }
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Invoke calls Activate by name after delay seconds, and a trigger listed twice
                // schedules it twice.
                Invoke("Activate", delay);
            }
        }
    }

    private void Activate()
    {
        transportableProperties.canBePickedUp = true;
    }
}
