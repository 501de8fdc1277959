/*
 * One potion cell used in two places: a dungeon potion slot and a cell in the selection window.
 * Only one owner is set at a time, because each SetParent overload clears the other. A click goes
 * to that owner, or does nothing when neither is set. Init shows an item and SetEmpty clears it;
 * both turn the selection frame off.
 */
using UnityEngine;

// 월드맵 던전의 물약 슬롯, 그리고 물약 선택창의 물약 한 칸
public class SelectPotionItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel itemName;
    public GameObject selectFrame;

    private ItemInfo item;
    private WorldMapDungeon dungeon;
    private SelectPotionUI selectPotionUI;

    public void SetParent(WorldMapDungeon dungeon)
    {
        this.dungeon = dungeon;
        this.selectPotionUI = null;
    }

    public void SetParent(SelectPotionUI selectPotionUI)
    {
        this.selectPotionUI = selectPotionUI;
        this.dungeon = null;
    }

    public void Init(ItemInfo item)
    {
        this.item = item;

        // SetEmpty may have hidden the icon, so Init turns it back on.
        icon.gameObject.SetActive(true);
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();
        itemName.text = item.GetItemName();

        SetSelect(false);
    }

    public void SetEmpty()
    {
        // A null item is exactly what IsEmpty reports as empty.
        item = null;

        icon.gameObject.SetActive(false);
        icon.spriteName = string.Empty;
        itemName.text = string.Empty;

        SetSelect(false);
    }

    public bool IsEmpty()
    {
        return item == null;
    }

    public ItemInfo GetItem()
    {
        return item;
    }

    public void SetSelect(bool select)
    {
        selectFrame.SetActive(select);
    }

    // button click
    public void OnClick_Item()
    {
        SoundManager.PlayButtonClick();

        if (dungeon != null)
        {
            dungeon.SetSelected(this);
        }
        else if (selectPotionUI != null)
        {
            selectPotionUI.SetSelect(this);
        }
    }
}
