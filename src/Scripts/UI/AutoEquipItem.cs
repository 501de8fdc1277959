/*
 * Shows a popup of proposed auto-equip items in ten fixed slots, one per equip slot type. Show
 * sets the texts and starts a coroutine that rebuilds the slots. The coroutine puts each proposed
 * item in the slot matching its equip slot type and subscribes to that slot's updates to toggle
 * the OK button. OnClick_Equip passes every non-empty slot's item to the character inventory and
 * closes the box, and completes the auto-equip mission when that mission is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoEquipItem : MonoBehaviour, iMessageBox {

	public UILabel title;
	public UISprite weaponIcon;
	public UILabel info;
	public UIButton okButton;
	public UILabel cancelLabel;
	public UILabel okLabel;
	public UIGrid grid;

	/// <summary>
	/// Indexed by the equip slot type cast to int, so every proposed item's type must fall in 0 to
	/// 9.
	/// </summary>
	private Item[] itemSlot = new Item[10];


	public void Show(List<SelectItemInfo> itemList) {

		Util.SetTitleFont(title);
		title.text = Locale.Text("자동 장착");
		info.text = Locale.Text("* 아이템의 전투력이 더 높은 아이템으로 교체됩니다.");

		cancelLabel.text = Locale.Text("취소");
		okLabel.text = Locale.Text("장착");

		okButton.isEnabled = true;

		StartCoroutine(coCrateItemSlot(itemList));
    }

	IEnumerator coCrateItemSlot(List<SelectItemInfo> itemList) {

		Util.DestroyChild(grid.gameObject, true);

		// Waits one frame after clearing the grid before creating the new slots.
		yield return null;

		for (int i = 0; i < 10; i++) {
			GameObject item = Util.CreateGameObject(eGamePrefabType.UI, "Item");

			item.transform.SetParent(grid.transform);
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;

			Item itemScript = item.GetComponent <Item>();
			itemSlot[i] = itemScript;

			itemScript.SetEmpty();
		}

		grid.Reposition();

		for (int i = 0; i < itemList.Count; i++) {
			var info = itemList[i];

			// Two items with the same slot type land in one slot, where the later one replaces the
			// earlier, and the handler is added twice.
			itemSlot[(int)info.item.toEquipSlotType].SetItem(info.item, false, false, false, true);
			itemSlot[(int)info.item.toEquipSlotType].itemUpdateEvent += AutoEquipItem_itemUpdateEvent;
		}

		if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.AutoEquipItem) {
			SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(okButton.gameObject);
		}
	}

	void AutoEquipItem_itemUpdateEvent (Item item) {

		bool enable = false;

		// OK stays enabled while at least one slot holds an item and is disabled once all ten are
		// empty.
		for (int i = 0; i < itemSlot.Length; i++) {
			Item slot = itemSlot[i];

			if (slot.IsEmpty())
				continue;

			enable = true;
			break;
		}

		okButton.isEnabled = enable;
	}
	
	public void OnClick_Equip() {
		
		SoundManager.PlayButtonClick();

		List<ItemInfo> list = new List<ItemInfo>();

		// Items are collected in slot-index order, skipping empty slots.
		for (int i = 0; i < itemSlot.Length; i++) {
			Item slot = itemSlot[i];

			if (slot.IsEmpty())
				continue;

			list.Add(slot.GetItem());
		}

		SingletonMono_Destroyable<CharacterInventoryUI>.Instance.characterInfoItem.SetAutoEquipItem(list);

		SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);

		if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.AutoEquipItem) {
			SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
			SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
		} else {
			SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("아이템을 장착 했습니다."));
		}
	}

	public void OnResult (eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go) {

	}
}
