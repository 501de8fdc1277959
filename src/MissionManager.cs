/*
 * Drives the mission bar. It reads the current mission from the user data, shows its icon and
 * title, points a main-menu arrow at the matching menu and starts guide steps. Update pulses the
 * icon back and forth on a curve: the icon's alpha fades while the mission is open, and its scale
 * pulses once it is completed. Tapping the bar opens either the reward box (Mission type, with
 * this object as caller, so OnResult comes back here) or the menu the mission belongs to.
 * SetCompleteCurrentMission marks the mission done and refreshes the bar and guide after short
 * delays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Server20;

public class MissionManager : SingletonMono_Destroyable<MissionManager>, iMessageBox {

    public UISprite icon;
    public UILabel title;
    /// <summary>
    /// Maps normalised time 0..1 to the pulse value used for alpha or scale.
    /// </summary>
    public AnimationCurve curve;

    /// <summary>
    /// Root of the bar; it is shown only when a current mission exists.
    /// </summary>
    public GameObject main;
    
    /// <summary>
    /// Null once no mission remains, which hides the bar and stops the animation.
    /// </summary>
    MissionInfo currentMission;

    /// <summary>
    /// inverseEffect chooses whether the curve runs forward or backward. sumTime is the time
    /// elapsed in the current half of the pulse and is reset at each flip and on every UpdateInfo.
    /// </summary>
    bool inverseEffect;
    float sumTime;
    const float ANI_TIME = 0.5f;
    const float SCALE_ANI_TIME = 0.4f;

    // Use this for initialization
    public void Init () {

        // UpdateInfo must run first, because the guide and the bar's visibility both depend on
        // currentMission.
        UpdateInfo();
        ShowQuestGuide();

        if (currentMission != null)
            main.SetActive(true);

    }

    public void Hide()
    {
        main.SetActive(false);
    }

    float v;

    // Update is called once per frame
    void Update () {

        // The animation freezes while the game is paused.
        if (currentMission == null)
            return;

        if (GameManager.Instance.IsPause())
            return;

        // A completed mission pulses faster: 0.4 s per half against 0.5 s for an open one.
        if (currentMission.completed)
            time = SCALE_ANI_TIME;
        else
            time = ANI_TIME;

        if (!inverseEffect)
        {
            // Forward half: the curve is sampled from 0 to 1. For example, 0.25 s into a 0.5 s
            // half samples curve(0.5).
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0.0f, time);
            v = curve.Evaluate(sumTime / time);
        }
        else
        {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0.0f, time);
            // Backward half: the curve is sampled from 1 down to 0, so the two halves together
            // make a ping-pong.
            v = curve.Evaluate((time-sumTime) / time);
        }

        if (currentMission.completed)
        {
            // Scale grows by a tenth of the curve value; a value of 1 gives 1.1.
            float scale = 1 + v * 0.1f;
            icon.transform.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            // An open mission fades the icon's alpha instead of scaling it.
            icon.color = new Color(1, 1, 1, v);
        }

        // At the end of each half the direction flips and the timer restarts.
        if (sumTime >= time)
        {
            inverseEffect = !inverseEffect;
            sumTime = 0;
        }

    }
    
    /// <summary>
    /// Set every frame from the completed flag, so switching state changes the half length right
    /// away.
    /// </summary>
    float time;

    public void UpdateInfo()
    {
        // Re-reads the mission and rebuilds the bar. The completed and open branches both reset
        // the pulse state so the new animation starts from zero.
        currentMission = Singleton<DataManager>.Instance.userData.missionData.GetCurrentMission();

        // No mission left: the arrow and the bar are hidden.
        if (currentMission == null)
        {
            SelectArrow.Instance.DoHide();
            HideMissionBar();
            return;
        }

        // Completed: the reward sprite is shown at 19x33 and the title gets a localized tag in
        // brackets in front of it.
        if (currentMission.completed)
        {
            SelectArrow.Instance.DoHide();

            icon.color = Color.white;
            icon.spriteName = "quest_reward";
            icon.width = 19;
            icon.height = 33;
            inverseEffect = false;
            sumTime = 0;
            icon.transform.localScale = Vector3.one;

            title.text = String.Format("[{0}] {1}", Locale.Text("완료"), currentMission.GetTitle());
            title.UpdateNGUIText();

            title.UpdateAnchors();
            icon.UpdateAnchors();
        }
        else
        {
            //  아이콘 갱신을 헤뷰미션스프라이트의 스프라이트를 갱신해 주어야 한다
            icon.spriteName = "quest";
            // Open mission: the quest sprite is shown at 14x34.
            icon.width  = 14;
            icon.height = 34;
            inverseEffect = false;
            sumTime = 0;
            icon.transform.localScale = Vector3.one;

            title.text = currentMission.GetTitle();

            //  영웅승급을했을경우 강제로 미션 완료처리
            if (currentMission.GetMissionID() == eMissionID.HeroPromote)
            {
                // A HeroPromote mission counts as already done when any character has a
                // reinforceLevel above 1.
                List<UserCharacterInfo> list = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllCharacterList();

                for(int i=0;i<list.Count;i++)
                {
                    UserCharacterInfo info = list[i];

                    if (info.reinforceLevel > 1)
                    {
                        // SetCompleteCurrentMission calls UpdateInfo again after 0.1 s, which then
                        // takes the completed branch, so this pass stops here.
                        SetCompleteCurrentMission();
                        return;
                    }
                }
            }

            //  전설의PVP 달성 했다면 강제로 미션 완료
            if (currentMission.GetMissionID() == eMissionID.BeginnerPvP)
            {
                // A BeginnerPvP mission counts as already done once the highest cleared stage
                // level reaches 300.
                int maxClearedWorldLevel = Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel();
                if (maxClearedWorldLevel >= 300)
                {
                    SetCompleteCurrentMission();
                    return;
                }
            }

            // The arrow points at the menu for the mission's group. OnClick_Item opens menus with
            // the same grouping, so the two switches must be kept in step. IDs not listed, such as
            // StageClear, get no arrow.
            switch (currentMission.GetMissionID())
            {
                case eMissionID.QuestOpen:
                case eMissionID.SetQuestAuto:
                case eMissionID.ReQuestOpen:
                case eMissionID.ReSetQuestAuto:
                    MainMenu.Instance.ShowArrow(eMainManu.Quest);
                    break;

                case eMissionID.HeroLevelUp:
                case eMissionID.Rebirth:
                case eMissionID.HeroReinforce:
                case eMissionID.HeroSkillLevelUp:
                case eMissionID.HeroPromote:
                case eMissionID.HeroPurchase:
                case eMissionID.HeroFormation:
                case eMissionID.HeroAutoLevelUp:
                    MainMenu.Instance.ShowArrow(eMainManu.Hero);
                    break;

                case eMissionID.AutoEquipItem:
                case eMissionID.RuneEquip:
                case eMissionID.ItemExtract:
                case eMissionID.ItemReinforce:
                    MainMenu.Instance.ShowArrow(eMainManu.Inventory);
                    break;

                case eMissionID.DungeonClear:
                case eMissionID.BeginnerPvP:
                    MainMenu.Instance.ShowArrow(eMainManu.PvP);
                    break;

                case eMissionID.ArtifactPurchase:
                case eMissionID.ArtifactAllocate:
                    MainMenu.Instance.ShowArrow(eMainManu.Artifact);
                    break;

                case eMissionID.FreeGameSpeedUse:
                    MainMenu.Instance.ShowArrow(eMainManu.Store);
                    break;

            }
        }
    }

    public void ShowQuestGuide(bool callByTouch)
    {
        if (currentMission == null)
            return;

        // Compares against the mission whose ID value is 0. That mission gets the QuestOpen1 step,
        // and every other mission uses the parameterless overload.
        if (currentMission.GetMissionID() == 0)
        {
            // 웰컴미션일 경우에는 미션 가이드 생략.
            GuideManager.Instance.Show(eGuideStep.QuestOpen1);
        }
        else
        {
            ShowQuestGuide();
        }
    }

    /// <summary>
    /// Only QuestOpen, SetQuestAuto and HeroLevelUp have completion guide steps. For open missions,
    /// QuestOpen, SetQuestAuto, HeroLevelUp and StageClear start a guide, and the remaining cases
    /// do nothing.
    /// </summary>
    public void ShowQuestGuide()
    {
        if (currentMission == null)
            return;

        if (currentMission.completed)
        {
            // 미션 보상을 까먹었을 경우ㅠimportant!!!
            switch(currentMission.GetMissionID())
            {
                case eMissionID.QuestOpen:
                    GuideManager.Instance.Show(eGuideStep.QuestOpenComplete1);
                    break;
                case eMissionID.SetQuestAuto:
                    GuideManager.Instance.Show(eGuideStep.AutoQuestComplete1);
                    break;
                case eMissionID.HeroLevelUp:
                    GuideManager.Instance.Show(eGuideStep.HeroLevelUpComplete1);
                    break;
            }
        }
        else
        {
            switch (currentMission.GetMissionID())
            {
                case eMissionID.QuestOpen:
                    GuideManager.Instance.Show(eGuideStep.Welcome1);
                    break;

                case eMissionID.SetQuestAuto:
                    GuideManager.Instance.Show(eGuideStep.AutoQuest1);
                    break;

                case eMissionID.HeroLevelUp:
                    GuideManager.Instance.Show(eGuideStep.HeroLevelUp1);
                    break;

                case eMissionID.AutoEquipItem:
                    break;

                case eMissionID.RuneEquip:
                    break;

                case eMissionID.ItemExtract:
                    break;

                case eMissionID.ItemReinforce:
                    break;

                case eMissionID.StageClear:
                    GuideManager.Instance.Show(eGuideStep.StageClear1);
                    break;

                case eMissionID.Rebirth:
                    break;

                case eMissionID.HeroReinforce:
                    break;

                case eMissionID.HeroSkillLevelUp:
                    break;

                case eMissionID.HeroPromote:
                    break;

                case eMissionID.HeroPurchase:
                    break;

                case eMissionID.HeroFormation:
                    break;

                case eMissionID.ReQuestOpen:
                    break;

                case eMissionID.ReSetQuestAuto:
                    break;

                case eMissionID.HeroAutoLevelUp:
                    break;

                case eMissionID.DungeonClear:
                    break;

                case eMissionID.ArtifactPurchase:
                    break;

                case eMissionID.ArtifactAllocate:
                    break;

                case eMissionID.FreeGameSpeedUse:
                    break;

                case eMissionID.BeginnerPvP:
                    break;

                case eMissionID.MissionAllClear:
                    break;

                    
            }
        }
    }

    public void OnClick_Item()
    {
        // Taps are ignored while the character inventory is open.
        if (CharacterInventoryUI.Instance.IsShow())
            return;

        SoundManager.PlayButtonClick();

		// currentMission is not null-checked here; this relies on the bar being visible only while
		// a mission exists.
		if (currentMission.completed)
		{
			// 미션 보상을 까먹었을 경우ㅠimportant!!!
            MessageBoxManager.Instance.Show(this, eMessageBoxType.Mission);
		}
		else
		{
			ShowQuestGuide(true);

			// Opens the menu for the mission's group without the arrow, using the same grouping as
			// UpdateInfo.
			switch (currentMission.GetMissionID())
			{
				case eMissionID.QuestOpen:
				case eMissionID.SetQuestAuto:
				case eMissionID.ReQuestOpen:
				case eMissionID.ReSetQuestAuto:
                    MainMenu.Instance.ShowMenu(eMainManu.Quest, false);
					break;
	
				case eMissionID.HeroLevelUp:
				case eMissionID.Rebirth:
				case eMissionID.HeroReinforce:
				case eMissionID.HeroSkillLevelUp:
				case eMissionID.HeroPromote:
				case eMissionID.HeroPurchase:
				case eMissionID.HeroFormation:
				case eMissionID.HeroAutoLevelUp:
                    MainMenu.Instance.ShowMenu(eMainManu.Hero, false);
					break;
	
				case eMissionID.AutoEquipItem:
				case eMissionID.RuneEquip:
				case eMissionID.ItemExtract:
				case eMissionID.ItemReinforce:
                    MainMenu.Instance.ShowMenu(eMainManu.Inventory, false);
					break;

                case eMissionID.DungeonClear:
                case eMissionID.BeginnerPvP:
                    MainMenu.Instance.ShowMenu(eMainManu.PvP, false);
                    break;

                case eMissionID.ArtifactPurchase:
                case eMissionID.ArtifactAllocate:
                    MainMenu.Instance.ShowMenu(eMainManu.Artifact, false);
                    break;

                case eMissionID.FreeGameSpeedUse:
                    MainMenu.Instance.ShowMenu(eMainManu.Store, false);
                    break;
            }
        }
    }
    
    /// <summary>
    /// Returns Max as a sentinel both when there is no mission and when the current one is
    /// completed.
    /// </summary>
    public eMissionID GetCurrentMissionID()
    {
        if (currentMission != null && !currentMission.completed)
            return currentMission.GetMissionID();

        return eMissionID.Max;
    }

    /// <summary>
    /// Needs a current mission. Only the local flag is set to completed.
    /// </summary>
    public void SetCompleteCurrentMission(bool showToolTip = true)
    {
        currentMission.completed = true;

        if (showToolTip)
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("미션을 완료했습니다. 보상을 받으세요."), String.Empty);

        // Both calls are deferred by name: UpdateInfo after 0.1 s and ShowQuestGuide after 0.3 s,
        // so the bar is rebuilt before the guide step is chosen.
        Invoke("UpdateInfo", 0.1f);

        Invoke("ShowQuestGuide", 0.3f);
    }

    /// <summary>
    /// True only when no current mission exists.
    /// </summary>
    public bool CompletedAllMission()
    {
        if (currentMission == null)
        {
            return true;
        }
        
        return false;
    }

    public void HideMissionBar()
    {
        main.SetActive(false);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.Mission)
        {
			// GetCurrentMissionID returns Max for a completed mission, so this fires only when the
			// mission now current is one of these two and still open. Its guide starts 0.5 s after
			// the box has closed.
			if (GetCurrentMissionID() == eMissionID.SetQuestAuto || GetCurrentMissionID() == eMissionID.HeroLevelUp)
			    Invoke("ShowQuestGuide", 0.5f);
        }
    }
}
