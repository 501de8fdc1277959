/*
 * One row of the artifact shop. Init fills the icon, texts and price, plus the sprite of whatever
 * pays for the artifact, all taken from the artifact's purchase asset. For an item price, Init
 * also resolves and keeps the material item, which the purchase and tooltip handlers reuse later,
 * so Init must run before either button is pressed. A purchase checks the balance and spends it,
 * then calls the artifact's DoPurchase, asks the owning shop to refresh its grid with this row and
 * raises an achievement count. It then either completes the artifact purchase mission or shows a
 * toast.
 */
using UnityEngine;

public class ArtifactShopItem : MonoBehaviour, iMessageBox
{
  public UISprite icon;
  public UILabel title;
  public UILabel content;
  public UILabel button;
  public UISprite needMaterial;
  public UILabel assetAmount;
  public GameObject buttonFrame;

  ArtifactShop artifactShop;
  UserArtifactInfo artifact;
  /// <summary>
  /// Set by Init only when the price is an item; it stays null for currency prices.
  /// </summary>
  ItemInfo materialItem;

  public void Init(ArtifactShop artifactShop, UserArtifactInfo artifact)
  {
    this.artifactShop = artifactShop;
    this.artifact = artifact;

    icon.atlas = artifact.GetAtlas();
    icon.spriteName = artifact.GetIcon();
    title.text = artifact.GetName();
    content.text = artifact.GetFullDescript();
    button.text = Locale.Text("구매하기");
    assetAmount.text = string.Format("x{0}", artifact.GetAmountForPurchase().ToNumberFormat());

    var purchaseAsset = artifact.GetPurchaseAsset();
    if (purchaseAsset.assetType == Server20.eAssetType.Item)
    {
      // The quality from the purchase asset is written before SetData runs and before the atlas
      // and sprite are read from the item.
      materialItem = Singleton<ItemData>.Instance.GetItem(purchaseAsset.itemID);
      materialItem.itemQuality = purchaseAsset.itemQuility;
      materialItem.SetData();
      needMaterial.atlas = materialItem.GetAtlas();
      needMaterial.spriteName = materialItem.GetSprite();
    }
    else
    {
      needMaterial.atlas = Util.GetAssetAtlas(purchaseAsset.assetType);
      needMaterial.spriteName = Util.GetAssetSprite(purchaseAsset.assetType);
    }
  }

  public void ShowQuestArrow()
  {
    // The arrow only appears while the current mission is the artifact purchase mission.
    if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ArtifactPurchase)
    {
      SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(buttonFrame, 3000);
    }
  }

  // button click
  public void OnClick_Purchase()
  {
    SoundManager.PlayButtonClick();

    if (artifact.GetPurchaseAsset().assetType == Server20.eAssetType.Item)
    {
      // The price is a long but is cast to int for the inventory check, the message box and the
      // consume call.
      if (!SingletonMono_Destroyable<InventoryManager>.Instance.IsEnoughItem(materialItem, (int) artifact.GetAmountForPurchase()))
      {
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughItemConfirm, materialItem, (int) artifact.GetAmountForPurchase());
        // Returning here means nothing is spent and DoPurchase is never reached when the balance
        // is short.
        return;
      }
      SingletonMono_Destroyable<InventoryManager>.Instance.ConsumeItem(materialItem, (int) artifact.GetAmountForPurchase());
    }
    else
    {
      if (!Singleton<DataManager>.Instance.IsEnoughAsset(artifact.GetPurchaseAsset().assetType, artifact.GetAmountForPurchase()))
      {
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, artifact.GetPurchaseAsset().assetType, artifact.GetAmountForPurchase(), true);
        return;
      }
      // The currency is spent by passing the negated price, so a price of 500 updates the asset by
      // -500.
      Singleton<DataManager>.Instance.UpdateAsset(artifact.GetPurchaseAsset().assetType, -artifact.GetAmountForPurchase());
    }

    // The payment is already deducted at this point; UpdateGrid is handed this row so the shop can
    // refresh around it.
    artifact.DoPurchase();
    artifactShop.UpdateGrid(this);

    Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.ArtifactList, 1);

    if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ArtifactPurchase)
    {
      SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
      SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
    }
    else
    {
      SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("유물 아이템을 구매했습니다."), string.Empty);
    }
  }

  public void OnClick_MaterialInfo()
  {
    SoundManager.PlayButtonClick();
    // Shows the tooltip for materialItem, which Init sets only when the price is an item.
    SingletonMono_Destroyable<ToolTip>.Instance.Show(materialItem, needMaterial.gameObject, ePosDirection.Center);
  }

  /// <summary>
  /// Required by iMessageBox; the not-enough dialogs opened by this row get no follow-up handling
  /// here.
  /// </summary>
  public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
  {
  } // end OnResult()
}
