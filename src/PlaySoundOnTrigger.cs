/*
 * Plays the audio source on this object delay seconds after a listed trigger announces activation
 * through EventMessenger.
 */
using UnityEngine;

public class PlaySoundOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public float delay;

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
            if (reactToTriggers[i] == activatedTrigger)
            {
                Invoke("Activate", delay);
            }
        }
    }

    private void Activate()
    {
        // Uses the AudioSource on this same GameObject; if the clip is already playing, Play
        // starts it again from the beginning.
        audio.Play();
    }
}
