/*
 * Builds the battle skill bar. SetHero rebuilds one HeroSkillItem per skill of the chosen hero,
 * and BattleUpdate forwards to each of them. UpdateReadySkillList tracks the units that have
 * pending skills and redraws the ready row from all of them. ResetUI clears the ready row and
 * rebuilds the skill row for the same hero.
 */
using System.Collections.Generic;
using UnityEngine;

// 전투 중 영웅 스킬 바: 선택한 영웅의 스킬(HeroSkillItem)과 발동 대기 중인 스킬(HeroSkillReadyItem)을 보여준다.
public class HeroSkillUI : MonoBehaviour
{
    public UIGrid skillGrid;
    public UIGrid readyGrid;

    private UserCharacterInfo hero;
    private List<HeroSkillItem> skillItemList = new List<HeroSkillItem>();
    private List<Unit> readyUnitList = new List<Unit>();

    public void SetHero(UserCharacterInfo hero)
    {
        this.hero = hero;

        Util.DestroyChild(skillGrid.gameObject, true);
        // The old items are destroyed and forgotten before the null check, so SetHero(null) leaves
        // an empty bar.
        skillItemList.Clear();

        if (hero == null)
            return;

        var skillList = hero.GetSkillList();
        for (int i = 0; i < skillList.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "HeroSkillItem");
            go.transform.SetParent(skillGrid.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            HeroSkillItem item = go.GetComponent<HeroSkillItem>();
            item.Init((SkillData)skillList[i], hero);
            skillItemList.Add(item);
        }

        skillGrid.Reposition();
    }

    public void BattleUpdate()
    {
        for (int i = 0; i < skillItemList.Count; i++)
        {
            skillItemList[i].BattleUpdate();
        }
    }

    // 유닛의 발동 대기 스킬 목록이 바뀌면 불린다.
    public void UpdateReadySkillList(Unit unit)
    {
        // A unit stays in readyUnitList only while it has ready skills, and appears at most once.
        // The whole ready row is then redrawn, with units ordered by when they first had a skill.
        if (unit.readySkillList.Count > 0)
        {
            if (!readyUnitList.Contains(unit))
                readyUnitList.Add(unit);
        }
        else
        {
            readyUnitList.Remove(unit);
        }

        Util.DestroyChild(readyGrid.gameObject, true);

        for (int i = 0; i < readyUnitList.Count; i++)
        {
            List<SkillData> readySkillList = readyUnitList[i].readySkillList;

            for (int j = 0; j < readySkillList.Count; j++)
            {
                GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "HeroSkillReadyItem");
                go.transform.SetParent(readyGrid.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                go.GetComponent<HeroSkillReadyItem>().Init(readySkillList[j]);
            }
        }

        readyGrid.Reposition();
    }

    public void ResetUI()
    {
        readyUnitList.Clear();
        Util.DestroyChild(readyGrid.gameObject, true);

        // Passing the stored hero rebuilds its skill items.
        SetHero(hero);
    }
}
