/*
 * Live damage meter panel with three tabs mapped onto game types by index. Switching tabs or
 * calling UpdateHeroList clears the grid and, shortly after, builds one DPSItem per allocated
 * hero. Each hero is registered with DPSManager and one refresh is forced. During battle,
 * BattleUpdate rewrites the existing rows in the ranked order DPSManager returns instead of
 * recreating them. The close button either returns to the hero menu or, in battle modes, asks for
 * confirmation and reports a lost battle through OnResult.
 */
using System.Collections.Generic;
using UnityEngine;
using Server20;

public class DPSUI : MonoBehaviour, iMessageBox
{
    public UIPanel panel;
    public UIGrid grid;
    public TabItem[] tabItem;
    public UIButton closeButton;   

    private SpringPanel springPanel;
    /// <summary>
    /// Starts at the enum's zero value, matching the first tab that Init selects; it decides which
    /// game type's damage is displayed and queried.
    /// </summary>
    private eGameType currentDPSTab;
    /// <summary>
    /// Rows in grid order; after each BattleUpdate, index i holds rank i+1.
    /// </summary>
    private List<DPSItem> dpsItemList = new List<DPSItem>();


    public void Init()
    {
        tabItem[0].Init(Locale.Text("스테이지"));
        tabItem[1].Init(Locale.Text("PvP"));
        tabItem[2].Init(Locale.Text("던젼"));

        tabItem[0].SetSelect(true);
        
        UpdateHeroList();
    }

    public void UpdateHeroList()
    {
        Util.DestroyChild(grid.gameObject, true);

        // The rebuild is deferred by 0.1 s. Invoke finds AddDPSList by its name string, so
        // renaming that method breaks this call without a compile error.
        Invoke("AddDPSList", 0.1f);
    }

    public void BattleUpdate()
    {
        // Skipped while the player has turned the meter off; the stored preference defaults to on
        // (1).
        if (PlayerPrefs.GetInt("DPS_On", 1).ToBool() == false) return;

        if (DPSManager.Instance.IsNeedUpdate(currentDPSTab) == false) return;

        // Rows are created by AddDPSList; until it has run there is nothing to rewrite.
        if (dpsItemList.Count == 0) return;

        List<KeyValuePair<UserCharacterInfo, DPSInfo>> dpsResultValueList = DPSManager.Instance.SetUpdate(currentDPSTab);

        // Results are written onto existing rows by position, so the list from SetUpdate must have
        // no more entries than there are rows. A row's hero can change as the ranking shifts.
        for (int i = 0; i < dpsResultValueList.Count; ++i)
        {
            KeyValuePair<UserCharacterInfo, DPSInfo> dpsResultValue = dpsResultValueList[i];

            dpsItemList[i].Init(dpsResultValue.Key, currentDPSTab, i + 1, dpsResultValue.Value);
        }
    }

    void AddDPSList()
    {
        dpsItemList.Clear();

        List<UserCharacterInfo> heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList(eFormationType.All);

        for (int i = 0; i < heroList.Count; ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "DPSItem");
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;

            DPSItem dpsItem = go.GetComponent<DPSItem>();

            dpsItem.Init(heroList[i], currentDPSTab, i + 1);

            dpsItemList.Add(dpsItem);

            // Registering each hero and then calling SetNeedUpdate lets the BattleUpdate call
            // below pass its need-update check, so the fresh rows get damage data.
            DPSManager.Instance.AddHero(heroList[i]);
        }

        DPSManager.Instance.SetNeedUpdate();

        BattleUpdate();

        ResetView();
    }

    void ResetView()
    {
        grid.Reposition();

        // A fixed scroll position and clip offset return the list to its top after a rebuild.
        panel.transform.localPosition = new Vector3(0f, -185.3f, 0f);
        panel.clipOffset = new Vector2(0f, -161.3f);

        Util.SetPanelSize(panel);

        if (springPanel == null)
        {
            springPanel = panel.transform.GetComponent<SpringPanel>();
        }
        // Stopping the spring and retargeting it to the reset position keeps an in-flight scroll
        // animation from pulling the panel back.
        if (springPanel != null)
        {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }

    public void SetSelect(UserCharacterInfo hero)
    {
        for (int i = 0; i < dpsItemList.Count; ++i)
        {
            UserCharacterInfo item = dpsItemList[i].GetHero();

            // Compares by reference; rows showing that hero get the frame and every other row is
            // cleared.
            if (hero == item)
            {
                dpsItemList[i].SetSelect(true);
            }
            else
            {
                dpsItemList[i].SetSelect(false);
            }
        }
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();

        // Any other game type falls through with no action.
        switch (GameManager.Instance.GetCurrentGameType())
        {
            case eGameType.Stage:
                HeroUI.Instance.ShowMenu(eHeroMenu.Main);
                break;
            case eGameType.PvP:
            case eGameType.Dungeon:
            case eGameType.WorldMapDungeon:
                MessageBoxManager.Instance.Show(this, eMessageBoxType.SimpleConfirm, Locale.Text("전투를 포기하고 나갈까요?"));
                break;
        }
    }

    public void OnClick_Clear()
    {
        SoundManager.PlayButtonClick();

        DPSManager.Instance.DoClear();
    }

    public void OnClick_Pause()
    {
        SoundManager.PlayButtonClick();

        // Toggles the stored flag; the new value takes effect on the next BattleUpdate, which
        // returns early while it is off.
        bool on = !PlayerPrefs.GetInt("DPS_On", 1).ToBool();

        if (on == true)
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("DPS 보기가 활성화 되었습니다."));
        }
        else
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("DPS 보기가 비활성화 되었습니다."));
        }

        PlayerPrefs.SetInt("DPS_On", on.ToInt());
    }

    public void OnClick_Tab(GameObject tab)
    {
        // Tabs ignore clicks until the prologue has been shown.
        if (Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
        {
            return;
        }   
        
        SoundManager.PlayButtonClick();

        TabItem tabItem = tab.GetComponent<TabItem>();
        // A tab's array position is cast straight to eGameType, so tabItem order must match the
        // enum values (index 0 stage, 1 PvP, 2 dungeon, as labeled in Init).
        for (int i = 0; i < this.tabItem.Length; ++i)
        {
            if (this.tabItem[i] == tabItem)
            {
                ShowTab((eGameType)i);
            }
        }
    }

    public void ShowTab(eGameType tabType)
    {
        for (int i = 0; i < tabItem.Length; ++i)
        {
            tabItem[i].SetSelect(false);
        }

        // Also indexes the array by the enum value, so a game type not below tabItem.Length would
        // throw here.
        tabItem[(int)tabType].SetSelect(true);

        currentDPSTab = tabType;

        UpdateHeroList();

        // During any of these hero-related tutorial missions, the pointer is moved to the hero
        // menu button.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroLevelUp ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroAutoLevelUp ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPurchase ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.Rebirth ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroReinforce ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPromote ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroSkillLevelUp ||
            MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroFormation)
        {
            SelectArrow.Instance.DoHide();

            MainMenu.Instance.ShowArrow(eMainManu.Hero);
        }
    }

    public void SetEnable(bool enable)
    {
        closeButton.isEnabled = enable;
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.SimpleConfirm)
        {
            if (result == eMessageBoxResult.OK)
            {
                // Reads the current game type when the answer arrives, not when the box was
                // opened; Stage or any unlisted type does nothing.
                switch (GameManager.Instance.GetCurrentGameType())
                {
                    case eGameType.PvP:
                        GameManager.Instance.FinishPvP(Server20.eBattleResult.Lose);
                        break;
                    case eGameType.Dungeon:
                        GameManager.Instance.FinishDungeon(Server20.eBattleResult.Lose);
                        break;
                    case eGameType.WorldMapDungeon:
                        GameManager.Instance.FinishWorldMapDungeon(Server20.eBattleResult.Lose);
                        break;
                    default:
                        break;
                }                
            }
        }
    }
}
