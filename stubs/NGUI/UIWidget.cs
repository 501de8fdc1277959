// Stand-in for NGUI's UIWidget: holds a widget's colour, depth and size (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth = 0;
    /// <summary>
    /// Width and height take any value, unlike NGUI, which keeps them at least minWidth and
    /// minHeight.
    /// </summary>
    public int width = 100;
    public int height = 100;

    // Without art there is no native size to snap to, so the widget keeps its size.
    public virtual void MakePixelPerfect()
    {
    }
}
