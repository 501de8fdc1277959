/*
 * Shows the icon of one potion buff item and opens a tooltip for that item at the icon when
 * clicked. Init must run before the click, because the click uses the stored item.
 */
using Server20;
using UnityEngine;

public class PotionBuffItem : MonoBehaviour
{
    public UISprite icon;

    private ItemInfo item;

    public void Init(ItemInfo item)
    {
        this.item = item;
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();
    }

    public void OnClick_ItemInfo()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(item, icon.gameObject, ePosDirection.Center);
    }
}
