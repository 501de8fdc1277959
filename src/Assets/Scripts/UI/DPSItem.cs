/*
 * One row of a per-hero damage ranking. Init fills in the portrait, job icon, reinforce and level
 * labels, and rank. When damage data is passed, it also shows the hero's total damage with its
 * share of that game type's total, plus separate physical and magical bars. Clicking the row
 * routes selection through HeroUI, and SetSelect toggles the frame. The tooltip handlers show
 * localized names anchored on the matching icons.
 */
using System;
using UnityEngine;

public class DPSItem : MonoBehaviour
{
    public UILabel rank;
    public UISprite icon;
    public UILabel reinforce;
    public UILabel level;
    public UILabel heroName;
    public UISprite physicsDamageProgress;
    public UILabel physicsDamageAmount;
    public UISprite magicDamageProgress;
    public UILabel magicDamageAmount;
    public UISprite physicsDamageIcon;
    public UISprite magicDamageIcon;
    public GameObject selectFrame;
    public UILabel damage;
    public UISprite jobIcon;

    /// <summary>
    /// Kept so GetHero can let the owning list match rows to a selected hero, and so the click and
    /// job tooltip handlers know which hero this row shows.
    /// </summary>
    private UserCharacterInfo hero;
    private eGameType gameType;


    public void Init(UserCharacterInfo hero, eGameType gameType, int rank, DPSInfo dpsInfo = null)
    {
        this.hero = hero;
        this.gameType = gameType;

        // If no select frame is assigned, Init stops here and every label of the row stays
        // unfilled; the hero and game type above are still stored.
        if (selectFrame == null) return;

        if (HeroUI.Instance.GetSelectedHero() == hero)
        {
            selectFrame.SetActive(true);
        }
        else
        {
            selectFrame.SetActive(false);
        }

        icon.spriteName = hero.GetPortrait();
        jobIcon.spriteName = Util.GetJobIcon(hero.GetJob());

        // Level 0 shows nothing; level 3 shows "+3".
        if (hero.reinforceLevel == 0)
        {
            reinforce.text = String.Empty;
        }
        else
        {
            reinforce.text = String.Format("+{0}", hero.reinforceLevel);
        }

        level.text = String.Format("Lv.{0}", hero.level);

        this.rank.text = rank.ToString();

        if (dpsInfo != null)
        {
            long totalDamage = dpsInfo.physicsDamage + dpsInfo.magicDamage;
            float damageRatio = 0f;
            // Guards against division by zero: with no recorded damage the ratio stays 0. Example:
            // 300 physical plus 200 magical against a game-type total of 2000 gives 0.25, shown as
            // 25.0%.
            if (DPSManager.Instance.GetTotalDamage(gameType) != 0)
            {
                damageRatio = (float)(totalDamage / (double)DPSManager.Instance.GetTotalDamage(gameType));
            }

            heroName.text = hero.GetHeroName();

            damage.text = String.Format("{0}: {1}({2}%)", Locale.Text("총 데미지"), totalDamage.ToAbbFormat(), (damageRatio * 100).ToDecimalPointFormat(1));

            physicsDamageAmount.text = String.Format("{0}({1}%)", dpsInfo.physicsDamage.ToAbbFormat(), (dpsInfo.physicsDamageRatio * 100).ToDecimalPointFormat(1));
            // The per-type ratios come precomputed in DPSInfo and serve both as the percentage
            // text and directly as the 0 to 1 bar fill.
            physicsDamageProgress.fillAmount = dpsInfo.physicsDamageRatio;

            magicDamageAmount.text = String.Format("{0}({1}%)", dpsInfo.magicDamage.ToAbbFormat(), (dpsInfo.magicDamageRatio * 100).ToDecimalPointFormat(1));
            magicDamageProgress.fillAmount = dpsInfo.magicDamageRatio;
        }
        else
        {
            // Without damage data the row shows only identity fields and empty bars; the total
            // damage label keeps whatever it held before.
            heroName.text = hero.GetHeroName();

            physicsDamageAmount.text = String.Empty;
            physicsDamageProgress.fillAmount = 0f;

            magicDamageAmount.text = String.Empty;
            magicDamageProgress.fillAmount = 0f;
        }
    }

    public UserCharacterInfo GetHero()
    {
        return hero;
    }

    public void OnClick_Item()
    {
        SoundManager.PlayButtonClick();

        HeroUI.Instance.SetSelect(hero);
    }

    public void SetSelect(bool select)
    {
        selectFrame.SetActive(select);
    }

    public void OnClick_ToolTip1()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(physicsDamageIcon.gameObject, Locale.Text("물리 데미지"));
    }

    public void OnClick_ToolTip2()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(magicDamageIcon.gameObject, Locale.Text("마법 데미지"));
    }

    public void OnClick_JobInfo()
    {
        SoundManager.PlayButtonClick();

        ToolTip.Instance.Show(jobIcon.gameObject, hero.GetJobName());
    }
}
