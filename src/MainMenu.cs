/*
 * Drives the main menu bar, where each button opens one content panel. The eMainManu value is used
 * as the index into menuButton, menuContent and menuItem, so their order must match the enum. Init
 * must run before ShowMenu, since it builds menuItem from the iMenu components and sets the labels
 * and button state. ShowMenu hides every panel and resets every button colour before showing the
 * chosen one. ShowArrow points the guide arrow at a button.
 */
using UnityEngine;

public class MainMenu : SingletonMono_Destroyable<MainMenu>
{
    public UIButton[] menuButton;
    public UISprite[] menuButtonSprite;
    public UISprite[] activeFrame;
    public UILabel[] menuButtonLabel;

    public GameObject[] menuContent;

    public iMenu[] menuItem;

    /// <summary>
    /// Max is not a real menu, so nothing counts as open yet and the first ShowMenu call never
    /// takes the Hero shortcut.
    /// </summary>
    eMainManu currentMenu = eMainManu.Max;

    /// <summary>
    /// Lets ShowArrow skip the Hero arrow only once.
    /// </summary>
    bool firstCheck = false;
    public void Init()
    {
        menuItem = new iMenu[menuContent.Length];
        for (int i = 0; i < menuContent.Length; ++i)
        {
            menuItem[i] = menuContent[i].GetComponent<iMenu>();

            // Korean uses a different font and tighter letter spacing on the button labels.
            if(Singleton<Locale>.Instance.GetCurrentSupportLanguage() == Server20.eSupportLanguage.Korean)
            {
                menuButtonLabel[i].trueTypeFont = UIManager.Instance.trajanTextFont;
                menuButtonLabel[i].spacingX = -2;
            }
        }

        menuButtonLabel[(int)eMainManu.WorldMap].text = Locale.Text("월드맵");
        menuButtonLabel[(int)eMainManu.Hero].text = Locale.Text("영웅");
        menuButtonLabel[(int)eMainManu.Quest].text = Locale.Text("퀘스트");
        menuButtonLabel[(int)eMainManu.Inventory].text = Locale.Text("가방");
        menuButtonLabel[(int)eMainManu.Artifact].text = Locale.Text("유물");
        menuButtonLabel[(int)eMainManu.PvP].text = Locale.Text("대전");
        menuButtonLabel[(int)eMainManu.Store].text = Locale.Text("상점");

        // Buttons stay disabled until the prologue has been seen.
        if (Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
        {
            SetEnable(false);
        }
        else
        {
            SetEnable(true);
        }

    }

    public void ShowMenu( eMainManu menu, bool reload = false)
    {
        WorldMap.Instance.SetShow(false);
        SelectArrow.Instance.DoHide();

        MissionManager.Instance.UpdateInfo();

        // Choosing Hero again while its main view is open only shows the quest arrow and does not
        // reload the panel.
        if (currentMenu == menu && menu == eMainManu.Hero)
        {
            if(HeroUI.Instance.main.activeSelf)
            {
                HeroUI.Instance.ShowQuestArrow();
                return;
            }
        }

        HeroUI.Instance.skillUI.gameObject.SetActive(false);

        currentMenu = menu;

        for (int i = 0; i < menuItem.Length; ++i)
        {
            menuItem[i].Hide();
            menuButton[i].defaultColor = Color.white;
        }

        menuItem[(int)menu].Show(reload);
        // Selected-button tint is (225, 200, 150) out of 255. The other buttons were reset to
        // white above.
        menuButton[(int)menu].defaultColor = new Color(0.88235295f, 0.78431374f, 0.5882353f);

        // Closes panels from other menus that would otherwise stay on top of the new one.
        InventoryUI.Instance.HideAll();
        PvPUI.Instance.selectDungeonLevel.SetHide();

    }

    public void ShowArrow(eMainManu menu)
    {
        // The PvP arrow is shown only while the game type is InGame.
        if (menu == eMainManu.PvP && GameManager.Instance.GetCurrentGameType() != eGameType.InGame)
        {
            return;
        }

        // The first call made while Hero is current sets firstCheck and skips the arrow if Hero's
        // main view is open. Later calls always show it.
        if (currentMenu == eMainManu.Hero && firstCheck == false)
        {
            firstCheck = true;
            if (HeroUI.Instance.main.activeSelf)
                return;
        }

        SelectArrow.Instance.DoShow(menuButtonSprite[(int)menu].gameObject, 300);
    }

    public void OnClick_WorldMap()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.WorldMap);
    }

    public void OnClick_Hero()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.Hero);
    }

    public void OnClick_Quest()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.Quest);
    }

    public void OnClick_Inventory()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.Inventory);
    }

    public void OnClick_Artifact()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.Artifact);
    }

    public void OnClick_PvP()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.PvP);
    }

    public void OnClick_Store()
    {
        SoundManager.PlayButtonClick();
        ShowMenu(eMainManu.Store);
    }

    public void SetEnable( bool enable )
    {
        for ( int i = 0; i < menuButton.Length; ++i )
        {
            menuButton[i].isEnabled = enable;
        }
    }

    public eMainManu GetCurrentMenu()
    {
        return currentMenu;
    }
}
