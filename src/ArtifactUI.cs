/*
 * Artifact screen: it keeps the slots the user places artifacts into. These are the inspector's
 * default slots plus one extra slot per expanded row stored in user data. Init must run first: it
 * builds the slot list, creates the extra slots, initializes every slot, places the allocated
 * artifacts and hides the expand button once the total reaches 9. Show refreshes the asset bar
 * with three fixed materials and points the mission arrow. Button clicks open message boxes whose
 * answers return through OnResult, which either fills the first empty slot with a chosen artifact
 * or adds one slot after the expand question is answered Yes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtifactUI : SingletonMono_Destroyable<ArtifactUI>, iMenu, iMessageBox
{
  public GameObject main;
  public UIPanel panel;
  public UIGrid grid;
  public ArtifactItem[] defaultSlot;
  public GameObject myArtifactFrame;
  public GameObject artifactShopFrame;

  // 유물 확장
  public UILabel expandLabel;
  public UILabel expandAmount;
  public GameObject expandButton;

  /// <summary>
  /// Default slots come first, followed by the added slots in creation order; UpdateItem and
  /// GetEmptySlot both depend on this order.
  /// </summary>
  List<ArtifactItem> artifactList = new List<ArtifactItem>();
  SpringPanel springPanel;

  bool showMyArtifactList;

  public void Init()
  {
    artifactList.AddRange(defaultSlot);

    // 유물 슬롯 확장
    expandLabel.text = string.Format("{0}:", Locale.Text("유물 슬롯 확장"));
    UpdateExpandSlotPrice();

    // 확장된 슬롯 생성
    for (int i = 0; i < Singleton<DataManager>.Instance.userData.GetExpandedArtifactRowCount(); ++i)
    {
      // Adds one slot per expanded row, so 3 default slots with 2 expanded rows give 5 slots in
      // total.
      AddSlot();
    }

    // Init
    for (int i = 0; i < artifactList.Count; ++i)
    {
      // Every slot is initialized here, including the ones AddSlot has already initialized.
      var item = artifactList[i];
      item.Init();
    }

    // 유물 배치
    UpdateItem();

    // 확장버튼 체크
    CheckExpandButton();
  }

  void UpdateItem()
  {
    var list = Singleton<DataManager>.Instance.userData.userArtifactData.GetAllocatedArtifactList();
    // The clamp caps how many artifacts are placed: with 7 allocated artifacts and 5 slots, only
    // the first 5 are shown.
    var count = Mathf.Clamp(list.Count, 0, GetTotalSlot());
    for (int i = 0; i < count; ++i)
    {
      var item = artifactList[i];
      item.SetItem(list[i]);
    }

    ResetView();
  }

  void AddSlot()
  {
    // The new slot is parented under the grid with its scale and position reset, then named by its
    // index. If the list already holds 3 slots, it becomes "ArtifactItem3".
    var go = Util.CreateGameObject(eGamePrefabType.UI, "ArtifactItem") as GameObject;
    go.transform.SetParent(grid.transform);
    go.transform.localScale = new Vector3(1, 1, 1);
    go.transform.localPosition = Vector3.zero;
    go.name = string.Format("ArtifactItem{0}", artifactList.Count);

    var item = go.GetComponent<ArtifactItem>();
    item.Init();

    artifactList.Add(item);
    
    grid.Reposition();
  }

  void CheckExpandButton()
  {
    // The button is only ever deactivated here, once the slot total reaches 9; nothing in this
    // class turns it back on.
    if (GetTotalSlot() >= 9)
    {
      expandButton.SetActive(false);
    }
  }

  void UpdateExpandSlotPrice()
  {
    expandAmount.text = Singleton<DataManager>.Instance.userData.GetAmountForExpandArtifactSlot().ToString();
  }

  int GetTotalSlot()
  {
    // Each expanded row adds exactly one slot to the default count.
    return defaultSlot.Length + Singleton<DataManager>.Instance.userData.GetExpandedArtifactRowCount();
  }

  void ResetView()
  {
    grid.Reposition();
    // The panel position and clip offset are reset before its size is recomputed.
    panel.transform.localPosition = new Vector3(0, 0, 0);
    panel.clipOffset = new Vector2(0, -255.18f);
    Util.SetPanelSize(panel);

    if (springPanel == null)
    {
      // The SpringPanel is looked up once and cached; it may not exist.
      springPanel = panel.transform.GetComponent<SpringPanel>();
    }

    if (springPanel != null)
    {
      // Stopping the spring and setting its target to the reset position keeps any running spring
      // motion from moving the panel away from the reset view.
      springPanel.StopAllCoroutines();
      springPanel.target = panel.transform.localPosition;
    }
  } // end ResetView()

  public void Show(bool reload = false)
  {
    main.SetActive(true);
    SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();
    ItemInfo strangeEgg = Singleton<ItemData>.Instance.GetItem(Server20.eItemID.StrangeEgg);
    // Each of the three materials is fetched from ItemData and given quality B before being handed
    // to the asset bar.
    strangeEgg.itemQuality = Server20.eItemQuality.B;
    ItemInfo dragonTeeth = Singleton<ItemData>.Instance.GetItem(Server20.eItemID.DragonTeeth);
    dragonTeeth.itemQuality = Server20.eItemQuality.B;
    ItemInfo evilEssence = Singleton<ItemData>.Instance.GetItem(Server20.eItemID.EvilEssence);
    evilEssence.itemQuality = Server20.eItemQuality.B;
    SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(new ItemInfo[] { strangeEgg, dragonTeeth, evilEssence });
    ShowQuestArrow();
  }

  public void ShowQuestArrow()
  {
    // Both mission checks are skipped while the screen is hidden; each check points the arrow at
    // its own frame.
    if (!main.activeSelf)
    {
      return;
    }

    if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ArtifactPurchase)
    {
      SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(artifactShopFrame, 300);
    }

    if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ArtifactAllocate)
    {
      SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(myArtifactFrame, 300);
    }
  }

  public void Hide()
  {
    main.SetActive(false);
  }

  // button click
  public void OnClick_AddSlot()
  {
    SoundManager.PlayButtonClick();
    // The price goes in as a jewel amount cast to long; the slot itself is only added in OnResult
    // once the answer is Yes.
    SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NeedAssetQuestion, Server20.eAssetType.Jewel, (long) Singleton<DataManager>.Instance.userData.GetAmountForExpandArtifactSlot(), Locale.Text("유물 슬롯 확장"), Locale.Text("유물 슬롯을 확장할까요?"), Locale.Text("취소"), Locale.Text("슬롯 확장"));
  }

  // button click
  public void OnClick_ShowMyArtifactList()
  {
    SoundManager.PlayButtonClick();
    showMyArtifactList = true;
    SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.MyArtifactList);
  }

  // button click
  public void OnClick_ArtifactShop()
  {
    SoundManager.PlayButtonClick();
    SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ArtifactShop);
  }

  public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
  {
    // Cleared on any result, so IsShowMyArtifactList reports true only between opening the list
    // and its answer.
    showMyArtifactList = false;

    if (messageBoxType == eMessageBoxType.MyArtifactList)
    {
      if (result == eMessageBoxResult.Yes)
      {
        var artifactInfo = go.GetComponent<MyArtifactList>().GetSelectedArtifactItem();
        // The chosen artifact goes into the first empty slot in list order.
        var artifactItem = GetEmptySlot();
        artifactItem.SetItem(artifactInfo);
      }

      ShowQuestArrow();
    }
    else if (messageBoxType == eMessageBoxType.ArtifactShop)
    {
      ShowQuestArrow();
    }
    else if (messageBoxType == eMessageBoxType.NeedAssetQuestion)
    {
      if (result == eMessageBoxResult.Yes)
      {
        // The row count is raised before AddSlot, so GetTotalSlot already counts the new slot when
        // CheckExpandButton runs, and the shown price is then re-read.
        Singleton<DataManager>.Instance.userData.IncreaseArtifactRowCount();
        AddSlot();
        UpdateExpandSlotPrice();
        CheckExpandButton();
      }
    }
  } // end OnResult()

  public bool CanAllocateArtifact()
  {
    // Scans in the same order as GetEmptySlot, so a true result means GetEmptySlot will find a
    // slot.
    for (int i = 0; i < artifactList.Count; ++i)
    {
      var item = artifactList[i];
      if (item.IsEmpty())
      {
        return true;
      }
    }

    return false;
  } // end CanAllocateArtifact()

  ArtifactItem GetEmptySlot()
  {
    for (int i = 0; i < artifactList.Count; ++i)
    {
      var item = artifactList[i];
      if (item.IsEmpty())
      {
        return item;
      }
    }
    return null;
  } // end GetEmptySlot()

  public bool IsShowMyArtifactList()
  {
    return showMyArtifactList;
  }
} // end class
