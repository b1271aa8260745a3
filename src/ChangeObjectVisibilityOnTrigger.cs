using UnityEngine;

/// <summary>
/// Gives its own and all child renderers the visibility makeVisible names when a listed trigger
/// fires, optionally hiding them at start.
/// </summary>
public class ChangeObjectVisibilityOnTrigger : MonoBehaviour
{
    // Inspector stuff
    public GameObject[] reactToTriggers;
    public bool makeInvisibleInitially = true;
    /// <summary>
    /// The visibility the renderers get when a listed trigger fires.
    /// </summary>
    public bool makeVisible = true;

    // global stuff
    private MeshRenderer[] _meshRendererComponents;
    private SkinnedMeshRenderer[] _skinnedMeshRendererComponents;

    private void Start()
    {
        //Error-Handling
        if (reactToTriggers.Length <= 0 || reactToTriggers == null)
        {
            Debug.LogError("reactToTriggers not set properly!");
        }

        EventMessenger.Subscribe(this, EventTypes.TRIG_ACTIVATED, "OnTriggerActivated");
        // Renderers are collected once at Start, so children added later are not affected.
        _meshRendererComponents = GetComponentsInChildren<MeshRenderer>();
        _skinnedMeshRendererComponents = GetComponentsInChildren<SkinnedMeshRenderer>();

        if (makeInvisibleInitially)
        {
            foreach (MeshRenderer mrRenderer in _meshRendererComponents)
            {
                mrRenderer.enabled = false;
            }

            foreach (SkinnedMeshRenderer smrRenderer in _skinnedMeshRendererComponents)
            {
                smrRenderer.enabled = false;
            }
        }
    }

    private void OnTriggerActivated(GameObject activatedTrigger)
    {
        for (int i = 0; i < reactToTriggers.Length; i++)
        {
            if (reactToTriggers[i] == activatedTrigger)
            {
                // Setting the visibility the renderers already have is harmless, so repeated
                // triggers need no guard.
                foreach (MeshRenderer mrRenderer in _meshRendererComponents)
                {
                    mrRenderer.enabled = makeVisible;
                }

                foreach (SkinnedMeshRenderer smrRenderer in _skinnedMeshRendererComponents)
                {
                    smrRenderer.enabled = makeVisible;
                }
            }
        }
    }
}
