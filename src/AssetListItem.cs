/*
 * A row of the asset list showing the icon, title and both an abbreviated and a full amount for
 * one asset type, all set once in Init. Its plus button opens a simple OK box with that asset's
 * tooltip text.
 */
using UnityEngine;

public class AssetListItem : MonoBehaviour, iMessageBox
{
  public UISprite icon;
  public UILabel title;
  public UILabel abbAmount;
  public UILabel realAmount;

  Server20.eAssetType asset;

  public void Init(Server20.eAssetType asset)
  {
    this.asset = asset;

    icon.atlas = Util.GetAssetAtlas(asset);
    icon.spriteName = Util.GetAssetSprite(asset);
    title.text = Util.GetAssetString(asset);

    if (asset == Server20.eAssetType.PvPTicket || asset == Server20.eAssetType.DungeonTicket)
    {
      // For ticket types both labels show the same "current/max" text; other types use the
      // abbreviated and full number formats.
      abbAmount.text = string.Format("{0}/{1}", Singleton<DataManager>.Instance.GetAssetAmount(asset), Singleton<DataManager>.Instance.userData.userSaveData.GetMaxTicketCount(asset));
      realAmount.text = string.Format("{0}/{1}", Singleton<DataManager>.Instance.GetAssetAmount(asset), Singleton<DataManager>.Instance.userData.userSaveData.GetMaxTicketCount(asset));
    }
    else
    {
      abbAmount.text = Singleton<DataManager>.Instance.userData.GetAssetAmount(asset).ToAbbFormat(true);
      realAmount.text = Singleton<DataManager>.Instance.GetAssetAmount(asset).ToNumberFormat();
    }
  }

  // button click
  public void OnClick_Plus()
  {
    SoundManager.PlayButtonClick();
    SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Util.GetAssetToolTipString(asset));
  }

  /// <summary>
  /// Required by iMessageBox; closing the OK box needs no follow-up.
  /// </summary>
  public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
  {
  }
}
