/*
 * Starts the assigned particle system, with no delay, each time a listed trigger announces
 * activation through EventMessenger.
 */
using UnityEngine;

public class PlayParticleEffectOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public ParticleSystem targetParticleSystem;

    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        // Reports a missing particle system at startup, before any trigger fires.
        if (targetParticleSystem == null)
        {
            Debug.LogError("targetParticleSystem not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Plays at once; a trigger listed twice calls Play twice for a single activation.
                targetParticleSystem.Play();
            }
        }
    }
}
