using UnityEngine;

/// <summary>
/// Makes the attached camera render a depth texture while this component is enabled, in play mode
/// and in the editor, and turns it off when disabled.
/// </summary>
[RequireComponent(typeof (Camera)), ExecuteInEditMode]
public class EnableDepthTexture : MonoBehaviour
{
    public bool EnableInEditor = true;

    void OnEnable()
    {
        camera.depthTextureMode = DepthTextureMode.Depth;
    }

    void OnDisable()
    {
        camera.depthTextureMode = DepthTextureMode.None;
    }

    void Update()
    {
    }
}
