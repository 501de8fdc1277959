/*
 * Keeps the on-screen inventory grid in step with the user's item list held by DataManager. Slots
 * come from the grid's existing children plus seven per expanded row, and each ItemInfo in the
 * list is shown in one slot. Adding splits a request into single units that either top up a
 * matching stack or take a new slot; consuming takes units from matching entries starting at the
 * end of the list. Init must run first so slots exist before items are placed, and Sort redraws
 * every slot from the list order. Expanding goes through a message box whose answer comes back to
 * OnResult.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Server20;

//게임 Inventory관리
//공통
public class InventoryManager : SingletonMono_Destroyable<InventoryManager> , iMessageBox
{
    public UIPanel panel;
    public UIGrid grid;
    public UIScrollView scrollView;

    /// <summary>
    /// The grid starts with 4 rows of 7 slots, 28 in all; each expanded row adds 7 more, so two
    /// expanded rows give (4 + 2) * 7 = 42 slots.
    /// </summary>
    private const int DEFAULT_ROW_COUNT = 4;
    private const int DEFAULT_COL_COUNT = 7;

    /// <summary>
    /// Slots in display order: the 28 prebuilt grid children first, then the ones created by
    /// AddRow; ShowItemSlot fills them front to back.
    /// </summary>
    List<InventorySlot> slotList = new List<InventorySlot>();

	/// <summary>
	/// Rows added on top of the default four; it drives GetAllSlotCount and with it the free-slot
	/// check.
	/// </summary>
	int expendedRowCount;

	/// <summary>
	/// Slots and rows must be built before the stored items are added, because AddNewItem drops any
	/// item that finds no empty slot; Sort then redraws all slots in the chosen order.
	/// </summary>
	public void Init()
	{
		AddInventorySlot();

		// The saved row count already includes earlier expansions, so AddRow is called here
		// without raising it again, unlike in OnResult.
		for(int i = 0; i < Singleton<DataManager>.Instance.userData.GetExpandedInventoryRowCount(); i++)
		{
			AddRow();
		}

		List<ItemInfo> initItemList = Singleton<DataManager>.Instance.userData.userInventoryData.initItemList;
		ItemInfo itemInfo = null;
		for(int i = 0; i < initItemList.Count; i++)
		{
			itemInfo = initItemList[i];

			AddItem(itemInfo);
		}

		Sort();
	}

	SpringPanel springPanel;
	
	public void Show()
	{
		ResetView();
	}
	
	/// <summary>
	/// Moves the list back to its start: repositions the grid children, resets the panel position
	/// and clip offset, then resizes the panel.
	/// </summary>
	void ResetView()
	{
		grid.Reposition();
		
		panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		panel.clipOffset = new Vector2(0.0f, 47.0f);
		
		Util.SetPanelSize(panel);

		if(springPanel == null)
		{
			springPanel = panel.transform.GetComponent<SpringPanel>();
		}
		
		// The spring is stopped and aimed at the reset position so it does not keep pulling the
		// panel toward an earlier target.
		if(springPanel != null)
		{
			springPanel.StopAllCoroutines();
			springPanel.target = panel.transform.localPosition;
		}
	}

	/// <summary>
	/// Expects the grid to already hold at least 28 children; they are read row by row, so child 9
	/// is row 1, column 2.
	/// </summary>
	void AddInventorySlot()
	{
		for(int row = 0; row < DEFAULT_ROW_COUNT; row++)
		{
			for(int col = 0; col < DEFAULT_COL_COUNT; col++)
			{
				int index = row * DEFAULT_COL_COUNT + col;
				
				InventorySlot invenSlot = grid.GetChild(index).GetComponent<InventorySlot>();
				invenSlot.Init();
				slotList.Add(invenSlot);
			}
		}
	}
	
	/// <summary>
	/// Creates one row of seven slot objects under the grid and appends them to slotList after the
	/// existing slots.
	/// </summary>
	void AddRow()
	{
		for(int col = 0; col < DEFAULT_COL_COUNT; col++)
		{
			int index = (DEFAULT_ROW_COUNT + expendedRowCount) * DEFAULT_COL_COUNT + col;
			
			GameObject invenSlotObj = Util.CreateGameObject(eGamePrefabType.UI, "InventorySlot");
			invenSlotObj.transform.parent = grid.transform;
			invenSlotObj.transform.localScale = new Vector3(1f,1f,1f);
			invenSlotObj.transform.localPosition = Vector3.zero;

			invenSlotObj.name = "InventorySlot";

			InventorySlot invenSlot = invenSlotObj.GetComponent<InventorySlot>();
			invenSlot.Init();
			slotList.Add(invenSlot);
		}

		// Parenting the button out of the grid and back makes it the grid's last child, so after
		// Reposition it sits behind the slots just created.
		Transform buttonTransform = InventoryUI.Instance.expandInventoryButton.transform;
		buttonTransform.transform.parent = grid.transform.parent;
		buttonTransform.transform.parent = grid.transform;
		buttonTransform.localScale = Vector3.one;

		// Raised only after the new slots are in slotList, so GetAllSlotCount never counts slots
		// that do not exist yet.
		expendedRowCount++;

		grid.Reposition();
	}
	
	#region Add

	/// <summary>
	/// Adds count units one at a time, each a shallow copy with count 1, so every unit goes through
	/// the stacking rules; count 3 adds three copies. The asset display receives the totals before
	/// and after, counted by ID and quality.
	/// </summary>
	public void AddItem(ItemInfo item, int count = 1)
	{
		long beforeAmount = GetItemCount(item);

		for(int i = 0; i < count; i++)
		{
			ItemInfo newItem = item.ShallowCopy(false);
			newItem.count = 1;
			AddItem(newItem);
		}

		AssetUI.Instance.UpdateAsset(item, beforeAmount, GetItemCount(item));
	}
	
	/// <summary>
	/// Places newItem by topping up a matching stack or taking an empty slot. It returns false only
	/// when a new slot was needed and none was free; the nested overflow and stack-filling branches
	/// fall through to true.
	/// </summary>
	bool AddItem(ItemInfo newItem)
	{
		if(newItem.canStack)
		{
			ItemInfo stackableItem = GetStackableItem(newItem);
			
			if(stackableItem == null)
			{
				if(newItem.count <= newItem.GetMaxStackCount())
				{
					return AddNewItem(newItem);
				}
				else
				{
					// Over the stack limit: one full stack is split off and the remainder placed
					// next; with a limit of 10 and count 15, a stack of 10 and one of 5 are added.
					int restItemCount = newItem.count - newItem.GetMaxStackCount();
					
					if(restItemCount > 0)
					{
						if(restItemCount <= newItem.GetMaxStackCount())
						{
							newItem.count = newItem.GetMaxStackCount();
							AddNewItem(newItem.ShallowCopy(false));
							
							newItem.count = restItemCount;
							return AddNewItem(newItem);
						}
						else
						{
							// The remainder still exceeds one stack, so after a full stack is
							// split off the rest goes back through AddItem, repeating until it
							// fits.
							newItem.count = newItem.GetMaxStackCount();
							AddNewItem(newItem.ShallowCopy(false));
							
							newItem.count = restItemCount;
							AddItem(newItem);
						}
					}
					else
					{
						return AddNewItem(newItem);
					}
				}
			}
			else
			{
				// The comparison is strict: a stack that would reach exactly the limit takes the
				// else branch, e.g. limit 10, stack 9 plus 1 gives a rest of 0 and the stack set
				// to 10.
				if(stackableItem.count + newItem.count < newItem.GetMaxStackCount())
				{
					stackableItem.count += newItem.count;
					stackableItem.itemSlot.UpdateInfo();
					
					return true;
				}
				else
				{
					int addedRestCount = stackableItem.count + newItem.count - newItem.GetMaxStackCount();
					
					stackableItem.count = newItem.GetMaxStackCount();
					stackableItem.itemSlot.UpdateInfo();
					
					newItem.count = addedRestCount;
					// A leftover is placed only when a slot is free; otherwise it is not added.
					if(newItem.count > 0 && GetEmptySlot() != null)
					{
						AddItem(newItem);
					}
				}
			}
		}
		else
		{
			return AddNewItem(newItem);
		}
		
		return true;
	}
	
	/// <summary>
	/// Shows the item in the first empty slot and appends it to the saved list, so slot contents
	/// and the list grow together.
	/// </summary>
	bool AddNewItem(ItemInfo item)
	{
		//빈 슬롯을 찾는다.
		InventorySlot emptySlot = GetEmptySlot();

		if(emptySlot != null)
		{
			emptySlot.SetItem(item);

			GetItemDataList().Add(item);

			if(item.IsEquipmentItem())
			{
				InventoryUI.Instance.CheckExistNewEquip();
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the first listed stack with the same ID and quality that CanAddToStack still
	/// accepts; reinforce level is not compared.
	/// </summary>
	ItemInfo GetStackableItem(ItemInfo newItem)
	{
		for(int i = 0; i < GetItemDataList().Count; i++)
		{
			ItemInfo item = GetItemDataList()[i];
			
			if(!item.canStack)
				continue;
			
			if(item.itemID != newItem.itemID)
				continue;
			
			if(item.itemQuality != newItem.itemQuality)
				continue;

			if(!item.CanAddToStack())
				continue;
			
			return item;
		}
		return null;
	}

	/// <summary>
	/// The full check compares list entries with slots, so a full inventory returns null before any
	/// scan; otherwise the first slot reporting empty is returned.
	/// </summary>
	public InventorySlot GetEmptySlot()
	{
		if(IsFullInventory())
			return null;

		for (int i = 0; i < slotList.Count; i++)
		{
			InventorySlot invenSlot = slotList[i];

			if(invenSlot == null)
				continue;

			if(!invenSlot.IsEmpty())
				continue;

			return invenSlot;
		}
		
		return null;
	}
	
	/// <summary>
	/// Counts entries, not units: a stack of 5 uses one slot, so 28 entries fill the default 28
	/// slots.
	/// </summary>
	public bool IsFullInventory()
	{
		return GetItemCount() >= GetAllSlotCount();
	}

	public int GetEmptySlotCount()
	{
		return GetAllSlotCount() - GetItemCount();
	}

	List<ItemInfo> GetItemDataList()
	{
		return Singleton<DataManager>.Instance.userData.userInventoryData.GetItemList();
	}
	
	int GetItemCount()
	{
		return GetItemDataList().Count;
	}
	
	int GetAllSlotCount()
	{
		return (DEFAULT_ROW_COUNT + expendedRowCount) * DEFAULT_COL_COUNT;
	}

	#endregion
	
	/// <summary>
	/// Only asks the question, with the jewel cost from the user data; the row is added in OnResult
	/// when the player confirms.
	/// </summary>
	public void DoExpand()
	{
		MessageBoxManager.Instance.Show(this, eMessageBoxType.NeedAssetQuestion, eAssetType.Jewel, Singleton<DataManager>.Instance.userData.GetAmountForExpandInventorySlot(), 
		                                Locale.Text("인벤토리 슬롯 확장"), Locale.Text("인벤토리 슬롯을 확장할까요?")
		                                , Locale.Text("취소"), Locale.Text("슬롯 확장"));
	}

	/// <summary>
	/// 장착가능한 장비가 인벤토리에 있는지 파악.
	/// </summary>
	/// <returns><c>true</c>, if auto equip item was existed, <c>false</c> otherwise.</returns>
	/// <param name="character">Character.</param>
	public bool ExistAutoEquipItem(UserCharacterInfo character)
	{
		// Returns true as soon as any equippable item would fill an empty slot or beat the
		// equipped item's battle power; slots whose equipped item is locked are skipped.
		List<ItemInfo> itemDataList = GetItemDataList();
		
		for(int i = 0; i < itemDataList.Count; i++)
		{
			ItemInfo itemInfo = itemDataList[i];
			
			if(!itemInfo.equipmentable)
				continue;
			
			if(!character.CanEquipmentItem(itemInfo))
				continue;
			
			// Covers every slot type from 0 through Ring; Ring2 is checked in the second loop.
			for(int j = 0 ; j <= (int)eEquipSlotType.Ring; j++)
			{
				eEquipSlotType slotType = (eEquipSlotType)j;
				
				if(!itemInfo.CanEquipItemOnSlot(slotType))
					continue;
				
				ItemInfo equipedItem = character.GetItem(slotType);
				
				if(equipedItem != null && equipedItem.itemLock)
					continue;
				
				if(equipedItem != null)
				{
					if(equipedItem.GetItemBattlePower() < itemInfo.GetItemBattlePower())
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}
		
		// The second ring slot is checked on its own, so a ring can count as an upgrade for either
		// ring slot.
		eEquipSlotType ringSlotType = eEquipSlotType.Ring2;
		
		for(int i = 0; i < itemDataList.Count; i++)
		{
			ItemInfo itemInfo = itemDataList[i];
			
			ItemInfo equipedItem = character.GetItem(ringSlotType);
			
			if(equipedItem != null && equipedItem.itemLock)
				continue;
			
			if(!itemInfo.CanEquipItemOnSlot(ringSlotType))
				continue;
			
			if(!character.CanEquipmentItem(itemInfo))
				continue;

			if(equipedItem != null)
			{
				if(equipedItem.GetItemBattlePower() < itemInfo.GetItemBattlePower())
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Picks, per slot, the highest-power candidate that also beats the equipped item or fills an
	/// empty slot, and returns one SelectItemInfo per chosen slot in slot-type order;
	/// toEquipSlotType on a chosen item records its target slot.
	/// </summary>
	public List<SelectItemInfo> GetEquipAbleItemInfoList(UserCharacterInfo character)
	{
		List<SelectItemInfo> selectItemInfoList = new List<SelectItemInfo>();
		
		// Indexed by slot type; a null entry means no upgrade was found for that slot.
		ItemInfo[] autoEquipItemInfoList = new ItemInfo[(int)eEquipSlotType.Count];
		
		//일반장비파츠
		eEquipSlotType slotType;
		
		List<ItemInfo> itemDataList = GetItemDataList();
		
		for(int i = 0; i < itemDataList.Count; i++)
		{
			ItemInfo itemInfo = itemDataList[i];
			
			if(!itemInfo.equipmentable)
				continue;
			
			if(!character.CanEquipmentItem(itemInfo))
				continue;
			
			for(int j = 0 ; j <= (int)eEquipSlotType.Ring; j++)
			{
				slotType = (eEquipSlotType)j;
				
				if(!itemInfo.CanEquipItemOnSlot(slotType))
					continue;
				
				ItemInfo equipedItemInfo = character.GetItem(slotType);
				
				if(equipedItemInfo != null && equipedItemInfo.itemLock)
					continue;
				
				bool isBestEquipItem = false;
				
				// A candidate is compared with the equipped item only if it beats the best one
				// found so far for this slot.
				if(autoEquipItemInfoList[j] == null)
				{
					isBestEquipItem = true;
				}
				else if(autoEquipItemInfoList[j].GetItemBattlePower() < itemInfo.GetItemBattlePower())
				{
					isBestEquipItem = true;
				}
				
				if(isBestEquipItem)
				{
					itemInfo.toEquipSlotType = slotType;

					if(equipedItemInfo != null)
					{
						if(equipedItemInfo.GetItemBattlePower() < itemInfo.GetItemBattlePower())
						{
							itemInfo.toEquipSlotType = slotType;

							autoEquipItemInfoList[j] = itemInfo;
						}
					}
					else
					{
						itemInfo.toEquipSlotType = slotType;

						autoEquipItemInfoList[j] = itemInfo;
					}
				}
			}
		}
		
		//반지
		eEquipSlotType ringSlotType = eEquipSlotType.Ring2;
		
		for(int i = 0; i < itemDataList.Count; i++)
		{
			ItemInfo itemInfo = itemDataList[i];
			
			ItemInfo equipedItemInfo = character.GetItem(ringSlotType);
			
			if(equipedItemInfo != null && equipedItemInfo.itemLock)
				continue;
			
			if(!itemInfo.CanEquipItemOnSlot(ringSlotType))
				continue;
			
			if(!character.CanEquipmentItem(itemInfo))
				continue;
			
			// An item already chosen for Ring is skipped, so the same ring is not picked for both
			// ring slots.
			if(autoEquipItemInfoList[(int)eEquipSlotType.Ring] != null && autoEquipItemInfoList[(int)eEquipSlotType.Ring] == itemInfo)
				continue;
			
			bool isBestEquipItem = false;
			
			if(autoEquipItemInfoList[(int)ringSlotType] == null)
			{
				isBestEquipItem = true;
			}
			else if(autoEquipItemInfoList[(int)ringSlotType].GetItemBattlePower() < itemInfo.GetItemBattlePower())
			{
				isBestEquipItem = true;
			}
			
			if(isBestEquipItem)
			{
				itemInfo.toEquipSlotType = ringSlotType;
				
				if(equipedItemInfo != null)
				{
					if(equipedItemInfo.GetItemBattlePower() < itemInfo.GetItemBattlePower())
					{
						itemInfo.toEquipSlotType = ringSlotType;
						
						autoEquipItemInfoList[(int)ringSlotType] = itemInfo;
					}
				}
				else
				{
					itemInfo.toEquipSlotType = ringSlotType;
					
					autoEquipItemInfoList[(int)ringSlotType] = itemInfo;
				}
			}
		}
		
		// Null entries are dropped, so slots without an upgrade add nothing.
		for(int i = 0; i < autoEquipItemInfoList.Length; i++)
		{
			if(autoEquipItemInfoList[i] == null)
				continue;
			
			selectItemInfoList.Add(new SelectItemInfo() {item = autoEquipItemInfoList[i]});
		}

		return selectItemInfoList;
	}
	
	/// <summary>
	/// Calls SetEmpty on the item before removing it from the saved list; other slots do not move
	/// until ShowItemSlot runs through Sort.
	/// </summary>
	public void RemoveItem(ItemInfo item)
	{
		item.SetEmpty();

		GetItemDataList().Remove(item);
	}
	
	/// <summary>
	/// Sorts the saved list in place by the first set criterion among indices 2 to 5 (type level,
	/// quality, reinforce level, lock), with index 0 choosing the direction, then redraws all
	/// slots. With index 0 set, type level runs ascending while the other three run descending;
	/// with none set the list keeps its order.
	/// </summary>
	public void Sort()
	{
		List<ItemInfo> sourceItemList = new List<ItemInfo>();
		sourceItemList.AddRange(GetItemDataList());
		
		bool[] sortOption = Singleton<DataManager>.Instance.GetItemSortOption();
		
		if(sortOption[2])
		{
			if(sortOption[0])
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return a.GetItemTypeLevel().CompareTo(b.GetItemTypeLevel());
				});
			}
			else
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return b.GetItemTypeLevel().CompareTo(a.GetItemTypeLevel());
				});
			}
		}
		else if(sortOption[3])
		{
			if(sortOption[0])
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return b.GetItemQuality().CompareTo(a.GetItemQuality());
				});
			}
			else
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return a.GetItemQuality().CompareTo(b.GetItemQuality());
				});
			}
		}
		else if(sortOption[4])
		{
			if(sortOption[0])
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return b.reinforceLevel.ToInt().CompareTo(a.reinforceLevel.ToInt());
				});
			}
			else
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return a.reinforceLevel.ToInt().CompareTo(b.reinforceLevel.ToInt());
				});
			}
		}
		else if(sortOption[5])
		{
			if(sortOption[0])
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return b.itemLock.ToInt().CompareTo(a.itemLock.ToInt());
				});
			}
			else
			{
				GetItemDataList().Sort((ItemInfo a, ItemInfo b) =>{
					return a.itemLock.ToInt().CompareTo(b.itemLock.ToInt());
				});
			}
		}
		
		List<ItemInfo> itemList = GetItemDataList();
		SortLockItemList(ref itemList);
		
		ShowItemSlot();
	}

	/// <summary>
	/// Returns the entries whose lock flag equals searchLockOn, in list order.
	/// </summary>
	List<ItemInfo> GetLockItemList(bool searchLockOn)
	{
		List<ItemInfo> lockItemList = new List<ItemInfo>();

		for(int i = 0; i < GetItemDataList().Count; i++)
		{
			if(GetItemDataList()[i].itemLock == searchLockOn)
			{
				lockItemList.Add(GetItemDataList()[i]);
			}
		}

		return lockItemList;
	}
	
	void SortLockItemList(ref List<ItemInfo> itemList)
	{
		List<ItemInfo> lockItemList = new List<ItemInfo>();

		lockItemList.AddRange(GetLockItemList(true));
		lockItemList.AddRange(GetLockItemList(false));
	}
	
	/// <summary>
	/// Empties every filled slot first, then writes list entry i into slot i, so the display
	/// follows the list order exactly and slots past the last entry stay empty.
	/// </summary>
	void ShowItemSlot()
	{
		List<ItemInfo> itemList = GetItemDataList();

		int itemCount = itemList.Count;
		int itemIndex = 0;
		
		for(int i = 0; i < slotList.Count; i++)
		{
			InventorySlot invenSlot = slotList[i];
			
			if(invenSlot.IsEmpty())
				continue;
			
			Item item = invenSlot.GetItem();
			
			if(item.IsEmpty())
				continue;
			
			item.SetEmpty(true);
		}

		for(int i = 0; i < slotList.Count; i++)
		{
			if(itemIndex < itemCount)
			{
				InventorySlot invenSlot = slotList[i];
				Item item = invenSlot.GetItem();

				item.SetItem(itemList[itemIndex], true, false, true, false, false);
				item.SetItemSlot();

				itemIndex++;
			}
		}
	}

	/// <summary>
	/// Reads the saved row count rather than expendedRowCount.
	/// </summary>
	public int GetTotalRowCount()
	{
		return DEFAULT_ROW_COUNT + Singleton<DataManager>.Instance.userData.GetExpandedInventoryRowCount();
	}

	#region Synthesis, Sell
	/// <summary>
	/// Candidates to combine with baseItem: unlocked, not baseItem itself, same quality and
	/// reinforce level, and of the same category when baseItem is a rune, weapon, armor or
	/// accessory. Each match's slot view is returned.
	/// </summary>
	public List<Item> GetSynthesisItemList(ItemInfo baseItem)
	{
		List<Item> itemList = new List<Item>();

		List<ItemInfo> itemDataList = GetItemDataList();

		for(int i = 0; i < itemDataList.Count; i++)
		{
			ItemInfo itemData = itemDataList[i];

			if(itemData == baseItem)
				continue;

			if(itemData.itemLock)
				continue;

			if(itemData.itemQuality != baseItem.itemQuality)
				continue;

			if(itemData.reinforceLevel != baseItem.reinforceLevel)
				continue;
			
			if(baseItem.IsRune() && !itemData.IsRune())
				continue;

			if(baseItem.IsWeapon() && !itemData.IsWeapon())
				continue;

			if(baseItem.IsArmor() && !itemData.IsArmor())
				continue;

			if(baseItem.IsAccessory() && !itemData.IsAccessory())
				continue;

			itemList.Add(itemData.itemSlot);
		}

		return itemList;
	}

	/// <summary>
	/// Walks the list from the end, so results come in reverse list order. Locked, Essence and etc.
	/// items are never included; options 0 and 1 allow runes and other equipment, and options 3 to
	/// 6 select qualities D, B, A and S. With no quality option set nothing is returned.
	/// </summary>
	public List<Item> GetSellItemList()
	{
		List<Item> itemList = new List<Item>();

		bool[] sellOption = Singleton<DataManager>.Instance.GetItemSellOption();
		
		List<ItemInfo> itemDataList = GetItemDataList();
		
		for(int i = itemDataList.Count-1; i >=0; i--)
		{
			ItemInfo itemData = itemDataList[i];

			if(itemData.itemLock)
				continue;

			if(itemData.itemID == Server20.eItemID.Essence)
				continue;

			if(itemData.IsEtc())
				continue;
			
			if(!sellOption[0] && itemData.IsRune())
				continue;
			
			if(!sellOption[1] && (itemData.IsEquipmentItem() && !itemData.IsRune()))
				continue;

			bool isIn = false;
			
			bool existSellItemQualitySelectedOption = sellOption[3] || sellOption[4] || sellOption[5] || sellOption[6];
			if(existSellItemQualitySelectedOption)
			{
				if(sellOption[3] && itemData.itemQuality == eItemQuality.D)
					isIn = true;

				if(sellOption[4] && itemData.itemQuality == eItemQuality.B)
					isIn = true;
				
				if(sellOption[5] && itemData.itemQuality == eItemQuality.A)
					isIn = true;
				
				if(sellOption[6] && itemData.itemQuality == eItemQuality.S)
					isIn = true;
			}

			if(isIn)
			{
				itemList.Add(itemData.itemSlot);
			}
		}

		return itemList;
	}
	#endregion

	/// <summary>
	/// Answer to DoExpand's question: on OK the row is added on screen, the higher row count is
	/// stored, and the expand button is refreshed, in that order.
	/// </summary>
	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
		if(messageBoxType == eMessageBoxType.NeedAssetQuestion)
		{
			if(result == eMessageBoxResult.OK)
			{
				AddRow();
				
				Singleton<DataManager>.Instance.userData.IncreaseInventoryRowCount();
				
				InventoryUI.Instance.CheckExpandButton();
			}
		}
	}

	//검색
	public Item GetRune()
	{
		// Returns the slot view of the first rune in list order, or null when there is none.
		List<ItemInfo> itemList = GetItemDataList();
		
		for(int i = 0; i < itemList.Count; i++)
		{
			ItemInfo itemInfo = itemList[i];
			
			if(itemInfo.itemType != eItemType.Rune)
				continue;
			
			return itemInfo.itemSlot;
		}

		return null;
	}

	public Item GetItem(ItemInfo searchItem)
	{
		// Matches ID, quality and reinforce level and returns the first match's slot view.
		List<ItemInfo> itemList = GetItemDataList();
		
		for(int i = 0; i < itemList.Count; i++)
		{
			ItemInfo itemInfo = itemList[i];
			
			if(itemInfo.itemID != searchItem.itemID)
				continue;
			
			if(itemInfo.itemQuality != searchItem.itemQuality)
				continue;
			
			if(itemInfo.reinforceLevel != searchItem.reinforceLevel)
				continue;
			
			return itemInfo.itemSlot;
		}
		
		return null;
	}
	
	public Item GetEquipmentItem(eItemQuality itemQuality, eEquipmentType equipmentType, int reinforceLevel)
	{
		// Non-rune equipment only, matched by quality, equipment type and reinforce level.
		List<ItemInfo> itemList = GetItemDataList();
		
		for(int i = 0; i < itemList.Count; i++)
		{
			ItemInfo itemInfo = itemList[i];
			
			if(!itemInfo.IsEquipmentItem())
				continue;
			
			if(itemInfo.IsRune())
				continue;
			
			if(itemInfo.itemQuality != itemQuality)
				continue;
			
			if(itemInfo.equipmentType != equipmentType)
				continue;
			
			if(itemInfo.reinforceLevel != reinforceLevel)
				continue;
			
			return itemInfo.itemSlot;
		}
		
		return null;
	}
	
	public int GetItemCount(ItemInfo searchItem)
	{
		// Sums units over all entries with the same ID and quality, across stacks and reinforce
		// levels; stacks of 10 and 4 give 14.
		List<ItemInfo> itemList = GetItemDataList();

		int itemCount = 0;

		for(int i = 0; i < itemList.Count; i++)
		{
			ItemInfo itemInfo = itemList[i];

			if(itemInfo.itemID != searchItem.itemID)
				continue;

			if(itemInfo.itemQuality != searchItem.itemQuality)
				continue;

			itemCount += itemInfo.count;
		}

		return itemCount;
	}

	public int GetItemCount(eItemID itemID)
	{
		// Sums units for the ID at any quality.
		List<ItemInfo> itemList = GetItemDataList();

		int itemCount = 0;

		for(int i = 0; i < itemList.Count; i++)
		{
			ItemInfo itemInfo = itemList[i];

			if(itemInfo.itemID != itemID)
				continue;

			itemCount += itemInfo.count;
		}

		return itemCount;
	}

	#region ConsumeItem(소모)
	/// <summary>
	/// Looks up the item definition for the ID and consumes by it, so matching also uses that
	/// definition's quality and reinforce level.
	/// </summary>
	public void ConsumeItem(eItemID itemID, int count)
	{
		long beforeAmount = GetItemCount(itemID);
		int amount = count;
		
		ItemInfo item = ItemData.Instance.GetItem(itemID);
		ConsumeItem(item, count);
	}

	/// <summary>
	/// Removes count units one at a time; the asset display gets the total before and the negative
	/// amount.
	/// </summary>
	public void ConsumeItem(ItemInfo item, int count = 1)
	{
		long beforeAmount = GetItemCount(item);
		int amount = count;

		for(;count > 0; count--)
		{
			ConsumeItem(item);
		}

		AssetUI.Instance.UpdateAsset(item, beforeAmount, -amount);
	}

	/// <summary>
	/// Scans from the end and takes one unit from the first entry matching ID, quality and
	/// reinforce level: a count of 1 removes the entry, otherwise the count drops and the slot is
	/// refreshed. Nothing happens when no entry matches.
	/// </summary>
	void ConsumeItem(ItemInfo sourceItem)
	{
		List<ItemInfo> itemList = GetItemDataList();

		for(int i = itemList.Count-1; i >= 0; i--)
		{
			ItemInfo itemInfo = itemList[i];
			
			if(itemInfo.itemID != sourceItem.itemID)
				continue;
			
			if(itemInfo.itemQuality != sourceItem.itemQuality)
				continue;
			
			if(itemInfo.reinforceLevel != sourceItem.reinforceLevel)
				continue;
			
			if(itemInfo.count == 1)
			{
				RemoveItem(itemInfo);
				break;
			}
			else
			{
				itemInfo.count--;
				itemInfo.itemSlot.UpdateInfo();
				break;
			}
		}
	}

	/// <summary>
	/// Like ConsumeItem, but takes units only from this exact entry, not from equal items.
	/// </summary>
	public void ConsumeSameItem(ItemInfo item, int count = 1)
	{
		long beforeAmount = GetItemCount(item);
		int amount = count;

		for(;count > 0; count--)
		{
			ConsumeSameItem(item);
		}

		AssetUI.Instance.UpdateAsset(item, beforeAmount, -amount);
	}

	void ConsumeSameItem(ItemInfo sourceItem)
	{
		List<ItemInfo> itemList = GetItemDataList();
		
		for(int i = itemList.Count-1; i >= 0; i--)
		{
			ItemInfo itemInfo = itemList[i];

			if(itemInfo != sourceItem)
				continue;
			
			if(itemInfo.count == 1)
			{
				RemoveItem(itemInfo);
				break;
			}
			else
			{
				itemInfo.count--;
				itemInfo.itemSlot.UpdateInfo();
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// Compares the ID-and-quality total with amount; an amount of 0 is always enough.
	/// </summary>
	public bool IsEnoughItem(ItemInfo item, int amount)
	{
		int count = GetItemCount(item);

		if(count >= amount)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
