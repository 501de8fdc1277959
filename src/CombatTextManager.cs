/*
 * Shows combat numbers. Show checks the display option, takes a CombatText from the pool, places
 * it under the battle unit container and appends it to a list kept in order of appearance.
 * BattleUpdate forwards each frame to every live text, and GetCount, GetOffset and GetDepth answer
 * stacking queries from that list. DestroyAll ends everything and restarts the depth counter.
 */
using UnityEngine;
using System.Collections.Generic;

// 전투 중 데미지/회복/회피 숫자(CombatText)를 풀에서 꺼내 보여주고 관리한다.
public class CombatTextManager : SingletonMono_Destroyable<CombatTextManager>
{
    #region [Variable]
    // 일반 숫자가 튀어나올 때의 크기
    public AnimationCurve normalCurve = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.6f, 1.2f), new Keyframe(1f, 1f));
    // 떠오르며 사라질 때의 진행 (0 → 2: 위로 이동, 투명해짐, 작아짐)
    public AnimationCurve positionCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 2f));
    // 치명타 숫자가 커졌다가 줄어드는 크기
    public AnimationCurve criticalCurve = new AnimationCurve(new Keyframe(0f, 2f), new Keyframe(0.4f, 0.8f), new Keyframe(1f, 1f));

    /// <summary>
    /// Live texts in the order they were shown; GetCount and GetOffset depend on this order.
    /// </summary>
    private List<CombatText> combatTextList = new List<CombatText>();
    /// <summary>
    /// Loops run over this copy, so combatTextList can change during a text's update or destroy
    /// without entries being skipped.
    /// </summary>
    private List<CombatText> tempList = new List<CombatText>();
    /// <summary>
    /// Counter behind GetDepth; only DestroyAll resets it.
    /// </summary>
    private int depth = 0;
    #endregion

    #region [Show]
    public void Show(eCombatTextType combatTextType, eDamageType damageType, Unit target, long amount)
    {
        if (!CanShow(target))
        {
            return;
        }

        PoolingObjectInfo poi = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.UI, "CombatText");
        poi.go.transform.SetParent(SingletonMono_Destroyable<UIManager>.Instance.battleUI_UnitContainer.transform);
        poi.go.transform.localScale = Vector3.one;

        CombatText combatText = poi.go.GetComponent<CombatText>();
        combatText.poi = poi;
        combatTextList.Add(combatText);

        combatText.Show(combatTextType, damageType, target, amount);
    }

    // 설정 "데미지 표시": 모두, 내 공격만(적이 맞은 것), 적 공격만(아군이 맞은 것)
    private bool CanShow(Unit target)
    {
        // Option 1 shows only numbers on enemies and option 2 only numbers on allies. Any other
        // value shows all numbers.
        switch (GameOption.GetOptionValue(eOptionType.CombatShowText))
        {
            case 1:
                return target.IsEnemy();
            case 2:
                return target.IsAlly();
            default:
                return true;
        }
    }
    #endregion

    #region [Update]
    public void BattleUpdate()
    {
        tempList.Clear();
        tempList.AddRange(combatTextList);

        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].BattleUpdate();
        }
    }
    #endregion

    #region [Order]
    // 같은 유닛 위에서 이 숫자가 몇 번째로 나왔는지 (나중에 나온 것이 위에 그려진다)
    public int GetCount(CombatText combatText)
    {
        int count = 0;

        // Counts texts on the same target up to and including this one. For example, [A on X, B on
        // Y, C on X] gives C a count of 2.
        for (int i = 0; i < combatTextList.Count; i++)
        {
            CombatText ct = combatTextList[i];
            if (ct.GetTargetHashCode() != combatText.GetTargetHashCode())
            {
                continue;
            }

            count++;

            if (ct == combatText)
            {
                break;
            }
        }

        return count;
    }

    // 같은 유닛 위 일반 숫자들 중 이 숫자의 줄 (가장 새 것이 1, 이전 것들은 위로 밀려 올라간다)
    public int GetOffset(CombatText combatText)
    {
        // Counts the non-critical texts on the same target that come later in the list, starting
        // from 1. With A, B and C all normal on one unit, A gets 3, B gets 2 and C gets 1.
        int offset = 1;
        bool found = false;

        for (int i = 0; i < combatTextList.Count; i++)
        {
            CombatText ct = combatTextList[i];
            if (ct == combatText)
            {
                found = true;
                continue;
            }

            if (!found)
            {
                continue;
            }

            if (ct.GetTargetHashCode() != combatText.GetTargetHashCode())
            {
                continue;
            }

            if (ct.GetCombatTextType() == eCombatTextType.CriticalDamage)
            {
                continue;
            }

            offset++;
        }

        return offset;
    }

    // 치명타 숫자는 나온 순서대로 위에 그려진다.
    public int GetDepth()
    {
        // Increments before returning, so the first depth after a reset is 1.
        depth++;
        return depth;
    }
    #endregion

    #region [Remove]
    public void Remove(CombatText combatText)
    {
        combatTextList.Remove(combatText);
    }

    public void DestroyAll()
    {
        tempList.Clear();
        tempList.AddRange(combatTextList);

        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].StopAllCoroutines();
            tempList[i].DoDestroy();
        }

        // The list is emptied here whether or not DoDestroy removed each text, and the depth
        // counter restarts at 0.
        combatTextList.Clear();
        depth = 0;
    }
    #endregion
}
