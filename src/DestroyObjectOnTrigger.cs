/*
 * Destroys this GameObject, with its components and children, delay seconds after a listed trigger
 * announces activation through EventMessenger.
 */
using UnityEngine;

public class DestroyObjectOnTrigger : MonoBehaviour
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
                // Invoke schedules Die by name, so this string must match the method's name.
                Invoke("Die", delay);
            }
        }
    }

    private void Die()
    {
        // Unity removes the object only after the current frame's update has finished.
        Destroy(gameObject);
    }
}
