// Stand-in for NGUI's UIProgressBar: holds its value, kept within 0..1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        // No onChange handlers run here, unlike NGUI.
        set { mValue = Mathf.Clamp01(value); }
    }
}
