/*
 * After a listed trigger activates and delay seconds pass, moves this object with iTween along the
 * pathNodes transforms at the given speed and easing.
 */
using UnityEngine;
using System.Collections;

public class TweenMovementOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public Transform[] pathNodes;
    public float speed;
    public iTween.EaseType easeType;
    public float delay;

    // Use this for initialization
    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        if (pathNodes.Length <= 0 || pathNodes == null)
        {
            Debug.LogError("pathNodes not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Invoke calls StartMovement by name, so this string must match the method's name.
                Invoke("StartMovement", delay);
            }
        }
    }

    private void StartMovement()
    {
        // iTween reads its options from this Hashtable by key name; giving a speed makes the
        // travel time depend on path length rather than being fixed.
        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("easeType", easeType);
        tweenParams.Add("speed", speed);
        // The array of Transforms gives the node positions the object passes through, in order.
        tweenParams.Add("path", pathNodes);
        iTween.MoveTo(gameObject, tweenParams);
    }
}
