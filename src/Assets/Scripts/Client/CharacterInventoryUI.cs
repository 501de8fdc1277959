/*
 * Controls the character information popup. Showing it pauses the game and subscribes to swipes;
 * hiding reverses both and refreshes the inventory's quest arrow and new-equipment marker. The
 * shown hero comes from list entries, or from prev/next buttons and swipes that walk the purchased
 * list relative to the hero in characterInfoItem. selectedHero gates the auto-equip button, which
 * opens an AutoEquipItem message box whose result returns through OnResult. While that mission is
 * current, a tutorial arrow points at auto-equip.
 */
using UnityEngine;

public class CharacterInventoryUI : SingletonMono_Destroyable<CharacterInventoryUI>, iMessageBox {

    public GameObject window;
    public UIButton prev;
    public UIButton next;

    public UIButton autoEquip;
    public UILabel autoEquipLabel;

    public CharacterInfoItem characterInfoItem;
    public CharacterInventoryList characterInventoryList;

    public GameObject autoEquipFrame;

    public UILabel title;

    bool show = false;

    UserCharacterInfo selectedHero = null;

    public void BattleUpdate() {

        // The auto-equip button is refreshed on every 60th frame during battle.
        if (Time.frameCount % 60 != 0)
            return;

        UpdateAutoEquipButton();
    }

    public void ShowOrHide() {

        // The tutorial arrow is hidden on each toggle and re-shown by Show after a delay.
        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.AutoEquipItem)
            SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();

        if (IsShow()) {
            Hide();
        }
        else {
            Show();
        }
    }

	void DeviceManager_wipeEvent (eSwipeDirection direction)
	{
		// Swipes are ignored while a reinforce, promotion or synthesis box is open, so they do not
		// change heroes under it.
		if (SingletonMono_Destroyable<MessageBoxManager>.Instance.GetCurrentMessageBoxType() == eMessageBoxType.ItemReinforce
			|| SingletonMono_Destroyable<MessageBoxManager>.Instance.GetCurrentMessageBoxType() == eMessageBoxType.ReinforceProgress
			|| SingletonMono_Destroyable<MessageBoxManager>.Instance.GetCurrentMessageBoxType() == eMessageBoxType.ItemPromotion
			|| SingletonMono_Destroyable<MessageBoxManager>.Instance.GetCurrentMessageBoxType() == eMessageBoxType.ItemPromotionProgress
			|| SingletonMono_Destroyable<MessageBoxManager>.Instance.GetCurrentMessageBoxType() == eMessageBoxType.ItemSynthesis)
			return;

		// A left swipe steps to the previous hero and a right swipe to the next, only while the
		// matching button is enabled, so swipes never pass the ends of the list.
		if (direction == eSwipeDirection.Left)
		{
			if (prev.isEnabled)
			{
				SetPrev();
			}
		}
		else if (direction == eSwipeDirection.Right)
		{
			if (next.isEnabled)
			{
				SetNext();
			}
		}
	}
	
    public void Show() {

        SingletonMono_Destroyable<GameManager>.Instance.SetPause(true, false);
        // This subscription is paired with the unsubscribe in Hide. Calling Show twice without
        // Hide would add the handler twice.
        DeviceManager.wipeEvent += DeviceManager_wipeEvent;
        show = true;

        SingletonMono_Destroyable<UIManager>.Instance.PopupAnimation(window, window, PopupAnimationType.Open);
        characterInventoryList.Show();

        Util.SetTitleFont(title);
        title.text = Locale.Text("캐릭터 정보");

        autoEquipLabel.text = Locale.Text("자동 장착");

        // Prev stays disabled until SetCharacterInventory runs UpdateButton for a real hero.
        prev.isEnabled = false;

        // The arrow is shown after 0.5 s rather than immediately.
        Invoke("ShowAutoEquipArrow", 0.5f);
    }

    void ShowAutoEquipArrow() {

        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.AutoEquipItem)
            SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(autoEquipFrame, 300);
    }

    public void Hide() {

        // When the popup object is inactive, Hide does nothing, including the swipe unsubscribe
        // and unpause.
        if (this.gameObject.activeInHierarchy == false)
            return;

		DeviceManager.wipeEvent -= DeviceManager_wipeEvent;
        SingletonMono_Destroyable<GameManager>.Instance.SetPause(false, false);
        show = false;

        SingletonMono_Destroyable<UIManager>.Instance.PopupAnimation(window, window, PopupAnimationType.Close);
        characterInventoryList.Hide();

        SingletonMono_Destroyable<InventoryUI>.Instance.ShowQuestArrow();
        SingletonMono_Destroyable<InventoryUI>.Instance.CheckExistNewEquip();
    }

    public bool IsShow() {
        return this.show;
    }

    public void SetCharacterInventory(UserCharacterInfo hero) {
        characterInfoItem.SetHero(hero, true);
        selectedHero = hero;

        UpdateAutoEquipButton();
        UpdateButton();
    }

    public void OnClick_Hide() {
        // Clearing selectedHero stops UpdateAutoEquipButton from touching the button after
        // closing.
        selectedHero = null;

        SoundManager.PlayButtonClick();
        Hide();
    }

    public void OnClick_AutoEquip() {
        SoundManager.PlayButtonClick();

        var selectItemInfoList = SingletonMono_Destroyable<InventoryManager>.Instance.GetEquipAbleItemInfoList(selectedHero);
        // With no equippable items, no message box opens.
        if (selectItemInfoList.Count == 0)
            return;

        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.AutoEquipItem, selectItemInfoList);
    }

    public void OnClick_Prev() {
        SoundManager.PlayButtonClick();
        SetPrev();
    }
    
    void SetPrev()
    {
        var hero = GetPrevHero();
        SetCharacterInventory(hero);
        SingletonMono_Destroyable<CharacterInventoryList>.Instance.SetSelectHero(hero);
        
        // If the detail view holds an equipped item, it is closed and the inventory shown again,
        // because the displayed hero has changed.
        if (SingletonMono_Destroyable<InventoryUI>.Instance.detailItemInfo.GetItem() != null && SingletonMono_Destroyable<InventoryUI>.Instance.detailItemInfo.GetItem().IsEquipped()) {
            SingletonMono_Destroyable<InventoryUI>.Instance.detailItemInfo.Hide();
            SingletonMono_Destroyable<InventoryUI>.Instance.JustShow(true);
        }
        UpdateButton();
    }

    public void OnClick_Next() {
        SoundManager.PlayButtonClick();
        SetNext();
    }
    
    void SetNext()
    {
        var hero = GetNextHero();
        SetCharacterInventory(hero);
        SingletonMono_Destroyable<CharacterInventoryList>.Instance.SetSelectHero(hero);
        
        if (SingletonMono_Destroyable<InventoryUI>.Instance.detailItemInfo.GetItem() != null && SingletonMono_Destroyable<InventoryUI>.Instance.detailItemInfo.GetItem().IsEquipped()) {
            SingletonMono_Destroyable<InventoryUI>.Instance.detailItemInfo.Hide();
            SingletonMono_Destroyable<InventoryUI>.Instance.JustShow(true);
        }
        UpdateButton();
    }

    /// <summary>
    /// Each button is enabled exactly when a neighbour exists in that direction.
    /// </summary>
    void UpdateButton() {
        var prevHero = GetPrevHero();
        var nextHero = GetNextHero();

        if (prevHero == null) {
            prev.isEnabled = false;
        }
        else {
            prev.isEnabled = true;
        }

        if (nextHero == null) {
            next.isEnabled = false;
        }
        else {
            next.isEnabled = true;
        }
    }

    public void UpdateAutoEquipButton() {

        if (selectedHero == null)
            return;

        autoEquip.isEnabled = IsExistAutoEquipItem(selectedHero);
    }

    public bool IsExistAutoEquipItem(UserCharacterInfo hero) {

        return SingletonMono_Destroyable<InventoryManager>.Instance.ExistAutoEquipItem(hero);
    }

    /// <summary>
    /// OK refreshes the auto-equip button. Any other result brings the tutorial arrow back.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go) {
        if (messageBoxType == eMessageBoxType.AutoEquipItem) {
            if (result == eMessageBoxResult.Ok) {
                UpdateAutoEquipButton();
            }
            else {
                ShowAutoEquipArrow();
            }
        }
    }

    /// <summary>
    /// Finds the shown hero by reference in the purchased list. It returns null at index 0 or when
    /// the hero is not found; for example, for a hero at index 3 it returns entry 2.
    /// </summary>
    UserCharacterInfo GetPrevHero() {
        var list = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);
        for (int i = 0; i < list.Count; i++) {
            if (characterInfoItem.GetHero() == list[i]) {
                if (i - 1 < 0)
                    return null;

                return list[i - 1];
            }
        }

        return null;
    }

    UserCharacterInfo GetNextHero() {
        var list = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);
        for (int i = 0; i < list.Count; i++) {
            if (characterInfoItem.GetHero() == list[i]) {
                if (i + 1 >= list.Count)
                    return null;

                return list[i + 1];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false until a hero has been selected.
    /// </summary>
    public bool CanEquipItem(ItemInfo item) {

        if (selectedHero == null)
            return false;

        return selectedHero.CanEquipmentItem(item);
    }
}
