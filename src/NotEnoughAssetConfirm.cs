/*
 * Tells the player that an asset is short. It shows the asset icon twice, the needed and held
 * amounts, and a message chosen by asset type. Show stores the asset and amount and decides
 * whether the plus icon appears. The icons open tooltips naming the asset, and the purchase button
 * opens a simple box with the asset's tooltip text, with this object as listener. OnResult is
 * empty, so nothing here is refreshed after that box closes.
 */
using Server20;
using UnityEngine;

public class NotEnoughAssetConfirm : MonoBehaviour, iMessageBox
{
    public UISprite[] assetIcon;
    public UILabel needTitle;
    public UILabel haveTitle;
    public UILabel needAmountLabel;
    public UILabel haveAmountLabel;
    public UILabel message;
    public UILabel okLabel;
    public GameObject plus;

    /// <summary>
    /// Set in Show and read by the click handlers.
    /// </summary>
    private eAssetType asset;
    private long amount;

    public void Show(eAssetType asset, long amount, bool showPlusIcon)
    {
        this.asset = asset;
        this.amount = amount;

        assetIcon[0].atlas = Util.GetAssetAtlas(asset);
        assetIcon[0].spriteName = Util.GetAssetSprite(asset);
        // Copying the sprite into the button's normal sprite stops the button from switching back
        // to its old sprite on hover or release.
        assetIcon[0].gameObject.GetComponent<UIButton>().normalSprite = assetIcon[0].spriteName;

        assetIcon[1].atlas = Util.GetAssetAtlas(asset);
        assetIcon[1].spriteName = Util.GetAssetSprite(asset);
        assetIcon[1].gameObject.GetComponent<UIButton>().normalSprite = assetIcon[1].spriteName;

        // Tickets and the two point assets never show the plus icon, whatever showPlusIcon says;
        // every other asset follows the flag.
        if (asset == eAssetType.PvPTicket ||
            asset == eAssetType.DungeonTicket ||
            asset == eAssetType.HonorPoint ||
            asset == eAssetType.RebirthPoint)
        {
            plus.SetActive(false);
        }
        else
        {
            plus.SetActive(showPlusIcon);
        }
        
        // Only Jewel, Silver, DungeonTicket, HonorPoint and Item get their own text. Every other
        // type, Gold and PvPTicket included, gets the generic shortage message.
        switch (asset)
        {
            case eAssetType.Jewel: message.text = Locale.Text("필요한 보석이 부족합니다."); break;
            case eAssetType.Silver: message.text = Locale.Text("필요한 골드가 부족합니다."); break;
            case eAssetType.DungeonTicket: message.text = Locale.Text("필요한 던전 티켓이 부족합니다."); break;
            case eAssetType.HonorPoint: message.text = Locale.Text("필요한 명예 점수가 부족합니다."); break;
            case eAssetType.Item: message.text = Locale.Text("필요한 아이템이 부족합니다."); break;
            default: message.text = Locale.Text("필요한 재화가 부족합니다."); break;
        }
        needTitle.text = Locale.Text("필요량:");
        needAmountLabel.text = amount.ToNumberFormat();
        haveTitle.text = Locale.Text("보유량:");
        // The held amount is read once, when Show runs.
        haveAmountLabel.text = Singleton<DataManager>.Instance.GetAssetAmount(asset).ToNumberFormat();
        okLabel.text = Locale.Text("확인");
    }

    public void OnClick_PurchaseAsset()
    {
        SoundManager.PlayButtonClick();

        if (asset == eAssetType.Item)
        {
        }
        else
        {
            // Opens a SimpleOK box with the asset's tooltip text, passing this object as its
            // listener so OnResult receives the result.
            MessageBoxManager.Instance.Show(this, eMessageBoxType.SimpleOK, Util.GetAssetToolTipString(asset));
        }
    }

    private void GoToStore()
    {
        MainMenu.Instance.ShowMenu(eMainManu.Store, false);

        switch (asset)
        {
            case eAssetType.Jewel:
                StoreUI.Instance.ShowTab(4);
                break;

            case eAssetType.Gold:
                StoreUI.Instance.ShowTab(3);
                break;

            case eAssetType.Silver:
                StoreUI.Instance.ShowTab(2);
                break;
        }
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }

    /// <summary>
    /// Both icon handlers show the same asset name; each is anchored to its own icon.
    /// </summary>
    public void OnClick_Asset1()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(assetIcon[0].gameObject, Util.GetAssetString(asset), ePosDirection.Auto, false);
    }

    public void OnClick_Asset2()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(assetIcon[1].gameObject, Util.GetAssetString(asset), ePosDirection.Auto, false);
    }
}
