/*
 * Runs a two-tab menu that switches between a dungeon panel and a PvP panel, and keeps the top
 * asset bar, the ticket widget and the tutorial arrows in step with the selected tab.
 * currentTabIndex is the shared state. ShowTab sets it and saves it under the "PvPTabIndex"
 * PlayerPrefs key, while GetTicketAssetType, UpdateTicketInfo, OnClick_Ticket and ShowQuestArrow
 * read it. Init has to run first, because BattleUpdate does nothing until it has.
 */
using UnityEngine;

public class PvPUI : SingletonMono_Destroyable<PvPUI>, iMenu, iMessageBox
{
	public GameObject main;
	public GameObject top;

	public SelectDungeonLevel selectDungeonLevel;

	public DungeonMenu dungeon;
	public PvPMenu pvp;

	public UIButton[] tabButton;
	public UILabel[] tabLabel;
	public UISprite[] tabSprite;
	public UISprite ticketIcon;
	public UISprite ticketIconProgress;
	public UILabel ticketCreateTime;
	public GameObject ticketObject;

	/// <summary>
	/// Index 0 is the dungeon tab. Any other value counts as the PvP tab for ticket purposes.
	/// </summary>
	private int currentTabIndex;
	private bool inited = false;

	public void Init()
	{
		dungeon.Init();
		pvp.Init();

		tabLabel[0].text = Locale.Text("던전");
		tabLabel[1].text = "PvP";

		inited = true;
	}

	/// <summary>
	/// Called from outside every frame. It returns early before Init or while main is hidden, and
	/// otherwise forwards to the PvP panel.
	/// </summary>
	public void BattleUpdate()
	{
		if (!inited)
			return;

		if (main.activeSelf == false)
			return;

		pvp.BattleUpdate();

		// Ticket progress is refreshed only on every 20th frame, which at 60 frames per second is
		// three refreshes a second.
		if (Time.frameCount % 20 == 0)
		{
			UpdateTicketInfo();
		}
	}

	private void UpdateTicketInfo()
	{
		ticketIconProgress.fillAmount = Singleton<DataManager>.Instance.userData.userSaveData.GetProgressToCreateTicket(GetTicketAssetType());
		ticketCreateTime.text = Singleton<DataManager>.Instance.userData.userSaveData.GetRemainTimeToCreateTicket(GetTicketAssetType());
	}

	/// <summary>
	/// Maps the tab to its ticket: index 0 gives DungeonTicket, and every other index gives
	/// PvPTicket.
	/// </summary>
	private Server20.eAssetType GetTicketAssetType()
	{
		if(currentTabIndex == 0)
			return Server20.eAssetType.DungeonTicket;

		return Server20.eAssetType.PvPTicket;
	}

	public void Show(bool reload = false)
	{
		main.SetActive(true);
		top.SetActive(true);

		// Restores the last tab chosen, defaulting to 0 the first time.
		ShowTab(PlayerPrefs.GetInt("PvPTabIndex", 0));
	}

	public void Hide()
	{
		main.SetActive(false);
	}

	public void ShowTab(int tabIndex)
	{
		// Puts the ticket widget back in the place ShowSelectDungeonLevel moves it away from.
		ticketObject.transform.localPosition = new Vector3(292.71f, 2.879639f);

		currentTabIndex = tabIndex;
		PlayerPrefs.SetInt("PvPTabIndex", currentTabIndex);

		// Loops over tabLabel's length but also indexes tabSprite and tabButton, so all three
		// arrays must be the same length.
		for (int i = 0; i < tabLabel.Length; i++)
		{
			if (i == tabIndex)
			{
				tabSprite[i].spriteName = "tab_on";
			}
			else
			{
				tabSprite[i].spriteName = "tab_off";
			}

			// Copies the chosen sprite into the button's normal sprite, so the button keeps it as
			// its resting look.
			tabButton[i].normalSprite = tabSprite[i].spriteName;
		}

		// Both panels are turned off first, so an index other than 0 or 1 leaves both hidden.
		dungeon.gameObject.SetActive(false);
		pvp.gameObject.SetActive(false);

		if (tabIndex == 0)
		{
			dungeon.gameObject.SetActive(true);
		}
		else if (tabIndex == 1)
		{
			pvp.gameObject.SetActive(true);
            pvp.ResetView();
		}

		// Clears the top asset bar and rebuilds it for the tab. The dungeon tab gets three items,
		// each set to quality B, plus the dungeon ticket. Otherwise the bar gets the PvP ticket
		// and honor points.
		if (tabIndex == 0)
		{
			ticketIcon.spriteName = "dungeon_ticket";

			SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();

			ItemInfo metalItem = Singleton<ItemData>.Instance.GetItem(Server20.eItemID.StrangeEgg);
			metalItem.itemQuality = Server20.eItemQuality.B;

			ItemInfo uniqueItem = Singleton<ItemData>.Instance.GetItem(Server20.eItemID.DragonTeeth);
			uniqueItem.itemQuality = Server20.eItemQuality.B;

			ItemInfo specialItem = Singleton<ItemData>.Instance.GetItem(Server20.eItemID.EvilEssence);
			specialItem.itemQuality = Server20.eItemQuality.B;

			SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(metalItem, uniqueItem, specialItem);
			SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(Server20.eAssetType.DungeonTicket);
		}
		else
		{
			ticketIcon.spriteName = "pvp_ticket";

			SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();
			SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(Server20.eAssetType.PvPTicket, Server20.eAssetType.HonorPoint);
		}

		// Runs after currentTabIndex is set, so the progress shown belongs to the new tab's ticket
		// type.
		UpdateTicketInfo();

		// Shows a tutorial hint that points across tabs. On the dungeon tab with mission
		// BeginnerPvP the arrow targets the PvP tab; on the PvP tab with DungeonClear it targets
		// the dungeon tab.
		if (currentTabIndex == 0)
		{
			if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.BeginnerPvP)
			{
				SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(tabSprite[1].gameObject, 300);
			}
		}
		else
		{
			if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.DungeonClear)
			{
				SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(tabSprite[0].gameObject, 300);
			}
		}

        ShowQuestArrow();
	}

    public void ShowQuestArrow()
    {
        if (currentTabIndex == 0)
        {
            dungeon.ShowQuestArrow();
        }
        else
        {
            pvp.ShowQuestArrow();
        }
    }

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

	/// <summary>
	/// Replaces the dungeon list with the level picker for dungeonInfo. It hides the top bar and
	/// moves the ticket widget to a second position until ShowTab restores it.
	/// </summary>
	public void ShowSelectDungeonLevel(DungeonInfo dungeonInfo)
	{
		top.SetActive(false);
		dungeon.gameObject.SetActive(false);
		selectDungeonLevel.Show(dungeonInfo);

		ticketObject.transform.localPosition = new Vector3(230.94f, 2.879639f);
	}

	public void OnClick_Ticket()
	{
		SoundManager.PlayButtonClick();

		// Defaults to the PvP ticket and switches only for tab 0, matching GetTicketAssetType.
		Server20.eAssetType type = Server20.eAssetType.PvPTicket;
		if (currentTabIndex == 0)
			type = Server20.eAssetType.DungeonTicket;

		// The tooltip shows the ticket name as a coloured line, followed by the amount held over
		// the maximum ticket count.
		SingletonMono_Destroyable<ToolTip>.Instance.Show(ticketIcon.gameObject, string.Format("[FFEBABFF]{0}[-]\r\n보유량: {1}/{2}", Util.GetAssetString(type), Singleton<DataManager>.Instance.GetAssetAmount(type), Singleton<DataManager>.Instance.userData.userSaveData.GetMaxTicketCount(type)), ePosDirection.Auto, false);
	}

	public void OnClick_BattleLog()
	{
		SoundManager.PlayButtonClick();

		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.BattleLog);
	}

	public void OnClick_PvPReward()
	{
		SoundManager.PlayButtonClick();

		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.PvPReward);
	}

	public void OnClick_PvPRanking()
	{
		SoundManager.PlayButtonClick();

		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.Ranking);
	}

	public void OnClick_UserInfo()
	{
		SoundManager.PlayButtonClick();

		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.ShowUserInfo, Singleton<DataManager>.Instance.GetUserID());
	}

	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
	}
}
