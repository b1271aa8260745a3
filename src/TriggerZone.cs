using UnityEngine;

/// <summary>
/// Casts TRIG_ACTIVATED with this object when a listed reaction object enters, stays or exits, each
/// optionally counted.
/// </summary>
[RequireComponent(typeof(Collider))]
public class TriggerZone : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactionObjects;

    /// <summary>
    /// Only consumed when limitedNumberOfEnterEvents is true; each counted activation subtracts
    /// one.
    /// </summary>
    public int numberOfPossibleEnterEvents = 1;
    public bool limitedNumberOfEnterEvents = false;
    public bool observeEnterEvent = true;

    public int numberOfPossibleStayEvents = 1;
    public bool limitedNumberOfStayEvents = false;
    /// <summary>
    /// Stay fires every physics step while inside, so an unlimited stay trigger casts continuously.
    /// </summary>
    public bool observeStayEvent = false;

    public int numberOfPossibleExitEvents = 1;
    public bool limitedNumberOfExitEvents = false;
    public bool observeExitEvent = false;

    void Start()
    {
        // Layer and trigger flag are set at Start so scene setup need not do it.
        gameObject.layer = Constants.TRIGGER_LAYER;
        collider.isTrigger = true;
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        if (observeEnterEvent) //Only do something if we want to observe this collison event
        {
            // Outer check skips the loop once a limited count is used up.
            if (numberOfPossibleEnterEvents > 0 || !limitedNumberOfEnterEvents)
            {
                foreach (GameObject reactionObject in reactionObjects)
                {
                    // The count is checked again here, so a reaction object listed twice cannot use
                    // up more than is left; unlimited triggers ignore the count.
                    if (reactionObject == otherCollider.gameObject && (numberOfPossibleEnterEvents > 0 || !limitedNumberOfEnterEvents))
                    {
                        // With a limit of 2, the log shows 1 then 0, and further entries are
                        // ignored.
                        if (limitedNumberOfEnterEvents)
                        {
                            //The number of possible collision events is limited =>
                            numberOfPossibleEnterEvents--;
                        }

                        Debug.Log("The trigger " + gameObject.name + " has been activated ON ENTER. Activations left: " + numberOfPossibleEnterEvents);

                        EventMessenger.CastEvent(EventTypes.TRIG_ACTIVATED, gameObject);
                    }
                }
            }
        }
    }

    void OnTriggerStay(Collider otherCollider)
    {
        if (observeStayEvent) //Only do something if we want to observe this collison event
        {
            // Same counting rules as enter, with the stay counter.
            if (numberOfPossibleStayEvents > 0 || !limitedNumberOfStayEvents)
            {
                foreach (GameObject reactionObject in reactionObjects)
                {
                    if (reactionObject == otherCollider.gameObject && (numberOfPossibleStayEvents > 0 || !limitedNumberOfStayEvents))
                    {
                        if (limitedNumberOfStayEvents)
                        {
                            //The number of possible collision events is limited =>
                            numberOfPossibleStayEvents--;
                        }

                        Debug.Log("The trigger " + gameObject.name + " has been activated ON STAY. Activations left: " + numberOfPossibleStayEvents);

                        EventMessenger.CastEvent(EventTypes.TRIG_ACTIVATED, gameObject);
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider otherCollider)
    {
        if (observeExitEvent) //Only do something if we want to observe this collison event
        {
            // Same counting rules as enter, with the exit counter.
            if (numberOfPossibleExitEvents > 0 || !limitedNumberOfExitEvents)
            {
                foreach (GameObject reactionObject in reactionObjects)
                {
                    if (reactionObject == otherCollider.gameObject && (numberOfPossibleExitEvents > 0 || !limitedNumberOfExitEvents))
                    {
                        if (limitedNumberOfExitEvents)
                        {
                            //The number of possible collision events is limited =>
                            numberOfPossibleExitEvents--;
                        }

                        Debug.Log("The trigger " + gameObject.name + " has been activated ON EXIT. Activations left: " + numberOfPossibleExitEvents);

                        EventMessenger.CastEvent(EventTypes.TRIG_ACTIVATED, gameObject);
                    }
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(gameObject.transform.position, collider.bounds.size);
    }
}
