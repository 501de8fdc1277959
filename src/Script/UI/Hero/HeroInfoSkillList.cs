/*
 * Rebuilds a grid of skill entries for one hero: Show stores the hero, and UpdateSkill destroys
 * the old entries, creates one HeroInfoSkillItem per skill in GetSkillList order and repositions
 * the grid.
 */
using System.Collections.Generic;
using UnityEngine;

// 영웅 정보의 스킬 탭: 영웅의 스킬마다 HeroInfoSkillItem 을 만든다.
public class HeroInfoSkillList : MonoBehaviour
{
    public UIGrid grid;

    private UserCharacterInfo hero;
    private List<HeroInfoSkillItem> itemList = new List<HeroInfoSkillItem>();

    public void Show(UserCharacterInfo hero)
    {
        this.hero = hero;

        UpdateSkill();
    }

    public void UpdateSkill()
    {
        // Old children and list entries are removed first, so a null hero leaves the grid empty.
        Util.DestroyChild(grid.gameObject, true);
        itemList.Clear();

        if (hero == null)
            return;

        var skillList = hero.GetSkillList();
        for (int i = 0; i < skillList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "HeroInfoSkillItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            HeroInfoSkillItem item = go.GetComponent<HeroInfoSkillItem>();
            item.Init((SkillData)skillList[i]);
            itemList.Add(item);
        }

        grid.Reposition();

        ShowQuestArrow();
    }

    public void ShowQuestArrow()
    {
        // Only the first skill entry gets the quest arrow.
        if (itemList.Count > 0)
            itemList[0].ShowQuestArrow();
    }
}
