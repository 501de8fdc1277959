/*
 * Tells the player that an item is short, showing its icon twice with the needed and held counts.
 * Whether the world map is open decides two things. The held count comes from storage while the
 * map shows and from the inventory otherwise, and the plus button shows only while the map is
 * closed. Buying closes this box and opens the item shop half a second later, with this object as
 * listener. The held count is refreshed when the shop reports back.
 */
using Server20;
using UnityEngine;

public class NotEnoughItemConfirm : MonoBehaviour, iMessageBox
{
    public UISprite[] assetIcon;
    public UILabel needTitle;
    public UILabel haveTitle;
    public UILabel needAmountLabel;
    public UILabel haveAmountLabel;
    public UILabel message;
    public UILabel okLabel;
    public GameObject plusObject;

    /// <summary>
    /// Kept from Show for the tooltips, the held count and the shop.
    /// </summary>
    private ItemInfo item;
    private long amount;

    public void Show(ItemInfo item, long amount)
    {
        this.item = item;
        this.amount = amount;
        
        assetIcon[0].atlas = item.GetAtlas();
        assetIcon[0].spriteName = item.GetSprite();
        assetIcon[0].gameObject.GetComponent<UIButton>().normalSprite = assetIcon[0].spriteName;

        assetIcon[1].atlas = item.GetAtlas();
        assetIcon[1].spriteName = item.GetSprite();
        assetIcon[1].gameObject.GetComponent<UIButton>().normalSprite = assetIcon[1].spriteName;

        message.text = Locale.Text("필요한 아이템이 부족합니다.");
        needTitle.text = Locale.Text("필요량:");
        needAmountLabel.text = amount.ToNumberFormat();
        haveTitle.text = Locale.Text("보유량:");
        okLabel.text = Locale.Text("확인");

        // The plus is hidden while the world map shows, the same case in which UpdateInfo counts
        // from storage.
        plusObject.SetActive(!WorldMap.Instance.IsShow());

        UpdateInfo();
    }

    /// <summary>
    /// Called from Show and after the item shop closes; the map check is made again each time.
    /// </summary>
    void UpdateInfo()
    {
        if (WorldMap.Instance.IsShow())
        {
            haveAmountLabel.text = StorageManager.Instance.GetItemCount(item).ToNumberFormat();
        }
        else
        {
            haveAmountLabel.text = InventoryManager.Instance.GetItemCount(item).ToNumberFormat();
        }
    }

    public void OnClick_Asset1()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(assetIcon[0].gameObject, item.GetItemShortTooltip(), ePosDirection.Auto, false);
    }

    public void OnClick_Asset2()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(assetIcon[1].gameObject, item.GetItemShortTooltip(), ePosDirection.Auto, false);
    }

    public void OnClick_PurchaseItem()
    {
        SoundManager.PlayButtonClick();

        // This box closes first, and the shop opens 0.5 s later; the string passed to Invoke must
        // match OpenShop.
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);

        Invoke("OpenShop", 0.5f);
    }

    void OpenShop()
    {
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemShop, item);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        // Only results from the item shop refresh the count.
        if (messageBoxType == eMessageBoxType.ItemShop)
        {
            UpdateInfo();
        }
    }
}
