/*
 * Shows one purchasable ItemInfo with its bundle size, price and currency, and buys one bundle per
 * click. OnClick_Purchase checks funds, then inventory space, and only then deducts the price and
 * adds a fresh copy of the item. UpdateCount refreshes the owned count after a purchase and on any
 * popup result.
 */
using UnityEngine;
using Server20;

// 아이템 상점 팝업: 재료 아이템을 ItemInfo 가 정한 재화/가격/수량으로 산다.
public class ItemShop : MonoBehaviour, iMessageBox
{
    public Item item;
    public UILabel title;
    public UILabel itemName;
    public UILabel purchaseCount;
    public UILabel haveCount;
    public UISprite assetIcon;
    public UILabel amount;
    public UILabel buttonLabel;

    private ItemInfo itemInfo;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;

        Util.SetTitleFont(title);
        title.text = Locale.Text("아이템 구매");
        buttonLabel.text = Locale.Text("구매");

        item.SetItem(itemInfo, false, false, false, false, true);
        itemName.text = itemInfo.GetItemNameBBCode();
        // Bundle size per purchase, the same amount AddItem receives later.
        purchaseCount.text = string.Format("x{0}", itemInfo.GetAmountForPurchase().ToNumberFormat());

        assetIcon.atlas = Util.GetAssetAtlas(itemInfo.GetNeedAssetForPurchase());
        assetIcon.spriteName = Util.GetAssetSprite(itemInfo.GetNeedAssetForPurchase());
        amount.text = itemInfo.GetPriceForPurchase().ToNumberFormat();

        UpdateCount();
    }

    void UpdateCount()
    {
        haveCount.text = string.Format("{0}: {1}", Locale.Text("보유량"), SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(itemInfo).ToNumberFormat());
    }

    public void OnClick_Purchase()
    {
        SoundManager.PlayButtonClick();

        eAssetType asset = itemInfo.GetNeedAssetForPurchase();
        long price = itemInfo.GetPriceForPurchase();

        // The funds and space checks both run before UpdateAsset, so a rejected purchase charges
        // nothing.
        if (!Singleton<DataManager>.Instance.IsEnoughAsset(asset, price))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, asset, price, true);
            return;
        }

        InventoryManager inventory = SingletonMono_Destroyable<InventoryManager>.Instance;

        if (inventory.IsFullInventory())
        {
            Toast.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
            return;
        }

        Singleton<DataManager>.Instance.UpdateAsset(asset, -price);

        // The shop entry itself is never added; a copy with its reinforce level reset to 0 goes
        // into the inventory together with the bundle amount.
        ItemInfo newItem = itemInfo.ShallowCopy(false);
        newItem.reinforceLevel = 0;
        inventory.AddItem(newItem, itemInfo.GetAmountForPurchase());

        UpdateCount();

        Toast.Instance.Show(eToastType.NormalMessage, string.Format(Locale.Text("{0}을(를) 구매했습니다."), itemInfo.GetItemNameBBCode()));
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Close);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        // Runs for every popup result, including the not-enough-asset prompt opened above.
        UpdateCount();
    }
}
