/*
 * The asset bar: two default entries for Jewel and Gold, plus extra entries that screens add and
 * remove. addedAssetList is the lookup list, and ClearAddedAsset trims it back to the defaults and
 * destroys the grid's children. Each AddAsset overload creates its entries one frame later through
 * a coroutine. UpdateAsset finds the matching entry, may play a floating effect at it, and then
 * animates its count; when no entry matches it does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetUI : SingletonMono_Destroyable<AssetUI>, iMessageBox
{
  public UIGrid grid;
  public AssetItem[] defaultAsset;

  /// <summary>
  /// There is one handle per overload, so adding types and adding items don't cancel each other; a
  /// new call to the same overload cancels its own pending add.
  /// </summary>
  IEnumerator ieAddAsset1;
  IEnumerator ieAddAsset2;

  List<AssetItem> addedAssetList = new List<AssetItem>();

  public void Init()
  {
    // defaultAsset needs at least two elements, in Jewel then Gold order.
    defaultAsset[0].Init(Server20.eAssetType.Jewel);
    defaultAsset[1].Init(Server20.eAssetType.Gold);

    addedAssetList.AddRange(defaultAsset);

    // The grid's children are destroyed, but the default entries stay in the lookup list.
    Util.DestroyChild(grid.gameObject, true);
  }

  public void ClearAddedAsset()
  {
    addedAssetList.Clear();
    addedAssetList.AddRange(defaultAsset);
    Util.DestroyChild(grid.gameObject, true);
  }

  public void AddAsset(params Server20.eAssetType[] asset)
  {
    if (ieAddAsset1 != null)
    {
      StopCoroutine(ieAddAsset1);
    }

    ieAddAsset1 = coAddAsset(asset);
    StartCoroutine(ieAddAsset1);
  }

  public void AddAsset(params ItemInfo[] item)
  {
    if (ieAddAsset2 != null)
    {
      StopCoroutine(ieAddAsset2);
    }

    ieAddAsset2 = coAddAsset(item);
    StartCoroutine(ieAddAsset2);
  }

  IEnumerator coAddAsset(Server20.eAssetType[] asset)
  {
    // Creation waits one frame; an add that is stopped before then creates nothing.
    yield return null;

    for (int i = 0; i < asset.Length; ++i)
    {
      var go = Util.CreateGameObject(eGamePrefabType.UI, "AssetItem");
      go.transform.SetParent(grid.transform);
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;
      var item = go.GetComponent<AssetItem>();
      item.Init(asset[i]);

      addedAssetList.Add(item);
    }
    grid.Reposition();

    ieAddAsset1 = null;
    yield return null;
  }

  IEnumerator coAddAsset(ItemInfo[] item)
  {
    yield return null;

    for (int i = 0; i < item.Length; ++i)
    {
      var go = Util.CreateGameObject(eGamePrefabType.UI, "AssetItem");
      go.transform.SetParent(grid.transform);
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;
      var item2 = go.GetComponent<AssetItem>();
      item2.Init(item[i]);

      addedAssetList.Add(item2);
    }
    grid.Reposition();

    ieAddAsset2 = null;
    yield return null;
  }

  /// <summary>
  /// Returns the first entry whose type matches, in list order, so the default entries are found
  /// first.
  /// </summary>
  public AssetItem GetAssetItem(Server20.eAssetType asset)
  {
    for (int i = 0; i < addedAssetList.Count; ++i)
    {
      var item = addedAssetList[i];
      if (item.GetAssetType() == asset)
      {
        return item;
      }
    }

    return null;
  } // end GetAssetItem()

  /// <summary>
  /// A match needs the Item type, the same item ID and the same quality; a quality B item does not
  /// match the same item at a different quality.
  /// </summary>
  public AssetItem GetAssetItem(ItemInfo searchItem)
  {
    for (int i = 0; i < addedAssetList.Count; ++i)
    {
      var item = addedAssetList[i];

      if (item.GetAssetType() != Server20.eAssetType.Item)
      {
        continue;
      }

      if (item.GetItem().itemID != searchItem.itemID)
      {
        continue;
      }

      if (item.GetItem().itemQuality != searchItem.itemQuality)
      {
        continue;
      }

      return item;
    }

    return null;
  } // end GetAssetItem()

  public void UpdateAsset(Server20.eAssetType asset, long prevAmount, long updateAmount)
  {
    var targetItem = GetAssetItem(asset);
    if (targetItem == null)
    {
      return;
    }

    // The floating effect plays only when the performance option is above 0, but the count
    // animation always runs.
    if (GameOption.GetOptionValue(eOptionType.GamePerformance) > 0)
    {
      SingletonMono_Destroyable<AssetUpdateEffectManager>.Instance.Show(targetItem.transform.position, asset, updateAmount, 0f);
    }
    targetItem.UpdateAssetAmount(prevAmount);
  }

  public void UpdateAsset(ItemInfo updateItem, long prevAmount, long updateAmount)
  {
    var targetItem = GetAssetItem(updateItem);
    if (targetItem == null)
    {
      return;
    }

    if (GameOption.GetOptionValue(eOptionType.GamePerformance) > 0)
    {
      SingletonMono_Destroyable<AssetUpdateEffectManager>.Instance.Show(targetItem.transform.position, updateItem, updateAmount, 0f, null);
    }
    targetItem.UpdateAssetAmount(prevAmount);
  }

  public void OnClick_Item()
  {
    // Each guard returns before the click sound, so a blocked click makes no sound.
    if(!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
    {
      return;
    }
    if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
    {
      return;
    }
    if(SingletonMono_Destroyable<HeroUI>.Instance.IsShowTeamManagementUI())
    {
      return;
    }
    SoundManager.PlayButtonClick();
    SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.MyAssetList);
  }

  public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
  {
  }
}
