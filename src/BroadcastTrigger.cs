/*
 * Extension methods that add an animation event to a clip; the event calls OnAnimationEvent with
 * the message string at a given time.
 */
using UnityEngine;

public static class BroadcastTrigger
{
    // METHODS ///////////////////////////////////////////////////////
    public static void AddBroadcastTrigger(this AnimationClip clip, int frame, string message)
    {
        // Converts a frame number to seconds: frame 30 at 60 fps gives 0.5.
        float time = frame / clip.frameRate;
        AddBroadcastTrigger(clip, time, message);
    }

    public static void AddBroadcastTrigger(this AnimationClip clip, float time, string message)
    {
        var evt = new AnimationEvent();
        evt.time = time;
        evt.functionName = "OnAnimationEvent";
        evt.stringParameter = message;
        clip.AddEvent(evt);
    }
}
