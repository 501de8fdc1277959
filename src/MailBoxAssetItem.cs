/*
 * Draws one mailbox attachment as an icon with an abbreviated amount, and opens a tooltip for it
 * when clicked.
 */
using UnityEngine;
using Server20;

public class MailBoxAssetItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel amount;

    AssetInfoClass asset;

    public void Init(AssetInfoClass asset)
    {
        this.asset = asset;

        if (asset.assetType == eAssetType.Item)
        {
            // Item attachments take their icon from ItemData after the attachment's quality is
            // applied and SetData is called; other asset types use the shared asset sprites.
            ItemInfo item = Singleton<ItemData>.Instance.GetItem(asset.itemID);
            item.itemQuality = asset.itemQuility;
            item.SetData();

            icon.atlas = item.GetAtlas();
            icon.spriteName = item.GetSprite();
        }
        else
        {
            icon.atlas = Util.GetAssetAtlas(asset.assetType);
            icon.spriteName = Util.GetAssetSprite(asset.assetType);
        }

        amount.text = string.Format("x{0}", asset.amount.ToAbbFormat());
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    // button click
    public void OnClick_Item()
    {
        // Clicks before Init has run are ignored.
        if (asset == null)
            return;

        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<ToolTip>.Instance.Show(asset, icon, ePosDirection.Auto);
    }
}
