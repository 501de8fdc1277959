// Stand-in for NGUI's UIInput: holds the typed value and shows it in its label (the label the screen reads).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    private string mValue = string.Empty;

    public UILabel label;

    public string value
    {
        get { return mValue; }
        set
        {
            // No onChange handlers run here when the value changes, unlike NGUI.
            mValue = value ?? string.Empty;
            if (label != null)
            {
                label.text = mValue;
            }
        }
    }
}
