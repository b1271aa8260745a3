/*
 * Loads the level named in levelToLoad delay seconds after a listed trigger announces activation
 * through EventMessenger.
 */
using UnityEngine;

public class ChangeLevelOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public string levelToLoad;
    public float delay;

    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }
        // The handler is registered by its method name, so this string must match
        // OnTriggerActivated.
        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Each matching activation schedules its own load.
                Invoke("Activate", delay);
            }
        }
    }

    private void Activate()
    {
        Application.LoadLevel(levelToLoad);
    }
}
