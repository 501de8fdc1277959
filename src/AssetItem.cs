/*
 * One entry of the asset bar, showing an icon and an amount for either an asset type or an
 * inventory item; items are recorded with the asset type Item. Ticket types show "current/max",
 * and everything else uses the abbreviated format. UpdateAssetAmount animates the label from a
 * previous amount up to the current value, which is read once when the coroutine starts. The
 * animation runs for 0.5 seconds shaped by the curve, then writes the exact current value. Only
 * one animation runs at a time, because a new call stops the old one.
 */
using System.Collections;
using UnityEngine;

public class AssetItem : MonoBehaviour
{
  public UISprite icon;
  public UILabel amount;
  public AnimationCurve curve;

  Server20.eAssetType asset;
  ItemInfo item;

  /// <summary>
  /// Handle of the running count animation; it is null when idle.
  /// </summary>
  IEnumerator ieUpdateAsset;

  public void Init(Server20.eAssetType asset)
  {
    this.asset = asset;

    icon.atlas = Util.GetAssetAtlas(asset);
    icon.spriteName = Util.GetAssetSprite(asset);

    if (asset == Server20.eAssetType.PvPTicket || asset == Server20.eAssetType.DungeonTicket)
    {
      amount.text = string.Format("{0}/{1}", Singleton<DataManager>.Instance.GetAssetAmount(asset), Singleton<DataManager>.Instance.userData.userSaveData.GetMaxTicketCount(asset));
    }
    else
    {
      amount.text = Singleton<DataManager>.Instance.userData.GetAssetAmount(asset).ToAbbFormat(true);
    }
  }

  public void Init(ItemInfo item)
  {
    // The type is recorded as Item so that GetAssetType, the animation and the tooltip all take
    // their item branches.
    asset = Server20.eAssetType.Item;
    this.item = item;

    icon.atlas = item.GetAtlas();
    icon.spriteName = item.GetSprite();
    amount.text = SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item).ToAbbFormat(true);
  }

  public Server20.eAssetType GetAssetType()
  {
    return asset;
  }

  public ItemInfo GetItem()
  {
    return item;
  }

  public void UpdateAssetAmount(long prevAmount)
  {
    // Stops any earlier animation so that two coroutines never write the same label.
    if (ieUpdateAsset != null)
    {
      StopCoroutine(ieUpdateAsset);
      ieUpdateAsset = null;
    }

    ieUpdateAsset = coUpdateAsset(prevAmount);
    StartCoroutine(ieUpdateAsset);
  }

  IEnumerator coUpdateAsset(long prevAmount)
  {
    float sumTime = 0;
    float playTime = 0.5f;
    // The target is read once here; a change that happens during the animation shows up only in
    // the final write.
    long curAmount = 0;
    if (asset == Server20.eAssetType.Item)
    {
      curAmount = SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item);
    }
    else
    {
      curAmount = Singleton<DataManager>.Instance.userData.GetAssetAmount(asset);
    }

    while (true)
    {
      if (sumTime < playTime)
      {
        // The curve value is capped at 1 so the shown count never passes the target. With a
        // previous amount of 100, a current amount of 300 and a value of 0.5, the label shows 200.
        var value = curve.Evaluate(sumTime / playTime);
        if (value > 1)
        {
          value = 1;
        }

        if (asset == Server20.eAssetType.PvPTicket || asset == Server20.eAssetType.DungeonTicket)
        {
          amount.text = string.Format("{0}/{1}", (prevAmount + Util.ToLong((curAmount - prevAmount) * value)).ToAbbFormat(true), Singleton<DataManager>.Instance.userData.userSaveData.GetMaxTicketCount(asset));
        }
        else
        {
          amount.text = (prevAmount + Util.ToLong((curAmount - prevAmount) * value)).ToAbbFormat(true);
        }

        sumTime += Time.deltaTime;
      }
      else
      {
        // Once 0.5 seconds have passed, the value is read again and written exactly, and the loop
        // ends.
        if (asset == Server20.eAssetType.Item)
        {
          amount.text = SingletonMono_Destroyable<InventoryManager>.Instance.GetItemCount(item).ToAbbFormat(true);
        }
        else if (asset == Server20.eAssetType.PvPTicket || asset == Server20.eAssetType.DungeonTicket)
        {
          amount.text = string.Format("{0}/{1}", Singleton<DataManager>.Instance.GetAssetAmount(asset), Singleton<DataManager>.Instance.userData.userSaveData.GetMaxTicketCount(asset));
        }
        else
        {
          amount.text = Singleton<DataManager>.Instance.userData.GetAssetAmount(asset).ToAbbFormat(true);
        }
        break;
      }
      yield return null;
    }

    // Cleared on normal completion so the next call has nothing to stop.
    ieUpdateAsset = null;
  }

  public Vector2 GetIconPos()
  {
    return icon.transform.position;
  }

  public void OnClick_Info()
  {
    SoundManager.PlayButtonClick();
    if (asset == Server20.eAssetType.Item)
    {
      SingletonMono_Destroyable<ToolTip>.Instance.Show(icon.gameObject, item.GetItemShortTooltip(), ePosDirection.Auto, false);
    }
    else if (asset == Server20.eAssetType.PvPTicket || asset == Server20.eAssetType.DungeonTicket)
    {
      SingletonMono_Destroyable<ToolTip>.Instance.Show(icon.gameObject, string.Format("[FFEBABFF]{0}[-]\r\n[sub]{1}[/sub]", Util.GetAssetString(asset), amount.text), ePosDirection.Auto, false);
    }
    else
    {
      // While the character inventory is open, currency entries show no tooltip.
      if (SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
      {
        return;
      }
      SingletonMono_Destroyable<ToolTip>.Instance.Show(icon.gameObject, string.Format("[FFEBABFF]{0}[-]\r\n[sub]{1}[/sub]", Util.GetAssetString(asset), Singleton<DataManager>.Instance.GetAssetAmount(asset).ToNumberFormat()), ePosDirection.Auto, false);
    }
  }
} // end class
