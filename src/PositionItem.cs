/*
 * One formation slot. It shows a hero's portrait, job icon, reinforce level and level, and pulses
 * its border while waiting for a hero. Clicking a pulsing slot takes the hero selected in
 * TeamManagementHeroList, removes that hero from any other slot through Position and places it
 * here; clicking a slot that is not pulsing empties it. Each click then refreshes the hero list
 * frames and the team's battle power. Apply writes this slot's position onto its hero after
 * Position has cleared all positions.
 */
using Server20;
using UnityEngine;

public class PositionItem : MonoBehaviour
{
    public UISprite activeBorder;
    public UISprite icon;
    public UILabel reinforce;
    public UILabel level;

    public AnimationCurve curve;

    public GameObject jobContainer;
    public UISprite jobIcon;

    private UserCharacterInfo hero;

    private bool startActiveEffect;
    /// <summary>
    /// Length in seconds of one half of the pulse, a fade either up or down.
    /// </summary>
    private float playTime = 0.5f;
    private float sumTime;
    private Server20.eUnitPosition position;
    private bool inverse;
    /// <summary>
    /// ShowQuestArrow sets this during the formation mission so the next placement click moves the
    /// arrow on; Init clears it.
    /// </summary>
    private bool checkForAllocateHero;

    public void Init(eUnitPosition position)
    {
        checkForAllocateHero = false;

        this.position = position;

        jobContainer.SetActive(false);

        SetHero(null);
    }

    public void SetHero(UserCharacterInfo hero)
    {
        this.hero = hero;
        if (hero == null)
        {
            jobContainer.SetActive(false);

            icon.spriteName = string.Empty;
            reinforce.text = string.Empty;
            level.text = string.Empty;
        }
        else
        {
            jobContainer.SetActive(true);

            jobIcon.spriteName = Util.GetJobIcon(hero.GetJob());

            icon.spriteName = hero.GetPortrait();
            // The plus tag shows only above zero; for example, reinforceLevel 3 shows +3 and 0
            // shows nothing.
            if (hero.reinforceLevel > 0)
            {
                reinforce.text = string.Format("+{0}", hero.reinforceLevel);
            }
            else
            {
                reinforce.text = string.Empty;
            }
            level.text = string.Format("Lv.{0}", hero.level);
        }
    }

    private void Update()
    {
        if (!startActiveEffect)
        {
            return;
        }

        // sumTime runs from 0 to playTime and is clamped so the curve input never passes 1. The
        // border alpha follows the curve forward, or backward when inverse is set. For example,
        // deltaTime 0.02 at sumTime 0.49 clamps to 0.5 and evaluates the curve at 1.0.
        if (sumTime < playTime)
        {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0.0f, playTime);

            float alpha = 0.0f;
            if (!inverse)
                alpha = curve.Evaluate(sumTime / playTime);
            else
                alpha = curve.Evaluate(1.0f - (sumTime / playTime));

            Color color = activeBorder.color;
            color.a = alpha;
            activeBorder.color = color;
        }
        else
        {
            // This frame changes no alpha; the next frame starts the opposite fade, so the border
            // fades in and out in turn.
            sumTime = 0.0f;
            inverse = !inverse;
        }
    }

    public void StartActiveEffect()
    {
        sumTime = 0.0f;
        activeBorder.gameObject.SetActive(true);
        startActiveEffect = true;
        inverse = false;
    }

    public void StopActiveEffect()
    {
        startActiveEffect = false;
        activeBorder.gameObject.SetActive(false);
    }

    public void OnClick_Item()
    {
        SoundManager.PlayButtonClick();

        // A pulsing slot means placement mode, and placing a hero stops the pulse on all slots at
        // once.
        if (startActiveEffect)
        {
            Position.Instance.StopActiveEffect();

            // The selected hero is read before the selection is cleared on the next line.
            UserCharacterInfo hero = TeamManagementHeroList.Instance.GetSelectedHero();
            TeamManagementHeroList.Instance.SetUnSelect();

            // Removes the hero from the slot it held before, then places it here.
            Position.Instance.SetEmptyPosition(hero);

            SetHero(hero);

            if (checkForAllocateHero)
            {
                Position.Instance.teamUI.ShowQuestArrow();
            }
        }
        else
        {
            // A click outside placement mode empties this slot.
            SetHero(null);
            StopActiveEffect();
        }

        TeamManagementHeroList.Instance.UpdateActiveFrame();

        Position.Instance.teamUI.UpdateBattlePower();
    }

    public void Apply()
    {
        // Empty slots write nothing, so their position stays unassigned after Position.Apply has
        // cleared it.
        if (hero == null)
        {
            return;
        }

        hero.allPosition = position;
    }

    public eUnitPosition GetPosition()
    {
        return position;
    }

    public UserCharacterInfo GetHero()
    {
        return hero;
    }

    public bool IsEmpty()
    {
        if (hero == null)
        {
            return true;
        }

        return false;
    }

    public void ShowQuestArrow()
    {
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroFormation)
        {
            // The arrow and the flag are set only during the formation mission; 300 is passed to
            // the arrow unchanged.
            SelectArrow.Instance.DoShow(icon.gameObject, 300);
            checkForAllocateHero = true;
        }
    }

    public void OnClick_JobInfo()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(jobIcon.gameObject, hero.GetJobName(), ePosDirection.Auto, false);
    }
}
