/*
 * Runs the hero menu: UpdateHeroList rebuilds one HeroItem per purchased hero and settles a single
 * selected hero that the DPS panel and skill bar follow. ShowMenu switches between the main list
 * and the DPS panel, hiding every panel first; the hero info, shop and team panels are opened from
 * here. BattleUpdate passes battle ticks to the items, the DPS panel and the skill bar, and drives
 * timed auto level-up while that buff remains. Message box results only refresh the items and the
 * quest arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using Server20;

// 영웅 메뉴 화면: 영웅 목록(HeroItem), 영웅 정보, DPS, 스킬 바, 영웅 상점, 영웅 배치.
public class HeroUI : SingletonMono_Destroyable<HeroUI>, iMenu, iMessageBox
{
    public GameObject main;
    public UIGrid grid;

    public HeroSkillUI skillUI;
    public DPSUI dpsUI;
    public HeroInfoUI heroInfoUI;
    public HeroShopUI heroShopUI;
    public TeamManagementUI teamManagementUI;

    public UILabel teamLabel;
    public UILabel shopLabel;
    public UILabel autoLevelUpLabel;
    public UILabel rebirthLabel;
    public UILabel levelUpPowerLabel;
    public GameObject teamButton;
    public GameObject shopButton;
    public GameObject autoLevelUpButton;
    public GameObject rebirthButton;

    /// <summary>
    /// Rebuilt by UpdateHeroList; selectedHero survives a rebuild only while that hero is still in
    /// the purchased list.
    /// </summary>
    private List<HeroItem> heroItemList = new List<HeroItem>();
    private UserCharacterInfo selectedHero;

    /// <summary>
    /// Auto level-up tries once per AUTO_LEVEL_UP_DELAY of accumulated time, and autoLevelUpIndex
    /// carries the round-robin position between tries.
    /// </summary>
    private const float AUTO_LEVEL_UP_DELAY = 1f;
    private float autoLevelUpSumTime;
    private int autoLevelUpIndex;

    #region Init
    public void Init()
    {
        teamLabel.text = Locale.Text("영웅 배치");
        shopLabel.text = Locale.Text("영웅 상점");
        autoLevelUpLabel.text = Locale.Text("자동 레벨업");
        rebirthLabel.text = Locale.Text("환생");
        levelUpPowerLabel.text = Locale.Text("레벨업 강화");

        dpsUI.Init();
        heroShopUI.Init();

        heroInfoUI.gameObject.SetActive(false);
        heroShopUI.gameObject.SetActive(false);
        teamManagementUI.main.SetActive(false);
        dpsUI.gameObject.SetActive(false);

        UpdateHeroList();
    }

    public void UpdateHeroList()
    {
        // Old HeroItem objects are destroyed and the list cleared, so no stale item stays
        // selectable.
        Util.DestroyChild(grid.gameObject, true);
        heroItemList.Clear();

        List<UserCharacterInfo> heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);

        for (int i = 0; i < heroList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "HeroItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            HeroItem item = go.GetComponent<HeroItem>();
            item.Init(heroList[i]);
            heroItemList.Add(item);
        }

        grid.Reposition();

        // A selection that is missing or no longer purchased falls back to the first hero, or to
        // null when no hero is purchased.
        if (selectedHero == null || !heroList.Contains(selectedHero))
            selectedHero = heroList.Count > 0 ? heroList[0] : null;

        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].SetSelect(heroItemList[i].hero == selectedHero);
        }

        dpsUI.UpdateHeroList();
        // The skill bar receives the selection settled above.
        skillUI.SetHero(selectedHero);
    }
    #endregion

    #region iMenu
    public void Show(bool reload = false)
    {
        if (reload)
            UpdateHeroList();

        // Replaces the asset bar's added assets with Silver and RebirthPoint.
        SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();
        SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(new eAssetType[] { eAssetType.Silver, eAssetType.RebirthPoint });

        ShowMenu(eHeroMenu.Main);
    }

    public void Hide()
    {
        main.SetActive(false);
        heroInfoUI.gameObject.SetActive(false);
        heroShopUI.gameObject.SetActive(false);
        dpsUI.gameObject.SetActive(false);

        // Team management is closed through its own Hide, and only when it is showing.
        if (teamManagementUI.IsShow())
            teamManagementUI.Hide();
    }
    #endregion

    // tab 은 DPS 탭 번호(eGameType 순서). -1 이면 지금 게임 종류의 탭.
    public void ShowMenu(eHeroMenu menu, int tab = -1)
    {
        // Hide runs first so only the requested panel stays visible; every menu value other than
        // DPS opens the main list.
        Hide();

        if (menu == eHeroMenu.DPS)
        {
            dpsUI.gameObject.SetActive(true);

            // A negative tab follows the current game type; otherwise, for example, tab 2 opens
            // the tab for eGameType value 2.
            if (tab < 0)
                dpsUI.ShowTab(GameManager.Instance.GetCurrentGameType());
            else
                dpsUI.ShowTab((eGameType)tab);
        }
        else
        {
            main.SetActive(true);

            UpdateAll();
            ShowQuestArrow();
        }
    }

    public bool IsShow()
    {
        return main.activeSelf;
    }

    public void ShowHeroInfo(UserCharacterInfo hero)
    {
        // Only main is hidden here, unlike ShowMenu, which hides every panel.
        main.SetActive(false);

        heroInfoUI.gameObject.SetActive(true);
        heroInfoUI.Show(hero);
    }

    public bool IsShowTeamManagementUI()
    {
        return teamManagementUI.IsShow();
    }

    #region Select
    public void SetSelect(UserCharacterInfo hero)
    {
        // A hero with a list item takes the other overload, which also shows the skill bar; a hero
        // without one only updates the stored selection and the DPS panel, leaving item highlights
        // and the skill bar as they were.
        for (int i = 0; i < heroItemList.Count; i++)
        {
            if (heroItemList[i].hero == hero)
            {
                SetSelect(heroItemList[i], true);
                return;
            }
        }

        selectedHero = hero;
        dpsUI.SetSelect(hero);
    }

    // showSkillUI: 전투 화면에서 고른 경우 스킬 바를 보여준다.
    public void SetSelect(HeroItem heroItem, bool showSkillUI)
    {
        selectedHero = heroItem.hero;

        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].SetSelect(heroItemList[i] == heroItem);
        }

        dpsUI.SetSelect(selectedHero);
        skillUI.SetHero(selectedHero);

        if (showSkillUI)
            skillUI.gameObject.SetActive(true);
    }

    public UserCharacterInfo GetSelectedHero()
    {
        return selectedHero;
    }
    #endregion

    public void UpdateAll()
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].UpdateInfo();
        }
    }

    public void HideOtherButton(HeroItem excludeItem)
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            if (heroItemList[i] == excludeItem)
                continue;

            heroItemList[i].ShowOtherButton(false);
        }
    }

    public void ShowQuestArrow()
    {
        if (!IsShow())
            return;

        eMissionID mission = MissionManager.Instance.GetCurrentMissionID();

        if (mission == eMissionID.HeroLevelUp || mission == eMissionID.HeroReinforce ||
            mission == eMissionID.HeroPromote || mission == eMissionID.HeroSkillLevelUp)
        {
            // The four hero-upgrade missions point at the first hero item's first button; missions
            // not listed here show no arrow.
            if (heroItemList.Count > 0)
                SelectArrow.Instance.DoShow(heroItemList[0].button[0].gameObject, 300);
        }
        else if (mission == eMissionID.HeroPurchase)
        {
            SelectArrow.Instance.DoShow(shopButton, 300);
        }
        else if (mission == eMissionID.HeroFormation)
        {
            SelectArrow.Instance.DoShow(teamButton, 300);
        }
        else if (mission == eMissionID.HeroAutoLevelUp)
        {
            SelectArrow.Instance.DoShow(autoLevelUpButton, 300);
        }
        else if (mission == eMissionID.Rebirth)
        {
            SelectArrow.Instance.DoShow(rebirthButton, 300);
        }
    }

    #region Battle
    public void BattleUpdate()
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].BattleUpdate();
        }

        dpsUI.BattleUpdate();
        skillUI.BattleUpdate();

        UpdateAutoLevelUp();
    }

    // 자동 레벨업 버프가 남아 있는 동안 영웅을 차례로 레벨업한다.
    void UpdateAutoLevelUp()
    {
        if (heroItemList.Count == 0)
            return;

        if (!Singleton<DataManager>.Instance.userData.userSaveData.IsRemainAutoLevelUpTime())
            return;

        // Time adds up only while BattleUpdate runs and the buff remains; after each try the timer
        // restarts at 0, dropping any overshoot.
        autoLevelUpSumTime += Time.deltaTime;
        if (autoLevelUpSumTime < AUTO_LEVEL_UP_DELAY)
            return;

        autoLevelUpSumTime = 0f;

        // At most one full round is tried per tick, stopping at the first hero whose
        // AutoLevelUp(1) succeeds: with 3 heroes and index 4 the order is hero 1, 2, 0, and the
        // next tick starts after the one that succeeded.
        for (int i = 0; i < heroItemList.Count; i++)
        {
            HeroItem item = heroItemList[autoLevelUpIndex % heroItemList.Count];
            autoLevelUpIndex++;

            if (item.AutoLevelUp(1))
                break;
        }
    }

    public void ResetAutoLevelUp()
    {
        autoLevelUpIndex = 0;
        autoLevelUpSumTime = 0f;
    }
    #endregion

    #region OnClick
    public void OnClick_TeamManagement()
    {
        SoundManager.PlayButtonClick();

        Hide();
        teamManagementUI.Show();
    }

    public void OnClick_HeroShop()
    {
        SoundManager.PlayButtonClick();

        Hide();
        // The shop panel is activated before its Init runs again.
        heroShopUI.gameObject.SetActive(true);
        heroShopUI.Init();
    }

    public void OnClick_AutoLevelUp()
    {
        SoundManager.PlayButtonClick();
        // The answer is handled by the message box; whatever it is, OnResult refreshes this menu.
        MessageBoxManager.Instance.Show(this, eMessageBoxType.AutoLevelUp);
    }

    public void OnClick_Rebirth()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.RebirthConfirm);
    }

    public void OnClick_LevelUpPower()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.HeroLevelPowerUp);
    }
    #endregion

    /// <summary>
    /// Type and result are ignored: every closed box refreshes the hero items and the quest arrow.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        UpdateAll();
        ShowQuestArrow();
    }
}
