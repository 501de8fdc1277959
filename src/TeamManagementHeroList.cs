/*
 * Hero list on the formation screen, drawn as text in a single label. Show loads the purchased
 * heroes and clears the selection. A click selects a hero and starts Position's blinking effect,
 * and SetUnSelect clears it and stops the effect. GetSelectedHero exposes the current pick.
 */
using System.Collections.Generic;
using UnityEngine;
using Server20;

// 영웅 배치 화면의 영웅 목록: 배치할 영웅을 하나 고르면 Position 의 칸이 깜박인다.
public class TeamManagementHeroList : SingletonMono_Destroyable<TeamManagementHeroList>
{
    public UILabel heroListLabel;
    public UILabel selectedLabel;

    private List<UserCharacterInfo> heroList = new List<UserCharacterInfo>();
    private UserCharacterInfo selectedHero;

    public void Show()
    {
        // Replaces the whole list on each Show and drops any earlier selection.
        heroList = Singleton<DataManager>.Instance.userData.userCharacterData.GetPurchasedCharacterList(true);
        selectedHero = null;

        UpdateActiveFrame();
    }

    // 배치된 영웅(*)과 선택한 영웅(>)을 표시한다.
    public void UpdateActiveFrame()
    {
        string text = string.Empty;

        for (int i = 0; i < heroList.Count; i++)
        {
            UserCharacterInfo hero = heroList[i];

            // The selected mark wins over the placed mark, so a placed hero that is selected shows
            // ">". Example line: ">2. Name Lv.15".
            string mark = hero == selectedHero ? ">" : (Position.Instance.IsHeroInPosition(hero) ? "*" : " ");
            text += string.Format("{0}{1}. {2} Lv.{3}", mark, i, hero.GetHeroName(), hero.level);

            // Adds no line break after the last entry.
            if (i < heroList.Count - 1)
                text += "\r\n";
        }

        heroListLabel.text = text;
        selectedLabel.text = selectedHero == null ? string.Empty : selectedHero.GetHeroName();
    }

    public void OnClick_Hero(int index)
    {
        // Out-of-range indices are ignored and do not start the effect.
        if (index < 0 || index >= heroList.Count)
            return;

        SoundManager.PlayButtonClick();

        selectedHero = heroList[index];
        Position.Instance.StartActiveEffect();

        UpdateActiveFrame();
    }

    public UserCharacterInfo GetSelectedHero()
    {
        return selectedHero;
    }

    public void SetUnSelect()
    {
        selectedHero = null;
        // Stops the blinking that OnClick_Hero started, so no slot keeps flashing without a
        // selected hero.
        Position.Instance.StopActiveEffect();

        UpdateActiveFrame();
    }

    public void ShowQuestArrow()
    {
        // The guide arrow points at the hero list only while the HeroFormation mission is current.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroFormation)
            SelectArrow.Instance.DoShow(heroListLabel.gameObject, 300);
    }
}
