/*
 * When a listed trigger activates, moves this object to targetPosition in world space, or, if
 * targetObject is set, to that offset in targetObject's local space.
 */
using UnityEngine;

public class ChangePositionOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public GameObject targetObject;
    public Vector3 targetPosition;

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
                // Example: with targetObject at (5,0,0), unrotated and unscaled, and
                // targetPosition (0,2,0), this object lands at (5,2,0).
                gameObject.transform.position = targetObject == null ? targetPosition : targetObject.transform.TransformPoint(targetPosition);
            }
        }
    }
}
