/*
 * When a listed trigger activates, broadcasts EVNT_START with an EventInformation that carries the
 * z distance, target object and event name. Update then adds up frame time and broadcasts EVNT_END
 * once more than duration seconds have passed. The running flag and the counter are reset at that
 * point, so the component can start again.
 */
using UnityEngine;

public class InvokeEventOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public float zDistance = 0;
    public GameObject targetObject;
    public string eventName = string.Empty;
    public float duration;

    // internal stuff
    private float _currentDuration;
    /// <summary>
    /// Set by a trigger and cleared when the end event is sent; Update counts time only while this
    /// is true.
    /// </summary>
    private bool _started = false;

    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        if (targetObject == null)
        {
            Debug.LogError("targetObject not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
    }

    void Update()
    {
        if (_started)
        {
            // With duration 0, the first Update after the start adds deltaTime and the second
            // sends EVNT_END.
            if (_currentDuration > duration)
            {
                _started = false;
                _currentDuration = 0;
                EventMessenger.CastEvent(EventTypes.EVNT_END);
            }

            else
            {
                _currentDuration += Time.deltaTime;
            }
        }
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // A new activation while one is running sends another start but does not reset the
                // counter, so the end still comes on the first start's schedule.
                _started = true;

                EventMessenger.CastEvent(EventTypes.EVNT_START, new EventInformation(zDistance, targetObject, eventName));
            }
        }
    }
}

public struct EventInformation
{
    public float zDistance;
    public GameObject targetObject;
    public string eventName;

    /// <summary>
    /// Leaves eventName empty for callers that do not need one.
    /// </summary>
    public EventInformation(float zDistance, GameObject targetObject)
    {
        this.zDistance = zDistance;
        this.targetObject = targetObject;
        this.eventName = string.Empty;
    }

    public EventInformation(float zDistance, GameObject targetObject, string eventName)
    {
        this.zDistance = zDistance;
        this.targetObject = targetObject;
        this.eventName = eventName;
    }
}
