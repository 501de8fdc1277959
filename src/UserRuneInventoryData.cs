/*
 * Holds rune items in two lists. SetData fills initItemList for the player's own data and itemList
 * otherwise; ToJson writes itemList, and the stat methods total stats over itemList only.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using JsonFx.Json;
using Server20;

public class UserRuneInventoryData {

	
	public List<ItemInfo> initItemList = new List<ItemInfo>();
	private List<ItemInfo> itemList = new List<ItemInfo>();
	
	public UserRuneInventoryData () {

	}
	
	public List<ItemInfo> GetItemList(bool getInitList = false) {
		if(!getInitList) return itemList;
		else return initItemList;
	}
	
	public string ToJson() {
		string jsonData = "[";
		
		for(int i = 0; i < itemList.Count; i++) {
			itemList[i].SetSaveData();
			jsonData += JsonWriter.Serialize(itemList[i]);
			
			if(i < itemList.Count - 1)
				jsonData += ",";
		}
		
		jsonData += "]";
		return jsonData;
	}
	
	/// <summary>
	/// Each entry is rebuilt on its ItemData template, and isMine picks the destination list;
	/// existing contents are kept.
	/// </summary>
	public void SetData(string data, bool isMine = true) {
		if(data == string.Empty) return;
		ItemInfo[] items = JsonReader.Deserialize<ItemInfo[]>(data);
		
		for(int i = 0; i < items.Length; i++) {
			ItemInfo item = items[i];
			item.LoadSaveData();
			ItemInfo originItem = Singleton<ItemData>.Instance.GetItem(item.itemID);
			originItem.InitItemInfo(item);
			if(isMine) {
				initItemList.Add(originItem);
			}
			else itemList.Add(originItem);
		}
	}

	/// <summary>
	/// Null entries are skipped. For each item, the calc types with ordinals 0 and 1 are read: the
	/// Value type adds the flat stat, and the other adds that flat stat times its own value as a
	/// percentage. For example, flat 200 with 15 adds 200 + 30 = 230.
	/// </summary>
	public long GetStatLongValue(Server20.eStatType statType) {
		long resultValue = 0;

		for(int i = 0; i < itemList.Count; i++) {
			ItemInfo item = itemList[i];
			if(item == null) continue;

			for(int j = 0; j < 2; j++) {
				eStatValueCalcType calcType = (eStatValueCalcType)j;
				if(calcType == eStatValueCalcType.Value) resultValue += item.GetStatLongValue(statType, calcType);
				else resultValue += Util.ToLong(item.GetStatLongValue(statType, eStatValueCalcType.Value) * (item.GetStatLongValue(statType, calcType) / 100.0f));
			}			
		}

		return resultValue;
	}
	
	public float GetStatFloatValue(Server20.eStatType statType) {
		float resultValue = 0;
		
		for(int i = 0; i < itemList.Count; i++) {
			ItemInfo item = itemList[i];
			if(item == null) continue;

			resultValue += item.GetStatFloatValue(statType);	
		}

		return resultValue;
	}
}
