/*
 * Drives one row of the quest list. It shows a quest's level, reward, timer and progress, and
 * spends silver to open the quest or raise its level by 1, 10 or 100. Each level-up deducts silver
 * and then asks QuestUI to refresh every row, because all rows enable their buttons from the same
 * silver balance. Update polls the timer every frame and re-evaluates the buttons on every 60th
 * frame. Rapid repeated level-ups reveal otherButton, which hides itself again after five seconds
 * without one. Init must be called first, since Update does nothing while quest is null.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour, iMessageBox
{
	public UISprite icon;
	public UILabel touchHere;
	public UILabel level;
	public UILabel title;
	public UILabel toGetAmount;
	public UISprite progressBar;
	public UILabel leftTIme;
	public UILabel[] buttonLabel;
    public UILabel[] buttonAmount;
    public UIButton[] button;

    public GameObject otherButton;
    public UISprite progressAssetIcon;
    public UISprite progressFrame;
    public UISprite goldIcon;

    public BoxCollider dragCollider;
    public UISprite activeFrame;

    private QuestInfo quest;
    /// <summary>
    /// Seconds otherButton has been visible since the last level-up. At 5 seconds the button is
    /// hidden.
    /// </summary>
    private float sumTime;
    /// <summary>
    /// Time left in the half-second window within which a level-up counts as a rapid repeat of the
    /// previous one.
    /// </summary>
    private float checkTouchSustainTime;
    private int touchCount;
    /// <summary>
    /// Set by QuestUI. A closed quest can be opened only while this is true.
    /// </summary>
    private bool isNextQuest;

    public void Init(QuestInfo quest)
	{
		this.quest = quest;
        touchCount = 0;
        checkTouchSustainTime = 0;

        icon.spriteName = quest.icon;
		touchHere.text = Locale.Text("터치 하세요");
		title.text = quest.title;

		buttonLabel[1].text = string.Format("+10 {0}", Locale.Text("레벨업"));
		buttonLabel[2].text = string.Format("+100 {0}", Locale.Text("레벨업"));
		leftTIme.text = quest.GetRemainTimeString();
		progressBar.fillAmount = 0;

		touchHere.gameObject.SetActive(quest.canGetReward);

		UpdateInfo();
	}

	private void Update()
	{
        if (quest == null)
            return;

		// otherButton hides itself after 5 seconds. sumTime climbs while the button is shown, and
		// DoLevelUp resets it to 0, so each level-up restarts the countdown.
		if (otherButton.activeSelf == true)
		{
			if (sumTime < 5f)
			{
				sumTime += Time.deltaTime;
			}
			else
			{
				sumTime = 0f;
                otherButton.SetActive(false);
			}
		}

		UpdateTime();

		// Once the half-second window runs out, the rapid-tap count starts over.
		if (checkTouchSustainTime > 0)
			checkTouchSustainTime -= Time.deltaTime;
		else
        {
            touchCount = 0;
            checkTouchSustainTime = 0f;
        }
        
        if (Time.frameCount % 60 == 0)
        {
            UpdateInfo();
        }
	}

	/// <summary>
	/// Does nothing for a closed quest. A quest with a reward ready shows a full bar and "00:00"
	/// instead of its live progress.
	/// </summary>
	public void UpdateTime()
	{
        if (!quest.isOpen)
            return;

		if (quest.canGetReward)
		{
			touchHere.gameObject.SetActive(true);
			progressBar.fillAmount = 1f;
			leftTIme.text = "00:00";
		}
		else
		{
			progressBar.fillAmount = quest.GetProgress();
			leftTIme.text = quest.GetRemainTimeString();
		}
	}

	public void UpdateInfo()
	{
		level.text = string.Format("Lv {0}", quest.level.ToAbbFormat());
		toGetAmount.text = quest.GetRewardAmount().ToAbbFormat();

        // For an open quest the first button raises the level by one. For a closed quest the same
        // button becomes the open button, priced at the open cost, and the row is greyed out.
        if (quest.isOpen)
        {
            icon.color = Color.white;
            leftTIme.color = Color.white;
            title.color = Util.ToColor(225, 210, 162);
            toGetAmount.color = Util.ToColor(225, 210, 162);

            progressAssetIcon.color = Color.white;

            progressBar.gameObject.SetActive(true);
            progressFrame.gameObject.SetActive(true);
            level.gameObject.SetActive(true);

            buttonLabel[0].text = string.Format("+1 {0}", Locale.Text("레벨업"));
            buttonAmount[0].text = quest.GetLevlUpNeedAmount(1).ToAbbFormat();

            button[0].isEnabled = Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetLevlUpNeedAmount(1));
        }
        else
        {
            icon.color = Util.ToColor(83, 83, 83);
            leftTIme.color = Util.ToColor(126, 126, 126);
            title.color = Util.ToColor(126, 126, 126);
            toGetAmount.color = Util.ToColor(225, 210, 162);

            progressAssetIcon.color = Util.ToColor(255, 255, 255, 85);

            progressBar.gameObject.SetActive(false);
            progressFrame.gameObject.SetActive(false);
            level.gameObject.SetActive(false);

            buttonLabel[0].text = Locale.Text("퀘스트 오픈");
            buttonAmount[0].text = quest.GetQuestOpenAmount().ToAbbFormat();

            touchHere.gameObject.SetActive(false);

            // Opening is allowed only for the quest QuestUI has flagged as next, and only when
            // silver covers the cost.
            button[0].isEnabled = this.isNextQuest && Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetQuestOpenAmount());
        }

	    buttonAmount[1].text = quest.GetLevlUpNeedAmount(10).ToAbbFormat();
        buttonAmount[2].text = quest.GetLevlUpNeedAmount(100).ToAbbFormat();

        // The drag collider is on exactly when the first button is disabled.
        this.dragCollider.enabled = !button[0].isEnabled;
        button[1].isEnabled = Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetLevlUpNeedAmount(10));
        button[2].isEnabled = Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetLevlUpNeedAmount(100));
    }

	private void DoLevelUp(int increaseLevel)
	{
		SingletonMono<NGUIEffectManager>.Instance.ShowEffect(eEffectType.LevelUpEffect, icon, 0.5f);

        // Counts level-ups that land inside the window left by the previous one. The first tap
        // sets the count to 0, and the fourth tap in a row, each within 0.5 seconds of the last,
        // brings it to 3 and shows otherButton.
        if (checkTouchSustainTime > 0)
            touchCount++;
        else
            touchCount = 0;

        if (touchCount >= 3)
            this.otherButton.SetActive(true);

        checkTouchSustainTime = 0.5f;
        SingletonMono_Destroyable<QuestUI>.Instance.HideOtherButton(this);
        sumTime = 0f;

        // The cost is read with the level as it stands before IncreaseLevel runs on the next line.
        Singleton<DataManager>.Instance.UpdateAsset(Server20.eAssetType.Silver, -quest.GetLevlUpNeedAmount(increaseLevel));

        quest.IncreaseLevel(increaseLevel);

        // Refreshes every row, because the silver just spent can change which buttons on other
        // rows are affordable.
        SingletonMono_Destroyable<QuestUI>.Instance.UpdateAll();
	}

	public void OnClick_LevelUp1()
	{
		SoundManager.PlayButtonClick();

        // Checks affordability again here, because button states are refreshed only every 60
        // frames and the balance may have changed since then.
        if (!quest.isOpen)
        {
            if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetQuestOpenAmount()))
            {
                Singleton<DataManager>.Instance.UpdateAsset(Server20.eAssetType.Silver, -quest.GetQuestOpenAmount());
                DoOpen();
            }
            else
            {
                return;
            }
        }
        else
        {
            if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetLevlUpNeedAmount(1)))
            {
                DoLevelUp(1);
            }
            else
            {
                return;
            }
        }
	}

    private void DoOpen()
    {
        quest.DoOpen();

        UpdateInfo();

        // Opening a quest completes the current mission and removes the tutorial arrow when the
        // mission ID is 0 or ReQuestOpen.
        if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == 0 ||
            SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.ReQuestOpen)
        {
            SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
            SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
        }
    }

	public void OnClick_LevelUp2()
	{
		SoundManager.PlayButtonClick();

        if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetLevlUpNeedAmount(10)))
        {
            DoLevelUp(10);
        }
        else
        {
            return;
        }
	}

	public void OnClick_LevelUp3()
	{
		SoundManager.PlayButtonClick();

        if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Silver, quest.GetLevlUpNeedAmount(100)))
        {
            DoLevelUp(100);
        }
        else
        {
            return;
        }
	}

	public QuestInfo GetQuestInfo()
    {
        return this.quest;
    }

	/// <summary>
	/// Ignores the tap until a reward is ready, and plays no click sound in that case.
	/// </summary>
	public void OnClick_GetReward()
	{
		if (quest.canGetReward == false)
			return;

		SoundManager.PlayButtonClick();

		DoGet();
	}

	private void DoGet()
	{
		quest.DoGet();
		touchHere.gameObject.SetActive(false);
		UpdateInfo();
		UpdateTime();
	}

    /// <summary>
    /// QuestUI hides the button on every other row and the next call hides this one, so every row
    /// ends up hidden.
    /// </summary>
    public void OnClick_HideOtherButton()
    {
        SingletonMono_Destroyable<QuestUI>.Instance.HideOtherButton(this);
        HideOtherButton();
    }

    public void OnClick_HideOtherButton2()
    {
		SoundManager.PlayButtonClick();

        HideOtherButton();
    }
	public void HideOtherButton()
	{
		otherButton.SetActive(false);
	}

	/// <summary>
	/// Marks the quest as automatic and collects any reward already waiting right away, instead of
	/// waiting for a tap.
	/// </summary>
	public void SetAuto()
    {
        this.quest.isAuto = true;

        if (this.quest.canGetReward)
        {
            DoGet();
        }
    }

    public void OnEnableButton(bool enable)
    {
        button[0].isEnabled = enable;

        // Only enabling resets goldIcon to white; disabling leaves its colour unchanged.
        if (enable)
            goldIcon.color = Color.white;
    }

	public void SetIsNextQuest(bool isNext)
    {
        this.isNextQuest = isNext;
    }

    public void SetActiveFrame(bool show)
    {
    }

	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
	}
}
