/*
 * One potion in the alchemy window's purchase tab. Init shows the icon, purchase amount, cost
 * asset icon and price, and picks the frame sprite from the selected flag. Clicking the icon shows
 * a tooltip. Clicking purchase checks inventory space, then whether the cost asset is sufficient.
 */
using UnityEngine;
using Server20;

public class AlchemistCampPotionItem : MonoBehaviour, iMessageBox
{
    public UISprite icon;
    public UILabel amountLabel;
    public UISprite assetIcon;
    public UILabel assetAmountLabel;
    public UISprite selectFrame;

    private ItemInfo item;

    public void Init(ItemInfo item, bool selected)
    {
        this.item = item;
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();
        amountLabel.text = string.Format("x{0}", item.GetAmountForPurchase());
        assetIcon.atlas = Util.GetAssetAtlas(item.GetNeedAssetForPurchase());
        assetIcon.spriteName = Util.GetAssetSprite(item.GetNeedAssetForPurchase());
        assetAmountLabel.text = item.GetPriceForPurchase().ToNumberFormat();
        if (selected)
        {
            selectFrame.spriteName = "quality_a";
        }
        else
        {
            selectFrame.spriteName = "icon_frame_b2";
        }
    }

    public void OnClick_Item()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<ToolTip>.Instance.Show(item, icon.gameObject, ePosDirection.Center);
    }

    /// <summary>
    /// A full inventory stops the purchase before any asset check. With space and enough of the
    /// asset, the price is deducted and a shallow copy of the item is added in the purchase amount.
    /// When the asset is short, a not-enough-asset box opens and nothing is spent.
    /// </summary>
    public void OnClick_Purchase()
    {
        SoundManager.PlayButtonClick();

        if (SingletonMono_Destroyable<StorageManager>.Instance.IsFullInventory())
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.WorldMapMessage, eToastMessage.FullStorage);
            return;
        }

        if (Singleton<DataManager>.Instance.IsEnoughAsset(item.GetNeedAssetForPurchase(), item.GetPriceForPurchase()))
        {
            Singleton<DataManager>.Instance.UpdateAsset(item.GetNeedAssetForPurchase(), -item.GetPriceForPurchase());
            SingletonMono_Destroyable<StorageManager>.Instance.AddItem(item.ShallowCopy(false), item.GetAmountForPurchase());
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("아이템을 구매했습니다."));
        }
        else
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, item.GetNeedAssetForPurchase(), item.GetPriceForPurchase(), false);
        }
    }

    /// <summary>
    /// Replies from the not-enough-asset box arrive here and cause no action.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {

    }
}
