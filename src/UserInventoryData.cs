/*
 * Holds the player's items: SetData loads saved JSON into initItemList, and ToJson writes the
 * separate itemList back as a JSON array.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using JsonFx.Json;
using Server20;

public class UserInventoryData {

	
	public List<ItemInfo> initItemList = new List<ItemInfo>();
	private List<ItemInfo> itemList = new List<ItemInfo>();
	
	public UserInventoryData () {

	}
	
	public List<ItemInfo> GetItemList() {
		return itemList;
	}
	
	/// <summary>
	/// Calls SetSaveData on each item before serialising it; an empty list yields [].
	/// </summary>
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
	/// An empty string leaves the lists untouched. Otherwise each item is rebuilt on its ItemData
	/// template and appended to initItemList without clearing it. For BlessingJewel and
	/// OblivionBead, the template's quality replaces the saved quality.
	/// </summary>
	public void SetData(string data) {
		if(data == string.Empty) return;
		ItemInfo[] items = JsonReader.Deserialize<ItemInfo[]>(data);
		
		for(int i = 0; i < items.Length; i++) {
			ItemInfo item = items[i];
			item.LoadSaveData();
			ItemInfo originItem = Singleton<ItemData>.Instance.GetItem(item.itemID);
			
			if(originItem.itemID == eItemID.BlessingJewel || originItem.itemID == eItemID.OblivionBead) {
				item.itemQuality = originItem.itemQuality;
			}

			originItem.InitItemInfo(item);
			initItemList.Add(originItem);
		}
	}
}
