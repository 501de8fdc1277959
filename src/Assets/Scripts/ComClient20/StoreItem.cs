/*
 * One row of the store list, bound to a StoreInfo. UpdateTitle refreshes the title, detail, price
 * and the button's enabled state, showing a dollar price, a free label, or an asset icon with an
 * amount. Pressing buy opens a purchase confirmation. On Confirm, the item is delivered, data is
 * force-saved, the free-speed-up mission is completed or a toast is shown, and the whole store
 * list is refreshed.
 */
using UnityEngine;
using Server20;

public class StoreItem : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UILabel detail;
    public UISprite priceIcon;
    public UILabel price;
    public UIButton button;
    public UILabel buttonLabel;

    private StoreInfo info;

    public void Init(StoreInfo info)
    {
        this.info = info;

        buttonLabel.text = Locale.Text("구매");

        UpdateTitle();
    }

    // 구매 횟수에 따라 바뀌는 가격과 보상을 다시 보여준다.
    public void UpdateTitle()
    {
        // Refreshes info first so every label below and CanBuy read the same state.
        info.UpdateInfo();

        title.text = info.GetItemTitle(true);
        detail.text = info.GetDetail();

        if (info.GetNeedAsset() == eAssetType.Cash)
        {
            priceIcon.gameObject.SetActive(false);
            price.text = string.Format("$ {0}", info.GetNeedAmount().ToDecimalPointFormat(2));
        }
        else if (info.GetNeedAmount() == 0)
        {
            // The free label applies only to non-cash items, because a cash price of 0 still takes
            // the dollar branch above.
            priceIcon.gameObject.SetActive(false);
            price.text = Locale.Text("무료");
        }
        else
        {
            priceIcon.gameObject.SetActive(true);
            priceIcon.atlas = Util.GetAssetAtlas(info.GetNeedAsset());
            priceIcon.spriteName = Util.GetAssetSprite(info.GetNeedAsset());
            price.text = info.GetNeedAmount().ToInt().ToNumberFormat();
        }

        button.isEnabled = CanBuy();
    }

    public bool CanBuy()
    {
        return info.CanPurchase();
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    // button click
    public void OnClick_Purchase()
    {
        SoundManager.PlayButtonClick();

        // Checked again on click because the state may have changed since UpdateTitle last set the
        // button.
        if (!CanBuy())
            return;

        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.PurchaseConfirm, info);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType != eMessageBoxType.PurchaseConfirm)
            return;

        if (result != eMessageBoxResult.Confirm)
            return;

        // 대가를 치른 구매(재화 차감 또는 서버 검증된 결제)에 대해 상품을 지급한다.
        info.DoPurchase();
        // Saved right after delivery so the purchase is stored immediately.
        Singleton<DataManager>.Instance.ForceSaveData();

        // A free item bought during the FreeGameSpeedUse mission completes that mission instead of
        // showing a toast.
        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.FreeGameSpeedUse && info.GetNeedAmount() == 0)
        {
            SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
            SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
        }
        else
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, string.Format(Locale.Text("{0}을 구입했습니다."), info.GetItemTitle(true)), string.Empty);
        }

        SingletonMono_Destroyable<StoreUI>.Instance.UpdateItem();
    }
}
