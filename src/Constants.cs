/*
 * Shared layer numbers, raycast bitmasks built from them, and a value per level indexed from 0 to
 * 2.
 */
using UnityEngine;

internal static class Constants
{
    // MEMBERS ///////////////////////////////////////////////////////
    public static readonly Vector3 DEFAULT_OBJECT_ROTATION_EULER_ANGLES = new Vector3(0.0f, 180.0f, 0.0f);
    /// <summary>
    /// Three entries, one for each environment level, in level order.
    /// </summary>
    public static readonly float[] MAXIMUM_LEVEL_HEIGHT = new float[]
    {
        10.0f,
        -6.7f,
        -18.0f
    };

    public static readonly int ENVIRONMENTLEVEL1_LAYER = 8;
    public static readonly int CONTROL_LAYER = 9;
    public static readonly int TRIGGER_LAYER = 10;
    public static readonly int ENVIRONMENTLEVEL2_LAYER = 11;
    public static readonly int ENVIRONMENTLEVEL3_LAYER = 12;
    public static readonly int DISCRETEMOVEMENTCOLLIDER_LAYER = 15;

    /// <summary>
    /// Entry i holds the environment layers of level i+1 and all deeper levels: entry 0 is
    /// (1&lt;&lt;8)|(1&lt;&lt;11)|(1&lt;&lt;12) = 6400, entry 1 is 6144, and entry 2 is 4096.
    /// </summary>
    public static readonly int[] RAYCAST_COLLISION_MASK_ENVIRONMENT = new int[]
    {
        (1 << ENVIRONMENTLEVEL1_LAYER) | (1 << ENVIRONMENTLEVEL2_LAYER) | (1 << ENVIRONMENTLEVEL3_LAYER),
        (1 << ENVIRONMENTLEVEL2_LAYER) | (1 << ENVIRONMENTLEVEL3_LAYER),
        (1 << ENVIRONMENTLEVEL3_LAYER)
    };

    /// <summary>
    /// Single-layer masks for raycasts; for example, control layer 9 gives 512.
    /// </summary>
    public static readonly int RAYCAST_COLLISION_MASK_CONTROL = 1 << CONTROL_LAYER;
    public static readonly int RAYCAST_COLLISION_MASK_TRIGGER = 1 << TRIGGER_LAYER;
    public static readonly int RAYCAST_COLLISION_MASK_DISCRETEMOVEMENTCOLLIDER = 1 << DISCRETEMOVEMENTCOLLIDER_LAYER;
}
