// Stand-in for NGUI's UIPanel: holds the panel's depth and clipping rectangle (nothing is clipped or drawn).
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth = 0;
    public Vector4 baseClipRegion = Vector4.zero;
    public Vector2 clipOffset = Vector2.zero;
}
