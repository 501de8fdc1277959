/*
 * Drives a tabbed store screen. Show turns the screen on, sets the asset bar, and reopens the tab
 * saved in PlayerPrefs. ShowTab records the tab, updates the tab sprites and the mission guide
 * arrow, empties the grid, and schedules AddItem after 0.1 seconds. AddItem fills the grid and the
 * storeItem list from the store data for that tab. ShowQuestArrow and UpdateItem later read that
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

using Server20;

public class StoreUI : SingletonMono_Destroyable<StoreUI>, iMenu
{
	public GameObject main;
	public UIPanel panel;
	public UIGrid grid;
	public UILabel[] tabLabel;
	public UIButton[] tabButton;
	public UISprite[] tabSprite;
	public UISprite[] assetIcon;

	private SpringPanel springPanel;

	private int tabIndex;
	/// <summary>
	/// Holds the StoreItem components made by the latest AddItem; UpdateItem and ShowQuestArrow
	/// read from it.
	/// </summary>
	private List<StoreItem> storeItem = new List<StoreItem>();

	
	public void Init()
	{
		tabLabel[0].text = string.Format("{0} {1}", Locale.Text("무료"), Locale.Text("상점"));
		tabLabel[1].text = string.Format("{0} {1}", Locale.Text("골드"), Locale.Text("상점"));
		tabLabel[2].text = string.Format("{0} {1}", Locale.Text("명예"), Locale.Text("상점"));
		tabLabel[3].text = string.Format("{0} {1}", Locale.Text("보석"), Locale.Text("상점"));
		tabLabel[4].text = string.Format("{0} {1}", Locale.Text("캐쉬"), Locale.Text("상점"));

		assetIcon[0].atlas = Util.GetAssetAtlas(eAssetType.Gold);
		assetIcon[0].spriteName = Util.GetAssetSprite(eAssetType.Gold);

		assetIcon[1].atlas = Util.GetAssetAtlas(eAssetType.HonorPoint);
		assetIcon[1].spriteName = Util.GetAssetSprite(eAssetType.HonorPoint);

		assetIcon[2].atlas = Util.GetAssetAtlas(eAssetType.Jewel);
		assetIcon[2].spriteName = Util.GetAssetSprite(eAssetType.Jewel);
	}

	public void Show(bool reload = false)
	{
		main.SetActive(true);

		AssetUI.Instance.ClearAddedAsset();
		AssetUI.Instance.AddAsset(eAssetType.HonorPoint, eAssetType.ResetTicket);
		
		// GetInt returns 0 when the key was never saved, so a first visit opens tab 0.
		ShowTab(PlayerPrefs.GetInt("StoreTabIndex"));
	}

	public void Hide()
	{
		main.SetActive(false);
	}
	public void ShowTab(int index)
	{	
		tabIndex = index;
		PlayerPrefs.SetInt("StoreTabIndex", index);

		// While the FreeGameSpeedUse mission is current, the arrow points at tab 0 from any other
		// tab and hides once tab 0 is open. ShowQuestArrow then points it at the first item.
		if (tabIndex != 0)
		{
			if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.FreeGameSpeedUse)
			{
				SelectArrow.Instance.DoShow(tabButton[0].gameObject, 300);
			}
		}
		else
		{
			if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.FreeGameSpeedUse)
			{
				SelectArrow.Instance.DoHide();
			}
		}

		for (int i = 0; i < tabSprite.Length; i++)
		{
			if (tabIndex == i)
			{
				tabSprite[i].spriteName = "tab_on";
			}
			else
			{
				tabSprite[i].spriteName = "tab_off";
			}
			// Copying the chosen sprite into normalSprite makes the button show the same sprite in
			// its normal state.
			tabButton[i].normalSprite = tabSprite[i].spriteName;
		}

		Util.DestroyChild(grid.gameObject, true);
		// Cancels an AddItem still pending from an earlier tab change, so quick switching fills
		// the grid only once, for the last tab.
		CancelInvoke();
		Invoke("AddItem", 0.1f);
	}

	private void AddItem()
	{
		storeItem.Clear();

		// The tab index is cast straight to eStoreType, so the tab order must match that enum's
		// values.
		List<StoreInfo> itemList = Singleton<DataManager>.Instance.userData.storeData.GetItemList((eStoreType)tabIndex);

		for (int i = 0; i < itemList.Count; i++)
		{
			// Skips entries that fail CanPurchase. Without the purchased app version, PaidSpeed2X
			// is skipped too.
			if (itemList[i].CanPurchase() == false) continue;

			if (!AppInfo.PURCHASED_VERSION)
			{
				if (itemList[i].GetStoreItemID() == eStoreItemID.PaidSpeed2X) continue;
			}

			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StoreItem");
			go.transform.SetParent(grid.transform);
			go.transform.localScale = new Vector3(1, 1, 1);
			go.transform.localPosition = Vector3.zero;

			StoreItem item = go.GetComponent<StoreItem>();
			item.Init(itemList[i]);
			storeItem.Add(item);
		}

		ShowQuestArrow();
		ResetView();
	}

	public void ShowQuestArrow()
	{
		if (tabIndex == 0)
		{
			if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.FreeGameSpeedUse)
			{
				// Points at the first listed item, which is the first purchasable entry of tab 0.
				SelectArrow.Instance.DoShow(storeItem[0].button.gameObject, 300);
			}
		}
	}

	private void ResetView()
	{
		grid.Reposition();

		// Sets a fixed panel position and clip offset, so every tab opens at the same scroll
		// offset before the panel size is recalculated.
		panel.transform.localPosition = new Vector3(0.0f, -104.15f, 0.0f);
		panel.clipOffset = new Vector2(0.0f, -200.7f);

		Util.SetPanelSize(panel);

		if (springPanel == null)
		{
			springPanel = panel.transform.transform.GetComponent<SpringPanel>();
		}

		if (springPanel != null)
		{
			// Stops any running spring and sets its target to the new position, so it does not
			// pull the panel back to the old scroll position.
			springPanel.StopAllCoroutines();
			springPanel.target = panel.transform.localPosition;
		}
	}

	public void UpdateItem()
	{
		for (int i = 0; i < storeItem.Count; i++)
		{
			StoreItem item = storeItem[i];
			item.UpdateTitle();
			// Hides items whose CanBuy is false, then repositions the grid to lay out the rest.
			item.SetActive(item.CanBuy());
		}

		grid.Reposition();
	}

	/// <summary>
	/// OnClick_Tab1 through OnClick_Tab5 map to tab indices 0 through 4.
	/// </summary>
	public void OnClick_Tab1()
	{
		SoundManager.PlayButtonClick();
		ShowTab(0);
	}

	public void OnClick_Tab2()
	{
		SoundManager.PlayButtonClick();
		ShowTab(1);
	}

	public void OnClick_Tab3()
	{
		SoundManager.PlayButtonClick();
		ShowTab(2);
	}

	public void OnClick_Tab4()
	{
		SoundManager.PlayButtonClick();
		ShowTab(3);
	}

	public void OnClick_Tab5()
	{
		SoundManager.PlayButtonClick();
		ShowTab(4);
	}
}
