// Stand-in for NGUI's UISprite: holds the sprite's name, atlas and fill amount (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
    private float mFillAmount = 1f;

    public string spriteName = string.Empty;
    public UIAtlas atlas;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
