/*
 * A trigger volume that reports the current character entering and leaving through TRNZ_ONENTER
 * and TRNZ_ONEXIT. It passes itself, so listeners receive the path, direction, z distance, input
 * value and target level stored in its fields. Character-change events set which object counts as
 * the character, and _isEntered keeps each enter paired with one exit.
 */
using UnityEngine;

[RequireComponent(typeof (Collider))]
public class TransitionZone : MonoBehaviour
{
    public iTweenPath targetPath;
    public bool reversePath;
    public float zDistance = 20.0f;
    public float playerInput = 1.0f;
    public int targetLevel;

    private GameObject _reactionObject;
    /// <summary>
    /// True between a reported enter and its exit; it blocks a second enter and an exit that has no
    /// matching enter.
    /// </summary>
    private bool _isEntered;

    private void Awake()
    {
        gameObject.layer = Constants.TRIGGER_LAYER;
        // The collider must be a trigger so that Unity calls OnTriggerEnter and OnTriggerExit
        // instead of resolving a collision.
        collider.isTrigger = true;
        EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_CHARACTERCHANGE, "OnCharacterChange");
    }

    private void Start()
    {
        if (targetPath == null)
        {
            Debug.LogError("targetPath is not set properly!");
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(gameObject.transform.position, collider.bounds.size);
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        if (!_isEntered && otherCollider.gameObject == _reactionObject)
        {
            Debug.Log("The transition zone " + gameObject.name + " has been ENTERED.");
            _isEntered = true;

            EventMessenger.CastEvent(EventTypes.TRNZ_ONENTER, this);
        }
    }

    private void OnTriggerExit(Collider otherCollider)
    {
        if (_isEntered && otherCollider.gameObject == _reactionObject)
        {
            Debug.Log("The transition zone " + gameObject.name + " has been LEFT.");
            _isEntered = false;

            EventMessenger.CastEvent(EventTypes.TRNZ_ONEXIT, this);
        }
    }

    private void OnCharacterChange(GameObject newCharacter)
    {
        // Switching character while inside counts as the old character leaving, so the new one's
        // entry is seen.
        if (_isEntered)
        {
            _isEntered = false;
            EventMessenger.CastEvent(EventTypes.TRNZ_ONEXIT, this);
        }
        _reactionObject = newCharacter;
    }
}
