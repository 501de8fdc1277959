/*
 * Asks the player to confirm spending an amount of one asset. It shows the asset icon twice, along
 * with the needed and held amounts. Show stores the asset and amount, fills the labels and enables
 * OK only when the user has enough. OnClick_Purchase deducts the amount and confirms the box. The
 * asset button opens a second box with this object as listener, and OnResult rechecks the OK
 * button when that box closes.
 */
using Server20;
using UnityEngine;

public class NeedAssetQuestion : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UISprite[] assetIcon;
    public UILabel needTitle;
    public UILabel haveTitle;
    public UILabel needAmountLabel;
    public UILabel haveAmountLabel;
    public UILabel message;
    public UILabel cancelLabel;
    public UILabel okLabel;
    public UIButton buttonOK;

    /// <summary>
    /// Both values come from Show and are used by the purchase, the funds check and the tooltip.
    /// </summary>
    private eAssetType asset;
    private long amount;

    public void Show(
        eAssetType asset,
        long amount,
        string title,
        string message,
        string cancel,
        string ok)
    {
        this.asset = asset;
        this.amount = amount;

        Util.SetTitleFont(this.title);
        this.title.text = title;

        assetIcon[0].atlas = Util.GetAssetAtlas(asset);
        assetIcon[0].spriteName = Util.GetAssetSprite(asset);

        assetIcon[1].atlas = Util.GetAssetAtlas(asset);
        assetIcon[1].spriteName = Util.GetAssetSprite(asset);

        this.message.text = message;
        needTitle.text = Locale.Text("필요량:");
        needAmountLabel.text = amount.ToNumberFormat();
        haveTitle.text = Locale.Text("보유량:");
        // The held amount is read once here; OnResult updates only the button, not this label.
        haveAmountLabel.text = Singleton<DataManager>.Instance.GetAssetAmount(asset).ToNumberFormat();

        cancelLabel.text = cancel;
        okLabel.text = ok;

        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPurchase)
        {
            // During the hero purchase mission the arrow points at OK. It is shown before the
            // button state is set, so it also appears when OK is disabled.
            SelectArrow.Instance.DoShow(buttonOK.gameObject, 3000);
        }

        UpdateButton();
    }

    public void OnClick_Purchase()
    {
        SoundManager.PlayButtonClick();

        // Deducts by passing the negated amount; for example, amount 500 calls UpdateAsset with
        // -500. There is no funds check here; the code depends on the OK button being disabled
        // when funds are short.
        Singleton<DataManager>.Instance.UpdateAsset(asset, -amount);

        MessageBoxManager.Instance.OnClick_Confirm();
    }

    private void UpdateButton()
    {
        bool enoughJewel = Singleton<DataManager>.Instance.IsEnoughAsset(asset, amount);
        buttonOK.isEnabled = enoughJewel;
    }

    public void OnClick_PurchaseAsset()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.SimpleOK, Util.GetAssetToolTipString(asset));
    }

    /// <summary>
    /// Runs when the tooltip box opened above closes, and rechecks funds in case they changed
    /// meanwhile.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        UpdateButton();
    }
}
