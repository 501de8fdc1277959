// Stand-in for NGUI's UIRect: the base of widgets and panels; nothing is laid out or drawn, so anchors have nothing to update.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public void UpdateAnchors()
    {
    }
}
