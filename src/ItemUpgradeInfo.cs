/*
 * Shows, for one item, a list of what it looks like at every reinforce level, with one tab per
 * grade. Show stores the item, fills runeItems with a rune's higher-grade forms and opens the tab
 * for the item's grade. ShowTab greys out tabs below the item's upgradeRange, sizes grid cells for
 * the grade, clears the grid and schedules AddItem. AddItem builds one row per reinforce level
 * from the item that GetItem picks by type, then ResetView snaps the scroll panel back to its
 * start.
 */
using UnityEngine;
using Server20;

public class ItemUpgradeInfo : MonoBehaviour
{
    public UIPanel panel;
    public UIGrid grid;
    public UILabel title;

    public UILabel[] tabLabel;
    public UISprite[] tabBorder;
    public UIButton[] tabButton;

    SpringPanel springPanel = null;
    int currentTabIndex = 0;
    ItemInfo item = null;

    /// <summary>
    /// Indexed by tab (grade) index. Only runes fill it, from the selected grade up to index 3, and
    /// lower slots are left as they are.
    /// </summary>
    ItemInfo[] runeItems = new ItemInfo[4];

    public void Show(ItemInfo item)
    {
        this.item = item;
        // -1 matches no tab, so the ShowTab call below is never skipped by its same-tab check,
        // even when the same grade was shown last time.
        currentTabIndex = -1;
        // Runs before runeItems is filled. This works because ShowTab only schedules AddItem 0.1
        // seconds later, and by then the rune chain below is in place.
        ShowTab((int)item.itemQuality);

        panel.depth = gameObject.GetComponent<UIPanel>().depth + 1;
        Util.SetTitleFont(title);


        title.text = Locale.Text("아이템 업그레이드 정보");

        tabLabel[0].text = Locale.Text("C 등급");
        tabLabel[1].text = Locale.Text("B 등급");
        tabLabel[2].text = Locale.Text("A 등급");
        tabLabel[3].text = Locale.Text("S 등급");

        // 룬일때만 작동
        if (item.itemType == eItemType.Rune)
        {
            // 선택된 아이템 등급 B로 넣얻음
            if (item.itemQuality == eItemQuality.B)
            {
                runeItems[1] = item;
                // Walks the upgrade chain through upperItemID: the B rune's upper item fills A,
                // and A's upper item fills S.
                runeItems[2] = Singleton<ItemData>.Instance.GetItem(runeItems[1].upperItemID);
                runeItems[3] = Singleton<ItemData>.Instance.GetItem(runeItems[2].upperItemID);
            }
            // 선택된 아이템 등급 A로 넣얻음
            else if (item.itemQuality == eItemQuality.A)
            {
                runeItems[2] = item;
                runeItems[3] = Singleton<ItemData>.Instance.GetItem(runeItems[2].upperItemID);
            }
            // 선택된 아이템이 최상위 등급
            else
            {
                runeItems[3] = item;
            }
        }
    }

    void ShowTab(int tabIndex)
    {
        // Clicking the tab already shown does nothing, so the grid is not rebuilt.
        if (currentTabIndex == tabIndex)
            return;


        currentTabIndex = tabIndex;

        ItemInfo item = Singleton<ItemData>.Instance.GetItem(this.item.itemID);
        item.itemQuality = this.item.itemQuality;
        this.item.SetData();

        //버튼 모두 비활성화
        for(int i = 0; i < 4; ++i)
        {
            tabButton[i].isEnabled = false;
            tabLabel[i].color = Util.ToColor(86,86,86);
            tabBorder[i].color = Util.ToColor(86,86,86);
        }

        //탭에 선택된거 부터 활성화
        for(int i = (int)item.upgradeRange; i < 4; ++i)
        {
            // Tabs from upgradeRange up to S can be clicked. For example, upgradeRange 1 enables
            // B, A and S and leaves C grey and disabled.
            tabButton[i].isEnabled = true;

            tabLabel[i].color = Util.ToColor(255,235,171);
            tabBorder[i].color = Util.ToColor(255,235,171);
        }
        // The selected tab gets the orange highlight on top of the enabled colour, even if it lies
        // below upgradeRange.
        tabLabel[tabIndex].color = Util.ToColor(240,175,60);
        tabBorder[tabIndex].color = Util.ToColor(240,175,60);

        // Cell height grows by 25 per grade and is capped at two steps. For other items, tab 3 (S)
        // gives 133 + 2 × 25 = 183 and tab 1 gives 133. Runes start growing one grade later, so
        // rune tab 3 gives 158. ItemUpgradeInfoItem sizes its frame with the same rule.
        int plusHeight = 25;

        // 룬일땐 최상단이 B 부터다
        if (this.item.itemType == eItemType.Rune)
        {
            //기본높이 133 , + 등급에 따라 25씩 늘림, 최대 133 + (25 * 2)
            grid.cellHeight = 133 + Mathf.Clamp(currentTabIndex - 2, 0, 2) * plusHeight;
        }
        // 나머지 아이템은  최상단이 C 임니다
        else
        {
            //기본높이 133 , + 등급에 따라 25씩 늘림, 최대 133 + (25 * 2)
            grid.cellHeight = 133 + Mathf.Clamp(currentTabIndex - 1, 0, 2) * plusHeight;
        }

        Util.DestroyChild(grid.gameObject, true);
        // Drops an AddItem still pending from an earlier tab switch, so quick clicks rebuild the
        // grid only once, for the latest tab.
        CancelInvoke();
        Invoke("AddItem", 0.1f);

    }
    void AddItem()
    {
        // The bound is inclusive: one row for level 0 plus one per reinforce level up to the
        // grade's maximum.
        for (int i = 0; i <= ItemInfo.GetMaxReinforceLevel((eItemQuality)currentTabIndex); ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "ItemUpgradeInfoItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            go.transform.localPosition = Vector3.zero;

            // Works on a shallow copy, so setting the row's level, count and quality leaves the
            // shown item or rune entry unchanged.
            ItemInfo item = GetItem().ShallowCopy();
            item.reinforceLevel = i;
            item.count = 10;
            item.itemQuality = (eItemQuality)currentTabIndex;
            item.SetData();

            ItemUpgradeInfoItem upItem = go.GetComponent<ItemUpgradeInfoItem>();
            upItem.Init(item);
        }

        ResetView();
    }

    ItemInfo GetItem()
    {
        // For runes the tab index picks the grade entry filled in Show. Other items use the same
        // item for every tab, and each row changes only its quality.
        if(item.itemType == eItemType.Rune)
        {
            return runeItems[currentTabIndex];
        }

        return item;
    }

    void ResetView()
    {
        grid.Reposition();

        // The fixed start position and clip offset put the list back at its top.
        panel.transform.localPosition = new Vector3(0.0f, -361.7f + 303.2f, 0.0f);
        panel.clipOffset = new Vector2(0.0f, 70.2f);

        if (springPanel == null)
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            // Stops any spring motion still running and sets its target to the reset position, so
            // the panel is not pulled back to an old scroll point.
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    public void OnClick_Tab1()
    {
        SoundManager.PlayButtonClick();
        ShowTab(0);
    }

    public void OnClick_Tab2()
    {
        SoundManager.PlayButtonClick();
        ShowTab(1);
    }

    public void OnClick_Tab3()
    {
        SoundManager.PlayButtonClick();
        ShowTab(2);
    }

    public void OnClick_Tab4()
    {
        SoundManager.PlayButtonClick();
        ShowTab(3);
    }
}
