/*
 * Plays a named clip on this object's Animation component delay seconds after a listed trigger
 * activates. Two inspector flags choose between play and crossfade and between starting at once
 * and queuing, and the normalized speed is applied before each start.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class PlayAnimationOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public string animationToPlay;
    public bool playQueued;
    public bool crossfade;
    public float delay;
    public float normalizedAnimationSpeed = 1f;

    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        if (animationToPlay.Equals(string.Empty) || animationToPlay == null)
        {
            Debug.LogError("animationToPlay not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Each matching trigger schedules its own playback.
                Invoke("Play", delay);
            }
        }
    }

    private void Play()
    {
        // The speed is set on the clip's state before every start, so changing the field affects
        // the next playback.
        animation[animationToPlay].normalizedSpeed = normalizedAnimationSpeed;

        // A queued play waits until the current animation finishes, while crossfade blends from
        // the current animation instead of cutting to the new clip.
        if (playQueued)
        {
            if (crossfade)
            {
                animation.CrossFadeQueued(animationToPlay);
            }

            else
            {
                animation.PlayQueued(animationToPlay);
            }
        }

        else
        {
            if (crossfade)
            {
                animation.CrossFade(animationToPlay);
            }

            else
            {
                animation.Play(animationToPlay);
            }
        }
    }
}
