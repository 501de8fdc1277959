/*
 * One craftable potion in the alchemy list. Init resolves the item ID through ItemData and shows
 * the name with how many times the potion can be made from stored materials. A click passes this
 * entry to the owning AlchemistCamp, which calls SetSelected back on every entry.
 */
using UnityEngine;
using Server20;

public class AlchemyProductItem : MonoBehaviour
{
    public GameObject selectedFrame;
    public UILabel title;

    private AlchemistCamp alchemistCamp;
    private ItemInfo item;

    public void Init(AlchemistCamp alchemistCamp, eItemID itemID)
    {
        this.alchemistCamp = alchemistCamp;
        item = Singleton<ItemData>.Instance.GetItem(itemID);
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        title.text = string.Format("{0} [{1}]", item.GetItemName(), GetCanProductCount());
    }

    /// <summary>
    /// Subtracts both material costs from the stored counts until either count falls short,
    /// counting each full round. Example: needs 3 and 2 with 10 and 5 owned gives 2 (10→7→4 and
    /// 5→3→1, then 1 is less than 2).
    /// </summary>
    private int GetCanProductCount()
    {
        eItemID item1 = item.GetAlchemyMaterial1();
        eItemID item2 = item.GetAlchemyMaterial2();
        int amount1 = item.GetAlchemyMaterialNeedAmount1();
        int amount2 = item.GetAlchemyMaterialNeedAmount2();
        int count = 0;
        int hasAmount1 = SingletonMono_Destroyable<StorageManager>.Instance.GetItemCount(item1);
        int hasAmount2 = SingletonMono_Destroyable<StorageManager>.Instance.GetItemCount(item2);
        while(true)
        {
            if (hasAmount1 >= amount1 && hasAmount2 >= amount2)
            {
                hasAmount1 -= amount1;
                hasAmount2 -= amount2;
                count += 1;
            }
            else
            {
                break;
            }
        }
        return count;
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public ItemInfo GetItem()
    {
        return item;
    }

    public void OnClick_Select()
    {
        SoundManager.PlayButtonClick();
        alchemistCamp.SetSelected(this);
    }
}
