// Stand-in for NGUI's UIButton: holds whether it can be pressed and its normal look; a tap is the host calling the handler.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    private Color mDefaultColor = Color.white;

    /// <summary>
    /// Only a flag; NGUI's isEnabled also switches the collider.
    /// </summary>
    public bool isEnabled = true;
    public string normalSprite = string.Empty;

    // The colour of the button's own widget while it is not pressed; setting it recolours that widget.
    public Color defaultColor
    {
        get { return mDefaultColor; }
        set
        {
            mDefaultColor = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }
}
