/*
 * One material slot of the alchemy detail pane. Init stores the item and needed amount and shows
 * owned/needed on two lines. AlchemistCamp calls IsEnoughItem to check the slot and ConsumeItem to
 * spend exactly the needed amount.
 */
using UnityEngine;
using Server20;

public class AlchemyProductMaterialItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel amount;
    public UILabel title;

    private ItemInfo item;
    private int needAmount;

    public void Init(eItemID itemID, int needAmount)
    {
        item = Singleton<ItemData>.Instance.GetItem(itemID);
        this.needAmount = needAmount;
        amount.text = string.Format("{0}\r\n/{1}", SingletonMono_Destroyable<StorageManager>.Instance.GetItemCount(item), needAmount);
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();
        title.text = item.GetItemNameBBCode();
    }

    public ItemInfo GetItem()
    {
        return item;
    }

    public int GetNeedAmount()
    {
        return needAmount;
    }

    /// <summary>
    /// Reads the storage count at call time, not the number in the label, which only changes on
    /// Init.
    /// </summary>
    public bool IsEnoughItem()
    {
        return SingletonMono_Destroyable<StorageManager>.Instance.GetItemCount(item) >= needAmount;
    }

    public void ConsumeItem()
    {
        SingletonMono_Destroyable<StorageManager>.Instance.ConsumeItem(item, needAmount);
    }

    public void OnClick_ItemInfo()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<ToolTip>.Instance.Show(item, icon.gameObject, ePosDirection.Center);
    }
}
