/*
 * LayerMask helpers that set, clear or test the bit of a single layer, given as an index or a
 * name.
 */
using UnityEngine;

public static class Extensions
{
    public static LayerMask AddToMask(this LayerMask m, int layer)
    {
        int objLayerMask = (1 << layer);
        // Adding layer 9 to an empty mask gives 512.
        m = m.value | objLayerMask;
        return m;
    }

    public static LayerMask RemoveFromMask(this LayerMask m, int layer)
    {
        int objLayerMask = (1 << layer);
        m = m.value & ~objLayerMask;
        return m;
    }

    public static LayerMask AddToMask(this LayerMask m, string layerName)
    {
        return AddToMask(m, LayerMask.NameToLayer(layerName));
    }

    public static LayerMask RemoveFromMask(this LayerMask m, string layerName)
    {
        return RemoveFromMask(m, LayerMask.NameToLayer(layerName));
    }

    public static bool Includes(this LayerMask m, int layer)
    {
        int objLayerMask = (1 << layer);
        // A mask of -1 has every bit set and includes any layer; otherwise the layer's bit must be
        // set, so layer 9 tested against 512 gives true.
        return ((m.value == -1) || ((objLayerMask & m.value) == objLayerMask));
    }
}
