/*
 * Shows one mission row with its title, state label, reward icons and a collect button, and grants
 * that mission's rewards when the button is pressed. Init fills the row from a MissionInfo and
 * calls UpdateInfo. OnClick_GetReward adds item rewards to the inventory first and applies other
 * asset types afterwards, then marks the mission collected and refreshes the owning Mission
 * screen. If the inventory is full partway through, already-granted items are removed from the
 * reward list and the row is rebuilt, so a later attempt does not grant them again.
 */
using UnityEngine;

using Server20;

public class MissionItem : MonoBehaviour
{
	public UILabel progressTitle;
	public UILabel title;
	public UISprite frame;
    public UIGrid grid;
    public MailBoxAssetItem[] reward;
	public UILabel buttonLabel;
	public UIButton buttonGet;
	public GameObject buttonObject;

	/// <summary>
	/// Owning list screen, used to refresh the list, reposition its grid and flag the current
	/// mission as rewardable.
	/// </summary>
	Mission missionUI = null;

    MissionInfo mission;

    public void Init(Mission missionUI, MissionInfo mission)
    {
        this.missionUI = missionUI;
        this.mission = mission;
        buttonGet.isEnabled = CanGetReward();
		// The title narrows as the reward count grows (one, two, or any other count including
		// zero), leaving room for the reward icons.
		if(mission.GetReward().Count == 1)
		{
			title.width = 376;
		}
		else if(mission.GetReward().Count == 2)
		{
			title.width = 307;
		}
		else
		{
			title.width = 239;
		}

		title.text = mission.GetTitle();
		buttonLabel.text = Locale.Text("받기");

		UpdateInfo();

		// Every slot is hidden first so that slots left over from a longer reward list stay
		// hidden; reward must have at least as many slots as GetReward().Count.
		for(int i = 0; i < reward.Length; ++i)
		{
			reward[i].SetActive(false);
		}

		for(int i = 0; i < mission.GetReward().Count; ++i)
		{
			AssetInfoClass assetInfo = mission.GetReward()[i];
			// A null entry leaves its slot hidden, and grid.Reposition then lays out only the
			// active icons.
			if(assetInfo == null)
				continue;

			reward[i].SetActive(true);
			reward[i].Init(assetInfo);
		}

		grid.Reposition();
    }

    public MissionInfo GetMissionInfo()
    {
        return mission;
    }
    /// <summary>
    /// True only after the mission is completed and before its reward is collected; setting
    /// getReward in OnClick_GetReward turns it false.
    /// </summary>
    public bool CanGetReward()
    {
        return mission.completed && mission.getReward == false;
    }

	public void UpdateInfo()
	{
		// Only the manager's current mission gets the in-progress label and tinted frame; every
		// other row shows waiting with a white frame.
		if(MissionManager.Instance.GetCurrentMissionID() == mission.GetMissionID())
		{
			progressTitle.text = string.Format("[{0}]", Locale.Text("진행중"));
			frame.color = Util.ToColor(255, 229, 122, 181);
		}
		else
		{
			progressTitle.text = string.Format("[{0}]", Locale.Text("대기중"));
			frame.color = Color.white;
		}

        buttonGet.isEnabled = CanGetReward();
	}

	public void OnClick_GetReward()
	{
		SoundManager.PlayButtonClick();
        //에셋 추가 해줌
        for (int i = 0; i < mission.GetReward().Count; ++i)
        {
            AssetInfoClass assetInfo = mission.GetReward()[i];

            if (assetInfo == null || assetInfo.assetType != eAssetType.Item)
                continue;

            // Checked before each item entry. With rewards [ItemA, Gold, ItemB] and a full
            // inventory at i = 2, RemoveGrantedItems(2) removes only ItemA, leaving [Gold, ItemB]
            // to be collected later.
            if (SingletonMono_Destroyable<InventoryManager>.Instance.IsFullInventory())
            {
                //여유공간이 충분하지 않음.
                SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
                RemoveGrantedItems(i);
                return;
            }


            ItemInfo item = Singleton<ItemData>.Instance.GetItem(assetInfo.itemID);
            item.itemQuality = assetInfo.itemQuility;
            if (item.canStack)
            {
                // Stackable rewards add the same item once per unit of amount.
                for (int j = 0; j < assetInfo.amount; ++j)
                {
                    SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(item);
                }
            }
            else if (assetInfo.amount == 1)
            {
                item.reinforceLevel = assetInfo.reinforce;
                item.SetData();

                SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(item);
            }
            else //장비라서 겹쳐질 수 없는 것은 하나씩 추가
            {
               
                // Every copy needs its own slot, so the whole amount is refused up front: amount 3
                // with 2 empty slots stops here without adding any copy.
                if (SingletonMono_Destroyable<InventoryManager>.Instance.GetEmptySlotCount() < assetInfo.amount)
                {
                    //여유공간이 충분하지 않음.
                    SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, eToastMessage.FullInventory);
                    RemoveGrantedItems(i);
                    return;
                }

                for (int j = 0; j < assetInfo.amount; ++j)
                {
                    if (assetInfo.itemQuility != eItemQuality.Nothing)
                    {
                        // Each copy is fetched fresh from ItemData, with the quality overload
                        // unless the quality is Nothing.
                        item = Singleton<ItemData>.Instance.GetItem(assetInfo.itemID, assetInfo.itemQuility);
                    }
                    else
                    {
                        item = Singleton<ItemData>.Instance.GetItem(assetInfo.itemID);
                    }

                    SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(item);
                }
            }
        }

        for (int i = 0; i < mission.GetReward().Count; ++i )
        {
            AssetInfoClass assetInfo = mission.GetReward()[i];
            if (assetInfo == null || assetInfo.assetType == eAssetType.Item)
                continue;

            Singleton<DataManager>.Instance.UpdateAsset(assetInfo.assetType, assetInfo.amount);
        }
        
        // Marking the reward as collected and disabling the button blocks a second grant from this
        // row.
        mission.getReward = true;
		buttonGet.isEnabled = false;
		SingletonMono_Destroyable<Toast>.Instance.Show( eToastType.CenterMessage, Locale.Text("보상을 받았습니다."));
		MissionManager.Instance.UpdateInfo();
		missionUI.UpdateMissionList();

        //보상 받았을때 미션 자동 진행 체크 
        eMissionID currentMission = MissionManager.Instance.GetCurrentMissionID();

        if (currentMission == eMissionID.AutoEquipItem ||
            currentMission == eMissionID.ItemExtract ||
            currentMission == eMissionID.RuneEquip ||
            currentMission == eMissionID.ItemReinforce)
        {
            InventoryUI.Instance.ShowQuestArrow();
        }
        else if (currentMission == eMissionID.SetQuestAuto ||
            currentMission == eMissionID.ReQuestOpen ||
            currentMission == eMissionID.ReSetQuestAuto)
        {
            QuestUI.Instance.ShowQuestArrow();
        }
        else if (currentMission == eMissionID.HeroLevelUp ||
            currentMission == eMissionID.HeroAutoLevelUp ||
            currentMission == eMissionID.HeroPurchase ||
            currentMission == eMissionID.Rebirth ||
            currentMission == eMissionID.HeroReinforce ||
            currentMission == eMissionID.HeroPromote ||
            currentMission == eMissionID.HeroSkillLevelUp ||
            currentMission == eMissionID.HeroFormation)
        {
            // The arrow goes to whichever hero panel is open; if neither is shown, no arrow
            // appears.
            if (HeroUI.Instance.IsShow())
            {
                HeroUI.Instance.ShowQuestArrow();
            }
            else if(HeroUI.Instance.heroInfoUI.IsShow())
            {
                HeroUI.Instance.heroInfoUI.ShowQuestArrow();
                HeroUI.Instance.heroInfoUI.skillList.ShowQuestArrow();
            }
        }
        else if (currentMission == eMissionID.ArtifactAllocate ||
            currentMission == eMissionID.ArtifactPurchase)
        {
            ArtifactUI.Instance.ShowQuestArrow();
        }
        else if (currentMission == eMissionID.StageClear)
        {
            // A StageClear mission is completed at once if the highest cleared stage is already 30
            // or more, so it becomes rewardable without more play.
            if (Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() >= 30)
            {
                MissionManager.Instance.SetCompleteCurrentMission(false);
                missionUI.SetCurrentMissionCanReward();
            }
        }
        else if (currentMission == eMissionID.MissionAllClear)
        {
            MissionManager.Instance.SetCompleteCurrentMission(false);
            missionUI.SetCurrentMissionCanReward();
        }

		// The collected row hides itself, and the parent grid is repositioned to close the gap.
		gameObject.SetActive(false);
		missionUI.grid.Reposition();
    }

    //보상에서 이미 받은 아이템은 빼서 다시 받지 않게 함
    private void RemoveGrantedItems(int count)
    {
        // Walks backward so that RemoveAt does not shift the indices still to be visited; only
        // item entries before count are removed, because only those were granted.
        for (int k = count - 1; k >= 0; --k)
        {
            if (mission.GetReward()[k] != null && mission.GetReward()[k].assetType == eAssetType.Item)
                mission.GetReward().RemoveAt(k);
        }
        // Rebuilds the row so the icons match the shortened reward list.
        Init(missionUI, mission);
    }
}
