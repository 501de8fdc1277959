/*
 * Drives the bag menu. Init sets the labels, hides the detail panel and initialises both inventory
 * managers. Show puts only gold on the asset bar, redraws both inventories and points the mission
 * arrow. While the menu is open, BattleUpdate refreshes the used/total slot label. Buttons open
 * message boxes with this object as receiver, and OnResult sorts after the sort box or redraws
 * after the sell box.
 */
using UnityEngine;
using Server20;

// 가방 메뉴 화면: 장비 인벤토리, 룬 슬롯, 아이템 상세 정보, 정렬/판매 팝업.
public class InventoryUI : SingletonMono_Destroyable<InventoryUI>, iMenu, iMessageBox
{
    public GameObject main;
    public GameObject expandInventoryButton;
    public GameObject expandRuneButton;
    public GameObject newEquipIcon;
    public GameObject sellButton;
    public GameObject characterButton;
    public DetailItemInfo detailItemInfo;

    public UILabel title;
    public UILabel itemCountLabel;
    public UILabel sortLabel;
    public UILabel sellLabel;
    public UILabel characterLabel;
    public UILabel runeStatLabel;

    #region Init
    public void Init()
    {
        title.text = Locale.Text("가방");
        sortLabel.text = Locale.Text("정렬");
        sellLabel.text = Locale.Text("판매");
        characterLabel.text = Locale.Text("캐릭터 정보");
        runeStatLabel.text = Locale.Text("룬 능력치");

        detailItemInfo.gameObject.SetActive(false);

        // The managers are initialised before CheckExpandButton and CheckExistNewEquip, which
        // query them.
        SingletonMono_Destroyable<InventoryManager>.Instance.Init();
        SingletonMono_Destroyable<RuneInventoryManager>.Instance.Init();

        CheckExpandButton();
        CheckExistNewEquip();
    }
    #endregion

    #region iMenu
    public void Show(bool reload = false)
    {
        main.SetActive(true);

        // Clears assets added by other menus, then shows gold only.
        SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();
        SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(new eAssetType[] { eAssetType.Gold });

        JustShow(true);
        ShowQuestArrow();
    }

    public void Hide()
    {
        main.SetActive(false);
    }
    #endregion

    // 상세 정보를 닫고 인벤토리 목록만 다시 보여준다.
    public void JustShow(bool resetView)
    {
        detailItemInfo.gameObject.SetActive(false);

        if (resetView)
        {
            SingletonMono_Destroyable<InventoryManager>.Instance.Show();
            SingletonMono_Destroyable<RuneInventoryManager>.Instance.Show();
        }

        UpdateItemCount();
        CheckExistNewEquip();
    }

    public void HideAll()
    {
        // Hide runs only when the panel is open, and the SetActive(false) below hides it in both
        // cases.
        if (detailItemInfo.gameObject.activeSelf)
            detailItemInfo.Hide();

        detailItemInfo.gameObject.SetActive(false);

        if (SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
            SingletonMono_Destroyable<CharacterInventoryUI>.Instance.Hide();
    }

    public void ShowDetailItemInfo(ItemInfo item)
    {
        detailItemInfo.Show(item);
    }

    public bool IsShow()
    {
        return main.activeSelf;
    }

    public void BattleUpdate()
    {
        if (!IsShow())
            return;

        UpdateItemCount();
        SingletonMono_Destroyable<CharacterInventoryUI>.Instance.BattleUpdate();
    }

    void UpdateItemCount()
    {
        InventoryManager manager = SingletonMono_Destroyable<InventoryManager>.Instance;
        // Each row has seven slots. For example, 3 rows with 5 empty slots reads 16/21.
        int allSlot = manager.GetTotalRowCount() * 7;
        itemCountLabel.text = string.Format("{0}/{1}", allSlot - manager.GetEmptySlotCount(), allSlot);
    }

    #region Quest Arrow, New, Expand
    public void ShowQuestArrow()
    {
        if (!IsShow())
            return;

        eMissionID mission = MissionManager.Instance.GetCurrentMissionID();

        // Arrow cases: auto-equip points at the character button unless that panel is already
        // open, and extraction points at the sell button. Rune equip points at a rune from the
        // inventory manager, and reinforcement points at the first reinforceable equipment. When
        // no target is found, no arrow is shown.
        if (mission == eMissionID.AutoEquipItem && !SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
        {
            SelectArrow.Instance.DoShow(characterButton, 300);
        }
        else if (mission == eMissionID.ItemExtract)
        {
            SelectArrow.Instance.DoShow(sellButton, 300);
        }
        else if (mission == eMissionID.RuneEquip || mission == eMissionID.ItemReinforce)
        {
            Item target = mission == eMissionID.RuneEquip ? SingletonMono_Destroyable<InventoryManager>.Instance.GetRune() : null;

            if (target == null && mission == eMissionID.ItemReinforce)
            {
                var list = Singleton<DataManager>.Instance.userData.userInventoryData.GetItemList();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].IsEquipmentItem() && list[i].CanReinforce())
                    {
                        // itemSlot is the widget linked by Item.SetItemSlot. If it is null, the
                        // search still stops and no arrow appears.
                        target = list[i].itemSlot;
                        break;
                    }
                }
            }

            if (target != null)
                SelectArrow.Instance.DoShow(target.gameObject, 300);
        }
    }

    // 인벤토리에 지금 선택한 영웅보다 좋은 장비가 있으면 표시
    public void CheckExistNewEquip()
    {
        bool exist = false;

        // Checks every hero from GetPurchasedCharacterList(true); the first hero with an
        // auto-equip candidate turns the mark on.
        var heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);
        for (int i = 0; i < heroList.Count; i++)
        {
            if (SingletonMono_Destroyable<InventoryManager>.Instance.ExistAutoEquipItem(heroList[i]))
            {
                exist = true;
                break;
            }
        }

        newEquipIcon.SetActive(exist);
        UpdateItemCount();
    }

    public void CheckExpandButton()
    {
        expandInventoryButton.SetActive(true);
        // The rune expand button hides once the rune inventory reaches MAX_RUNE_COL columns. The
        // inventory expand button always stays visible.
        expandRuneButton.SetActive(SingletonMono_Destroyable<RuneInventoryManager>.Instance.GetTotalColCount() < MAX_RUNE_COL);

        UpdateItemCount();
    }

    // RuneInventoryManager.MAX_COL_COUNT 와 같은 값
    const int MAX_RUNE_COL = 20;
    #endregion

    #region OnClick
    public void OnClick_Expand()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<InventoryManager>.Instance.DoExpand();
    }

    public void OnClick_ExpandRune()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<RuneInventoryManager>.Instance.DoExpand();
    }

    public void OnClick_Sort()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemSortOption);
    }

    public void OnClick_Sell()
    {
        SoundManager.PlayButtonClick();

        // During the extraction mission, the sell-button arrow is taken down before the sell box
        // opens.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ItemExtract)
            SelectArrow.Instance.DoHide();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemSell);
    }

    public void OnClick_RuneStatInfo()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.RuneStatInfo);
    }

    public void OnClick_CharacterInventory()
    {
        SoundManager.PlayButtonClick();

        var heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);
        // Returning here keeps heroList[0] below from running on an empty list.
        if (heroList.Count == 0)
            return;

        CharacterInventoryUI characterInventoryUI = SingletonMono_Destroyable<CharacterInventoryUI>.Instance;
        // ShowOrHide toggles the panel, so a hero is set only when this click opened it.
        characterInventoryUI.ShowOrHide();

        if (characterInventoryUI.IsShow())
        {
            UserCharacterInfo hero = SingletonMono_Destroyable<HeroUI>.Instance.GetSelectedHero();
            // Falls back to the first purchased hero when none is selected or the selected hero is
            // not in the list.
            if (hero == null || !heroList.Contains(hero))
                hero = heroList[0];

            characterInventoryUI.SetCharacterInventory(hero);
        }
    }
    #endregion

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        // The result value is not checked: the sort box always triggers Sort. The sell box always
        // redraws the list without resetting the view and re-points the arrow.
        if (messageBoxType == eMessageBoxType.ItemSortOption)
        {
            SingletonMono_Destroyable<InventoryManager>.Instance.Sort();
        }
        else if (messageBoxType == eMessageBoxType.ItemSell)
        {
            JustShow(false);
            ShowQuestArrow();
        }
    }
}
