/*
 * Renders one hero row in the hero list and lets the player spend Silver to level that hero up by
 * 1, 10 or 100. Init fills the static labels, then UpdateStar and UpdateInfo draw the changeable
 * parts and record level, reinforceLevel and grade as snapshots. BattleUpdate reads Time.deltaTime
 * and so expects a call every frame. It runs the rapid-press and auto-hide timers, and on every
 * 30th frame it compares the snapshots with the hero so it redraws only what changed. Level-up
 * clicks go through DoLevelUp, which checks and spends Silver; AutoLevelUp performs the same spend
 * without touch counting, the mission step or effects.
 */
using UnityEngine;
using Server20;

public class HeroItem : MonoBehaviour
{
    public UISprite     portrait;
    public UILabel      reinforce;
    public UILabel      level;
    public UILabel      title;
    public UISprite     attackIcon;

    public UILabel[]    statLabel;

    public UIButton[]   button;
    public UILabel[]    amount;
    public UILabel[]    buttonLabel;

    public GameObject   otherButton;
    public GameObject   selectBorder;
    public UIGrid       starGrid;

    public BoxCollider  dragCollider;
    public GameObject   selectFrame;
    public GameObject[] abilityIcon;
    public UISprite     jobIcon;

    //--------------------------------------------------------------------------
    public UserCharacterInfo hero;
    private Unit          unit;

    /// <summary>
    /// Seconds otherButton has been open; ShowOtherButton resets it on every show or hide.
    /// </summary>
    private float         sumTime;
    /// <summary>
    /// Changed only through SetSelect; OnClick_Item opens the detail panel only when this is
    /// already true.
    /// </summary>
    private bool          isSelected;

    /// <summary>
    /// Values last drawn by UpdateInfo and UpdateStar; BattleUpdate compares them with the hero to
    /// decide what to redraw.
    /// </summary>
    private int           prevLevel;
    private int           prevReinforce;
    private int           prevGrade;

    /// <summary>
    /// The same rapid-press window as on the detail panel: each press sets 0.5 seconds, and
    /// BattleUpdate counts it down.
    /// </summary>
    private float         checkTouchSustainTime;
    private int           touchCount;


    public void Init(UserCharacterInfo hero)
    {
        this.hero = hero;

        // A reused row starts with no press history.
        this.touchCount = 0;
        this.checkTouchSustainTime = 0f;

        portrait.spriteName     = hero.GetPortrait();
        title.text              = string.Format("{0} - {1}", hero.GetHeroName(), hero.GetJobName());
        
        buttonLabel[0].text     = string.Format("+1 {0}", Locale.Text("레벨업"));
        buttonLabel[1].text     = string.Format("+10 {0}", Locale.Text("레벨업"));
        buttonLabel[2].text     = string.Format("+100 {0}", Locale.Text("레벨업"));


        attackIcon.spriteName = Util.GetAbilityWeaponIcon(hero.GetJob());
        attackIcon.GetComponent<UIButton>().normalSprite = attackIcon.spriteName;

        selectBorder.SetActive(false);

        jobIcon.spriteName = Util.GetJobIcon(hero.GetJob());

        UpdateStar();
        UpdateInfo();
    }


    //--------------------------------------------------------------------------
    public void BattleUpdate()
    {
        if(hero == null)
            return;

        // Returning here when otherButton is missing also skips the timers, the snapshot checks
        // and the button refresh.
        if(otherButton == null)
            return;

        // otherButton closes itself after being open for five seconds.
        if(otherButton.activeSelf == true)
        {
            if(sumTime < 5f)
            {
                this.sumTime += Time.deltaTime;
            }
            else
            {
                ShowOtherButton(false);
            }
        }

        if(checkTouchSustainTime > 0f)
        {
            checkTouchSustainTime -= Time.deltaTime;
        }
        else
        {
            touchCount = 0;
            checkTouchSustainTime = 0f;
        }

        // The remaining checks run only on frames divisible by 30, such as 30, 60 and 90, so label
        // and button refreshes stay off most frames.
        if(Time.frameCount % 30 != 0)
            return;

        // Hero changes not made through this row's own calls show up here within 30 frames.
        if(prevLevel != hero.level || prevReinforce != hero.reinforceLevel)
        {
            UpdateInfo();
        }

        if(prevGrade != hero.GetGrade())
        {
            UpdateStar();
        }

        // Buttons are re-gated on each of these frames even when the hero is unchanged, since the
        // Silver balance can move on its own.
        UpdateButton();          
    }


    //------------------------------------------------------------------
    private void CreateStar()
    {
        for (int i = 0; i < hero.GetGrade(); i++)
        {
            GameObject o = Util.CreateGameObject(eGamePrefabType.UI, "StarItem");            
            o.transform.SetParent(starGrid.transform);
            o.transform.localScale      = new Vector3(1f, 1f, 1f);
            o.transform.localPosition   = Vector3.zero;   
        }
        
        starGrid.Reposition();
    }

    //------------------------------------------------------------------
    public void UpdateInfo()
    {
        // Snapshots are taken first, so BattleUpdate does not redraw again for the same values.
        prevLevel       = hero.level;
        prevReinforce   = hero.reinforceLevel;

        if (hero.reinforceLevel == 0)
            reinforce.text = string.Empty;
        else
            reinforce.text = string.Format("+{0}", hero.reinforceLevel.ToAbbFormat());

        level.text      = string.Format("Lv.{0}", hero.level.ToAbbFormat());

        // Casts 0 to 3 to eStatType, so the statLabel order must match the first four enum values.
        for (int i = 0; i < 4; i++)
        {
            statLabel[i].text   = hero.GetTotalStatLongValue((eStatType)i).ToAbbFormat();
        }

        UpdateButton();
    }


    //--------------------------------------------------------------------------
    private void UpdateButton()
    {
        // Before the prologue is finished, only the +1 button is disabled; the amounts and the
        // other two buttons keep whatever they showed before.
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
        {
            button[0].isEnabled = false;
            return;
        }

        long amount0, amount1, amount2;

        // 금액을 계산해서 수량표시, 구매버튼활성화에 쓰입니다.
        amount0 = hero.GetAmountForLevelUp(1);
        amount1 = hero.GetAmountForLevelUp(10);
        amount2 = hero.GetAmountForLevelUp(100);

        this.amount[0].text = amount0.ToAbbFormat();
        this.amount[1].text = amount1.ToAbbFormat();
        this.amount[2].text = amount2.ToAbbFormat();

        // 구입할수 없으면 버튼을 비활성화 합니다.
        if (Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Silver) < amount0)
        {
            button[0].isEnabled = false;
        }
		else if (amount0 == long.MaxValue)
		{
			button[0].isEnabled = false;
		}
		else
        {
            button[0].isEnabled = true;
        }

		// The drag collider is enabled exactly when the +1 button is disabled, so the two are
		// never both active.
		dragCollider.enabled = !button[0].isEnabled;

        if (Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Silver) < amount1)
        {
            button[1].isEnabled = false;
        }
		else if (amount1 == long.MaxValue)
		{
			button[1].isEnabled = false;
		}
        else
        {
            button[1].isEnabled = true;
        }

        if (Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Silver) < amount2)
        {
            button[2].isEnabled = false;
        }
		else if (amount2 == long.MaxValue)
		{
			button[2].isEnabled = false;
		}
        else
        {
            button[2].isEnabled = true;
        }
    }

    //------------------------------------------------------------------
    private void UpdateStar()
    {
        // The grade is recorded before the rebuild so BattleUpdate stops seeing a change; the
        // stars themselves arrive 0.1 seconds later through CreateStar.
        prevGrade = hero.GetGrade();
                    
        Util.DestroyChild(starGrid.gameObject);
        Invoke("CreateStar", 0.1f);
    }


    //---------------------------------------------------------------------------
    public void OnClick_Button1()
    {
        SoundManager.PlayButtonClick();

        DoLevelUp(1);
    }

    public void OnClick_Button2()
    {
        SoundManager.PlayButtonClick();
        
        DoLevelUp(10);
    }

    public void OnClick_Button3()
    {
        SoundManager.PlayButtonClick();
        
        DoLevelUp(100);
    }


    //---------------------------------------------------------------------------
    private void DoLevelUp(int increaseLevel)
    {
        // Counts presses the same way as the detail panel: four presses, each less than 0.5
        // seconds after the previous one, bring touchCount to 3 and open otherButton.
        if (checkTouchSustainTime > 0f)
        {
            this.touchCount += 1;
        }
        else
        {
            this.touchCount = 0;
        }

        checkTouchSustainTime = 0.5f;

        long amount = hero.GetAmountForLevelUp(increaseLevel);

        // When Silver is short, nothing is spent and the buttons up to the pressed size are
        // disabled. For example, a failed +10 turns off +1 and +10 but leaves +100 as it was until
        // the next UpdateButton.
        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.Silver, amount))
        {
            if (increaseLevel == 1)
            {
                button[0].isEnabled = false;
            }
            else if (increaseLevel == 10)
            {
                button[0].isEnabled = false;
                button[1].isEnabled = false;
            }
            else
            {
                button[0].isEnabled = false;
                button[1].isEnabled = false;
                button[2].isEnabled = false;
            }

            return;        
        }

		// A level-up of any size completes the level-up mission and hides the guide arrow.
		if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroLevelUp)
		{
            SelectArrow.Instance.DoHide();
			MissionManager.Instance.SetCompleteCurrentMission(true);
		}        
        
		NGUIEffectManager.Instance.ShowEffect(eEffectType.LevelUpEffect, portrait, 0.5f);
		HeroUI.Instance.UpdateAll();
		Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Silver, -amount);
        // After the Silver is taken, the hero levels and the row redraws, which also re-gates the
        // buttons against the new balance.
        hero.DoLevelUp(increaseLevel);
        UpdateInfo();

        // HeroUI is called with this row before this row's own otherButton may be shown.
        HeroUI.Instance.HideOtherButton(this);

        if (touchCount >= 3)
        {
            ShowOtherButton(true);
        }
    }

    //---------------------------------------------------------------------------
    public bool AutoLevelUp(int increaseLevel = 1)
    {
        // Returns false and changes nothing when Silver is short. Otherwise it spends, levels and
        // redraws like DoLevelUp, but without touch counting, the mission check, the effect or any
        // HeroUI call.
        long amount = hero.GetAmountForLevelUp(increaseLevel);

        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.Silver, amount))
        {
            return false;        
        }

        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Silver, -amount);        
        hero.DoLevelUp(increaseLevel);
        UpdateInfo();       

        return true;
    }


    //---------------------------------------------------------------------------
    public void OnClick_Item()
    {
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false )
            return;       

        SoundManager.PlayButtonClick();

        // A click on an unselected row does not open the detail panel; a click on a row that is
        // already selected does. HeroUI.SetSelect is called in both cases.
        if (isSelected)
            HeroUI.Instance.ShowHeroInfo(hero);

        HeroUI.Instance.SetSelect(this, false);
    }

    public void OnClick_HideOtherButton()
    {
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
            return;

        SoundManager.PlayButtonClick();

        ShowOtherButton(false);
    }

    //----------------------------------
    public bool IsSelected()
    {
        return isSelected;
    }

    //----------------------------------
    public void SetSelect(bool select)
    {
        // Any selection change closes otherButton and resets its timer.
        ShowOtherButton(false);

        isSelected = select;

        // If UnitManager has a battle unit for this hero, that unit shows or hides its own
        // selection mark to match.
        Unit p = UnitManager.Instance.GetHero(this.hero);
        if (p != null)
            p.ShowSelected(select);

        selectBorder.SetActive(select);
    }


    
    //-------------------------------------------------------------------------
    // 자동 업그레이드
    public void ShowOtherButton(bool show)
    {
        // Resetting here restarts the five-second auto-hide each time the panel is shown.
        sumTime = 0f;
        otherButton.SetActive(show);
    }

    //-------------------------------------------------------------------------
    public void OnClick_MoreInfo()
    {
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
            return;

        SoundManager.PlayButtonClick();

        HeroUI.Instance.ShowHeroInfo(hero);
    }


    //--------------------------------------------------------------------------
    public void OnClick_HelpAttack()
    {
        // The stat help buttons do nothing before the prologue is finished; OnClick_JobInfo has no
        // such check.
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
            return;

        SoundManager.PlayButtonClick();
       
        ToolTip.Instance.Show(abilityIcon[0], Util.GetStatName(eStatType.Attack, true), ePosDirection.Auto);
    }

    public void OnClick_HelpStamina()
    {
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
            return;

        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(abilityIcon[1], Util.GetStatName(eStatType.Stamina, true), ePosDirection.Auto);
    }

    public void OnClick_HelpDefence()
    {
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
            return;

        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(abilityIcon[2], Util.GetStatName(eStatType.Defence, true), ePosDirection.Auto);
    }

    public void OnClick_HelpMDefence()
    {
        if(Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false)
            return;

        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(abilityIcon[3], Util.GetStatName(eStatType.MagicDefence, true), ePosDirection.Auto); 
    }


    public void OnClick_JobInfo()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(jobIcon.gameObject, hero.GetJobName(), ePosDirection.Auto);
    }
}
