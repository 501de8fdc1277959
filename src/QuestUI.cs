/*
 * Builds and manages the scrolling list of QuestItem rows and the panel for buying automatic
 * running of one quest at a time. Init schedules AddQuest, which creates a row for each entry in
 * the user's quest list and picks nextAutoQuestItem. That field is the shared target read by
 * UpdateButton, both purchase handlers and UpdateAutoQuestInfo. After a purchase, the next row
 * that is not yet automatic becomes the target. Rows call back into HideOtherButton and UpdateAll,
 * so one row's action can refresh or hide controls on all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestUI : SingletonMono_Destroyable<QuestUI>, iMenu, iMessageBox
{
	public GameObject main;
	public UIPanel panel;
	public UIGrid grid;

	public UISprite questIcon;
	public UILabel questInfo;
	public UILabel questTitle;
	public UILabel[] assetAmount;
	public UILabel[] assetLabel;
    public UIButton[] assetButton;
    public UIButton[] button;

    public UISprite activeFrame;
    /// <summary>
    /// Cached on the first ResetView from the panel's transform. It stays null if the panel has no
    /// SpringPanel.
    /// </summary>
    private SpringPanel springPanel;

	private bool inited = false;
    /// <summary>
    /// The row whose quest the jewel and silver auto buttons buy. It is null until AddQuest runs,
    /// and it can become null again once every quest is automatic.
    /// </summary>
    private QuestItem nextAutoQuestItem;
    private List<QuestItem> questItemList = new List<QuestItem>();

    public void Init()
	{
		questInfo.text = Locale.Text("퀘스트 자동 실행");

		assetLabel[0].text = Locale.Text("자동 퀘스트");
		assetLabel[1].text = Locale.Text("자동 퀘스트");

		// Rows are built only on the first Init. Later calls just reset the labels and the
		// buttons.
		if (!inited)
		{
			inited = true;

			Util.DestroyChild(grid.gameObject, true);

			// AddQuest is invoked by name a tenth of a second later, so renaming it breaks this
			// call without a compile error. The list stays empty until then.
			Invoke("AddQuest", 0.1f);
		}

        UpdateButton();
	}

    public void BattleUpdate()
    {
        // Button affordability is re-evaluated on every 60th frame.
        if (Time.frameCount % 60 == 0)
        {
            UpdateButton();
        }
    }

    private void UpdateButton()
    {
        if (nextAutoQuestItem == null)
            return;

        // Each purchase button is enabled only when its currency covers the target quest's price.
        assetButton[0].isEnabled = Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Jewel, nextAutoQuestItem.GetQuestInfo().GetAutoQuestJewelAmount());
        assetButton[1].isEnabled = Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, nextAutoQuestItem.GetQuestInfo().GetAutoQuestSilverAmount());

        // Flags every row that directly follows an open row as the next quest, and never clears a
        // flag. For rows that are open, closed, closed, only the second row is flagged, so the
        // first closed quest after the open ones can be opened.
        bool next = false;
        for (int i = 0; i < this.questItemList.Count; i++)
        {
            QuestItem item = this.questItemList[i];

            if (next)
            {
                item.SetIsNextQuest(true);
                next = false;
            }

            if (item.GetQuestInfo().isOpen == true)
            {
                next = true;
            }
            else
            {
                next = false;
            }
        }
    }

	public void Show(bool reload = false)
	{
		main.SetActive(true);

		SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();
		SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(Server20.eAssetType.Silver);

        // Passing null excludes no row, so every row's extra button is hidden.
        HideOtherButton(null);

        ShowQuestArrow();
        UpdateButton();

        for (int i = 0; i < questItemList.Count; i++)
        {
            QuestItem item = questItemList[i];
            item.UpdateInfo();
        }
	}

    /// <summary>
    /// Shows tutorial arrows only while the menu is visible. The auto missions point at the auto
    /// panel's frame. Mission ID 0 or ReQuestOpen points at the first closed quest row and stops
    /// there.
    /// </summary>
    public void ShowQuestArrow()
    {
        if (main.activeSelf == false)
            return;

        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.SetQuestAuto ||
            SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ReSetQuestAuto)
        {
            SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(activeFrame.gameObject, 300);
        }

        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == 0 ||
            SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ReQuestOpen)
        {
            for (int i = 0; i < questItemList.Count; i++)
            {
                QuestItem item = questItemList[i];

                if (item.GetQuestInfo().isOpen == false)
                {
                    SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(item.activeFrame.gameObject, 300);
                    item.SetActiveFrame(true);
                    return;
                }
            }
        }
        else
        {
            SetDeactiveFrame();
        }
    }

    public void SetDeactiveFrame()
    {
    }

	public void Hide()
	{
		main.SetActive(false);
	}

	private void AddQuest()
	{
		// Creates one row for each quest, in list order. Each row is parented under the grid at
		// unit scale and zero position, and ResetView lays them out later.
		List<QuestInfo> questList = Singleton<DataManager>.Instance.userData.questData.questList;

		for (int i = 0; i < questList.Count; i++)
		{
			QuestInfo quest = questList[i];

			GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "QuestItem");
			go.transform.SetParent(grid.transform);
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = Vector3.zero;

			QuestItem item = go.GetComponent<QuestItem>();
			item.Init(quest);
            this.questItemList.Add(item);
        }

        // 다음 미션 고르기
        for (int i = 0; i < this.questItemList.Count; i++)
        {
            // The first choice is the first open quest that is not yet automatic.
            QuestItem item = this.questItemList[i];
            
            if (this.nextAutoQuestItem == null)
            {
                if (item.GetQuestInfo().isOpen == true && item.GetQuestInfo().isAuto == false)
                {
                    this.nextAutoQuestItem = item;
                    break;
                }
            }
        }

        // If no row qualifies, the first closed quest is chosen instead. When every quest is open
        // and automatic, the target stays null.
        if (this.nextAutoQuestItem == null)
        {
            for (int i = 0; i < this.questItemList.Count; i++)
            {
                QuestItem item = this.questItemList[i];

                if (this.nextAutoQuestItem == null)
                {
                    if (item.GetQuestInfo().isOpen == false)
                    {
                        this.nextAutoQuestItem = item;
                        break;
                    }
                }
            }
        }

        if (this.nextAutoQuestItem != null)
        {
            UpdateAutoQuestInfo(this.nextAutoQuestItem);
        }

		ResetView();
	}

	/// <summary>
	/// Lays out the grid and scrolls back to the top. Stopping the SpringPanel and retargeting it
	/// at the new position keeps an unfinished spring animation from pulling the panel back to its
	/// old offset.
	/// </summary>
	private void ResetView()
	{
		grid.Reposition();
		panel.transform.localPosition = new Vector3(0, 0);
        panel.clipOffset = new Vector2(0, -255.18f);

        Util.SetPanelSize(panel);

        if (springPanel == null)
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }

        if (springPanel != null)
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
	}

    /// <summary>
    /// Makes autoQuestItem the only row flagged as next and fills the auto panel with its icon,
    /// title and two prices. The UpdateButton call at the end then flags again every row that
    /// follows an open row.
    /// </summary>
    public void UpdateAutoQuestInfo(QuestItem autoQuestItem)
	{
        this.nextAutoQuestItem = autoQuestItem;

        for (int i = 0; i < questItemList.Count; i++)
        {
            QuestItem item = questItemList[i];
            
            if (item == autoQuestItem)
                item.SetIsNextQuest(true);
            else
                item.SetIsNextQuest(false);
        }
        
		QuestInfo quest = autoQuestItem.GetQuestInfo();

		questIcon.spriteName = quest.icon;
        questTitle.text = quest.title;
        assetAmount[0].text = quest.GetAutoQuestJewelAmount().ToAbbFormat();
        assetAmount[1].text = quest.GetAutoQuestSilverAmount().ToAbbFormat();

        UpdateButton();
	}

	public void OnClick_AutoQuestJewel()
	{
		SoundManager.PlayButtonClick();

        DoSetAutoQuest(Server20.eAssetType.Jewel, nextAutoQuestItem.GetQuestInfo().GetAutoQuestJewelAmount());
	}

	public void OnClick_AutoQuestGold()
	{
		SoundManager.PlayButtonClick();

        DoSetAutoQuest(Server20.eAssetType.Silver, nextAutoQuestItem.GetQuestInfo().GetAutoQuestSilverAmount());
    }

    private void DoSetAutoQuest(Server20.eAssetType asset, long amount)
    {
        // Any extra buttons still showing on rows are hidden first.
        HideAllButton();

        // A purchase needs the target quest to be open; a closed quest gets a toast instead. If
        // the balance is short, the not-enough-asset box opens and nothing is charged.
        if (this.nextAutoQuestItem.GetQuestInfo().isOpen)
        {
            if (Singleton<DataManager>.Instance.IsEnoughAsset(asset, amount))
            {
                Singleton<DataManager>.Instance.UpdateAsset(asset, -amount);
                this.nextAutoQuestItem.SetAuto();

                // Unlike the choice in AddQuest, the next target here is the first non-automatic
                // row in list order, whether it is open or closed.
                this.nextAutoQuestItem = GetNextAutoQuest();
                if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.SetQuestAuto ||
                    SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ReSetQuestAuto)
                {
                    SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
                    SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
                }

                // When no quest is left to automate, both entries of the button array are switched
                // off.
                if (this.nextAutoQuestItem == null)
                {
                    this.button[0].isEnabled = false;
                    this.button[1].isEnabled = false;
                }
                else
                {
                    UpdateAutoQuestInfo(this.nextAutoQuestItem);
                }
            }
            else
            {
                SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, asset, amount, true);
            }
        }
        else
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("퀘스트를 먼저 오픈해주세요."), string.Empty);
        }
    }

    /// <summary>
    /// Returns the first row whose quest is not automatic, or null if every quest is.
    /// </summary>
    private QuestItem GetNextAutoQuest()
    {
        for (int i = 0; i < this.questItemList.Count; i++)
        {
            QuestItem questItem = this.questItemList[i];

            if (questItem.GetQuestInfo().isAuto)
                continue;

            return questItem;
        }

        return null;
    }

	public void HideOtherButton(QuestItem excludeItem)
	{
		for(int i=0; i<this.questItemList.Count; i++)
        {
            QuestItem item = this.questItemList[i];

            if(item == excludeItem)
                continue;

			item.HideOtherButton();
        }
	}
    public void HideAllButton()
    {
        for (int i = 0; i < this.questItemList.Count; i++)
        {
            QuestItem item = this.questItemList[i];
            item.HideOtherButton();
        }
    }

    /// <summary>
    /// Needs at least one row, because it always targets the first row; an empty list throws.
    /// </summary>
    public void ResetQuest()
    {
        UpdateAll();
        UpdateAutoQuestInfo(this.questItemList[0]);
    }

    public void UpdateAll()
    {
        for (int i = 0; i < questItemList.Count; i++)
        {
            QuestItem item = questItemList[i];
            item.UpdateInfo();
        }
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
