/*
 * Loads and saves the player's items as a JSON array with JsonFx. SetData puts catalog items from
 * ItemData into initItemList, while ToJson writes itemList, a separate list reached through
 * GetItemList.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UserStorageData {
	public List<ItemInfo> initItemList = new List<ItemInfo>();

    List<ItemInfo> itemList = new List<ItemInfo>();

    public UserStorageData() {

	}

    public List<ItemInfo> GetItemList() {
        return itemList;
    }

    /// <summary>
    /// Joins each item's serialization with commas inside brackets, so an empty list yields [].
    /// </summary>
    public string ToJson() {
        string data = "[";

        for (int i = 0; i < itemList.Count; i++) {
            itemList[i].SetSaveData();

            data += JsonFx.Json.JsonWriter.Serialize(itemList[i]);

            if (i < itemList.Count - 1) {
                data += ",";
            }
        }

        data += "]";

        return data;
    }

    /// <summary>
    /// Empty input returns early. Each parsed entry initializes the ItemData item with the same
    /// itemID, and that item, not the parsed copy, is stored.
    /// </summary>
    public void SetData(string data) {
        if(data == string.Empty) {
            return;
        }

        ItemInfo[] list = JsonFx.Json.JsonReader.Deserialize<ItemInfo[]>(data);

        foreach(ItemInfo info in list) {
            info.LoadSaveData();

            ItemInfo item = Singleton<ItemData>.Instance.GetItem(info.itemID);
            item.InitItemInfo(info);

            initItemList.Add(item);
        }
    }
}
