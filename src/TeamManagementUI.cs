/*
 * Formation screen. Show initialises Position with this UI, loads the hero list, then updates
 * battle power and the mission arrow. Apply commits the placement, completes the HeroFormation
 * mission if it is current, hides the screen, resets DPS, refreshes the hero menu, and restarts
 * the stage when a stage is running. Close only hides the screen and returns to the main hero
 * menu.
 */
using UnityEngine;
using Server20;

// 영웅 배치(진형) 화면: 영웅 목록에서 고른 영웅을 Position 의 칸에 놓고 적용한다.
public class TeamManagementUI : MonoBehaviour
{
    public GameObject main;
    public Position position;
    public TeamManagementHeroList heroList;

    public UILabel title;
    public UILabel battlePowerLabel;
    public UILabel battlePower;
    public UILabel applyLabel;
    public UIButton applyButton;

    public void Show()
    {
        main.SetActive(true);

        Util.SetTitleFont(title);
        title.text = Locale.Text("영웅 배치");
        battlePowerLabel.text = Locale.Text("전투력");
        applyLabel.text = Locale.Text("적용");

        // Position is set up before the hero list and battle power so that GetBattlePower and
        // CanApply read the new state.
        position.Init(this);
        heroList.Show();

        UpdateBattlePower();
        ShowQuestArrow();
    }

    public void Hide()
    {
        // Stops the blinking so it does not keep running while the screen is hidden.
        position.StopActiveEffect();
        main.SetActive(false);
    }

    public bool IsShow()
    {
        return main.activeSelf;
    }

    public void UpdateBattlePower()
    {
        battlePower.text = position.GetBattlePower().ToNumberFormat();
        // Called again whenever the placement changes, so the Apply button follows CanApply.
        applyButton.isEnabled = position.CanApply();
    }

    public void ShowQuestArrow()
    {
        if (MissionManager.Instance.GetCurrentMissionID() != eMissionID.HeroFormation)
            return;

        // With no hero selected and a valid placement, the arrow points at Apply; otherwise it
        // goes to the hero list, which shows it only during the HeroFormation mission.
        if (heroList.GetSelectedHero() == null && position.CanApply())
            SelectArrow.Instance.DoShow(applyButton.gameObject, 300);
        else
            heroList.ShowQuestArrow();
    }

    public void OnClick_Apply()
    {
        SoundManager.PlayButtonClick();

        // Checked again because the button state can lag behind the placement.
        if (!position.CanApply())
            return;

        position.Apply();

        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroFormation)
        {
            SelectArrow.Instance.DoHide();
            MissionManager.Instance.SetCompleteCurrentMission(true);
        }

        // After applying, the screen closes and DPS is reset before the hero menu is refreshed.
        Hide();

        DPSManager.Instance.DoReset();
        HeroUI.Instance.UpdateHeroList();
        HeroUI.Instance.ShowMenu(eHeroMenu.Main);

        // A running stage is restarted through StartStage(true) so the new formation takes effect.
        if (GameManager.Instance.GetCurrentGameType() == eGameType.Stage)
            GameManager.Instance.StartStage(true);
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();

        Hide();
        HeroUI.Instance.ShowMenu(eHeroMenu.Main);
    }
}
