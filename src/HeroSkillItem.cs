/*
 * Drives a battle skill button. It shows the cooldown overlay and remaining time, and plays a
 * short pop when the skill becomes ready. A short tap casts the skill, and a press held 0.5
 * seconds toggles auto casting. Init subscribes to the skill's ready event and ReleaseEvent
 * removes it. BattleUpdate refreshes the overlay each time it is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroSkillItem : MonoBehaviour
{
    public UISprite icon;
    public UILabel remainTime;
    public UISprite progress;
    public UISprite readyIcon;

    public AnimationCurve curve;

    public GameObject auto;

    SkillData skill;

    /// <summary>
    /// startPress and sumTime track a press in progress; Update adds frame time while startPress is
    /// set.
    /// </summary>
    bool startPress;
    float sumTime;

    UserCharacterInfo hero;

    public void Init(SkillData skill, UserCharacterInfo hero)
    {
        this.skill = skill;
        this.hero = hero;

        skill.skillReadyEvent += Skill_skillReadyEvent;

        icon.atlas = skill.atlas;
        icon.spriteName = skill.icon;
        progress.atlas = skill.atlas;
        progress.spriteName = skill.icon;
        readyIcon.atlas = skill.atlas;
        readyIcon.spriteName = skill.icon;
        auto.SetActive(false);
        auto.SetActive(skill.IsAuto());
        remainTime.gameObject.SetActive(false);
        remainTime.gameObject.SetActive(true);

        UpdateProgress();
    }

    public void BattleUpdate()
    {
        UpdateProgress();
    }

    void Update()
    {
        if (!startPress)
        {
            return;
        }

        // Once the held time reaches 0.5 seconds, LongPress fires and clears startPress. It
        // therefore runs once per press, and the later release does nothing.
        if (sumTime < 0.5f)
        {
            sumTime += Time.deltaTime;
        }
        else
        {
            LongPress();
        }
    }

    bool IsHeroNullOrDead()
    {
        Unit hero = UnitManager.Instance.GetHero(this.hero);

        if(hero == null)
        {
            return true;
        }

        return hero.IsDead();
    }

    public void UpdateProgress()
    {
        // A ready manual skill shows a full overlay while queued, and otherwise a clear icon with
        // no text. In every other case, a queued skill or a missing or dead hero gives a full
        // overlay with no text. Otherwise the fill is 1 minus the cooldown ratio, so a ratio of
        // 0.25 fills 0.75.
        if (skill.IsReady() && !skill.IsAuto())
        {
            if (skill.GetQueueingSkillToUse())
            {
                progress.fillAmount = 1f;
            }
            else
            {
                remainTime.text = string.Empty;
                progress.fillAmount = 0f;
            }

            return;
        }

        if (skill.GetQueueingSkillToUse() || IsHeroNullOrDead())
        {
            progress.fillAmount = 1f;
            remainTime.text = string.Empty;
        }
        else
        {
            progress.fillAmount = 1f - skill.GetCoolTimeRatio();
            remainTime.text = skill.GetRemainTime().ToString();
        }
    }

    void Skill_skillReadyEvent(SkillData skill)
    {
        progress.fillAmount = 0f;
        remainTime.text = string.Empty;

        if (gameObject == null)
        {
            return;
        }

        // StartCoroutine cannot run on an inactive object, so the pop is skipped while the button
        // is hidden.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(coReadySkill());
    }

    /// <summary>
    /// Stopping the pop and hiding the ready icon here keeps the icon from staying half faded when
    /// the button is enabled again.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        readyIcon.gameObject.SetActive(false);
    }

    IEnumerator coReadySkill()
    {
        readyIcon.transform.localScale = Vector3.one;
        readyIcon.color = Color.white;
        readyIcon.gameObject.SetActive(true);
        yield return null;

        // This sumTime is local and separate from the press timer. Over 0.5 seconds the icon grows
        // by up to 0.4 times the curve value and fades out; at ratio 0.5 its alpha is 0.5.
        var aniTime = 0.5f;
        var sumTime = 0f;

        while (true)
        {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, aniTime);

            float ratio = sumTime / aniTime;
            float scale = curve.Evaluate(ratio) * 0.4f;
            readyIcon.transform.localScale = new Vector3(1f + scale, 1f + scale, 1f);
            readyIcon.color = new Color(1f, 1f, 1f, 1f - ratio);

            if (sumTime == aniTime)
            {
                break;
            }

            yield return null;
        }

        readyIcon.gameObject.SetActive(false);
        yield return null;
    }

    public void OnPress()
    {
        // Presses are ignored until the prologue has been shown.
        if (!DataManager.Instance.userData.IsFinishedShowPrologue())
        {
            return;
        }

        SoundManager.PlayButtonClick();
        startPress = true;
    }

    public void OnRelease()
    {
        if (!startPress)
        {
            return;
        }

        startPress = false;
        sumTime = 0f;

        if (!IsHeroNullOrDead())
        {
            if (skill.IsAuto() == false)
            {
                if (sumTime < 0.5f && skill.IsReady() && !skill.GetQueueingSkillToUse())
                {
                    skill.GetCaster().CastSkill(skill);
                }
            }
            else
            {
                Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("스킬 아이콘을 길게 터치하면 자동 사용 유무를 설정할 수 있습니다."), string.Empty);
            }
        }
    }

    void LongPress()
    {
        startPress = false;
        sumTime = 0f;

        skill.SetAuto(!skill.IsAuto());

        if (skill.IsAuto())
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("스킬 자동 시전이 활성화 되었습니다."), string.Empty);
        }
        else
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("스킬 자동 시전이 비활성화 되었습니다."), string.Empty);
        }

        auto.SetActive(skill.IsAuto());
    }

    public void ReleaseEvent()
    {
        skill.skillReadyEvent -= Skill_skillReadyEvent;
    }
}
