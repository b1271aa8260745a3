/*
 * Makes this object's collider a trigger on the trigger layer and broadcasts KNBZ_ONENTER, passing
 * itself, when the current character enters. The current character comes from character-change
 * events, and the exception object is never taken as that character.
 */
using UnityEngine;

[RequireComponent(typeof (Collider))]
public class KnockbackZone : MonoBehaviour
{
    public GameObject exception;

    private GameObject _reactionObject;

    private void Awake()
    {
        gameObject.layer = Constants.TRIGGER_LAYER;
        collider.isTrigger = true;
        // Until the first character-change event, _reactionObject is null, so no entry is
        // reported.
        EventMessenger.Subscribe(this, EventTypes.CTRL_MERGE_CHARACTERCHANGE, "OnCharacterChange");
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(gameObject.transform.position, collider.bounds.size);
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.gameObject == _reactionObject)
        {
            Debug.Log("The knockback zone " + gameObject.name + " has been ENTERED.");

            EventMessenger.CastEvent(EventTypes.KNBZ_ONENTER, this);
        }
    }

    private void OnCharacterChange(GameObject newCharacter)
    {
        // When the exception becomes the character, the previous character stays the reaction
        // object.
        if (newCharacter != exception)
        {
            _reactionObject = newCharacter;
        }
    }
}
