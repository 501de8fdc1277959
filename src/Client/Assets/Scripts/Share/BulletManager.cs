/*
 * Keeps the list of live Bullet components for a battle. CreateBullet turns one BulletInfo into
 * staggered copies. It takes each copy's object from PoolingManager, parents and resets it, lists
 * it and hands the info to Bullet.Init. BattleUpdate then updates each listed bullet once per
 * frame. Every removal path ends in DestroyBullet, which stops the bullet's coroutines and
 * invokes, takes it off the list and off its target unit, and returns it to the pool.
 * GetEffectAreaValue scans the same list to read area effects.
 */
using UnityEngine;
using System.Collections.Generic;

// 전투 중 날아가는 총알과 이펙트(Bullet)를 만들고, 매 프레임 갱신하고, 정리한다.
public class BulletManager : SingletonMono_Destroyable<BulletManager>
{
    #region [Const]
    // 범위를 정하지 않은 바닥 효과(연막 등)의 반경
    private const float DEFAULT_EFFECT_AREA_RANGE = 2.5f;
    #endregion

    #region [Variable]
    /// <summary>
    /// A bullet is in this list from Fire until RemoveBullet(Bullet).
    /// </summary>
    private List<Bullet> bulletList = new List<Bullet>();
    /// <summary>
    /// Scratch copy of bulletList, reused by each loop that can add or remove bullets so that no
    /// list is allocated per call.
    /// </summary>
    private List<Bullet> tempList = new List<Bullet>();
    #endregion

    #region [Init]
    public void Init()
    {
        DestroyAll();
    }
    #endregion

    #region [Update]
    public void BattleUpdate()
    {
        // 갱신 중에 총알이 사라지거나(DoDestroy) 새로 생길(CreateBullet) 수 있어서 복사해서 돈다.
        tempList.Clear();
        tempList.AddRange(bulletList);

        for (int i = 0; i < tempList.Count; i++)
        {
            Bullet bullet = tempList[i];
            // Skips bullets destroyed earlier in the same pass; bullets created during the pass
            // are not in the snapshot and wait for the next frame.
            if (!bulletList.Contains(bullet))
            {
                continue;
            }

            bullet.BattleUpdate();
        }
    }
    #endregion

    #region [Create]
    public void CreateBullet(BulletInfo bi)
    {
        // A bulletCount of 0 or less still fires once.
        int count = Mathf.Max(1, bi.bulletCount);

        for (int i = 0; i < count; i++)
        {
            // Each shot gets its own copy, so setting its start delay leaves bi and the other
            // shots unchanged.
            BulletInfo info = bi.Copy();
            info.startDelayTime = bi.startDelayTime + (bi.delayPerBullet * i);
            Fire(info);
        }

        if (bi.multiBulletInfo != null)
        {
            // Fires the attached record, and through it any further chain, right after this
            // record's own shots.
            CreateBullet(bi.multiBulletInfo);
        }
    }

    private void Fire(BulletInfo bi)
    {
        string prefabName = "Bullet";
        // Effects use a prefab named after effectType, and everything else uses "Bullet" under its
        // gpt type.
        if (bi.gpt == eGamePrefabType.Effect)
        {
            prefabName = bi.effectType.ToString();
        }

        PoolingObjectInfo poi = SingletonMono<PoolingManager>.Instance.GetPoolingObject(bi.gpt, prefabName);
        GameObject go = poi.go;

        if (bi.parentTranform != null)
        {
            go.transform.SetParent(bi.parentTranform);
        }
        else
        {
            go.transform.SetParent(transform);
        }
        // Resets the transform relative to the new parent before Bullet.Init runs.
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        Bullet bullet = go.GetComponent<Bullet>();
        bullet.poi = poi;
        // Listed before Init, so BattleUpdate and every removal path see the bullet from here on.
        bulletList.Add(bullet);

        // 대상에 붙는 효과(스턴, 버프, 디버프 …)는 대상 유닛이 알고 있어야 한다.
        if (bi.target != null && bi.skillEffectType != eSkillEffectType.None)
        {
            // RemoveBullet(Bullet) calls target.RemoveBullet whenever a bullet with a target is
            // taken off the list.
            bi.target.AddBullet(bi);
        }

        bullet.Init(bi);
    }

    #endregion

    #region [Remove]
    // Bullet.DoDestroy에서 호출: 목록에서 빼고 대상 유닛에서도 효과를 지운다.
    public void RemoveBullet(Bullet bullet)
    {
        // Also reached from DestroyBullet; List.Remove on a bullet that is no longer listed just
        // returns false.
        bulletList.Remove(bullet);

        if (bullet.bi != null && bullet.bi.target != null)
        {
            bullet.bi.target.RemoveBullet(bullet.bi);
        }
    }

    // 유닛이 죽거나 사라질 때: 그 유닛이 쏘았거나 그 유닛을 향한(붙은) 총알을 모두 없앤다.
    public void RemoveBullet(Unit unit)
    {
        tempList.Clear();
        tempList.AddRange(bulletList);

        for (int i = 0; i < tempList.Count; i++)
        {
            Bullet bullet = tempList[i];
            if (bullet.bi.target == unit || bullet.bi.attacker == unit)
            {
                DestroyBullet(bullet);
            }
        }
    }

    // 정화(Clean): 유닛에 붙은 해당 종류의 효과만 없앤다.
    public void RemoveBullet(Unit unit, eSkillType skillType)
    {
        tempList.Clear();
        tempList.AddRange(bulletList);

        for (int i = 0; i < tempList.Count; i++)
        {
            Bullet bullet = tempList[i];
            if (bullet.bi.target != unit)
            {
                continue;
            }

            // Removes bullets of the same skillType. Cleansing Debuff also removes any bullet
            // whose buffType is Debuff, for example an ActiveDebuff bullet marked that way.
            if (bullet.bi.skillType == skillType ||
                (skillType == eSkillType.Debuff && bullet.bi.buffType == eBuffType.Debuff))
            {
                DestroyBullet(bullet);
            }
        }
    }

    // 스테이지가 넘어갈 때 바닥에 남은 이펙트(유닛에 붙지 않은 것)를 없앤다.
    public void DestroyGroundEffect()
    {
        tempList.Clear();
        tempList.AddRange(bulletList);

        for (int i = 0; i < tempList.Count; i++)
        {
            Bullet bullet = tempList[i];
            if (bullet.bi.gpt == eGamePrefabType.Effect && bullet.bi.parentTranform == null)
            {
                DestroyBullet(bullet);
            }
        }
    }

    public void DestroyAll()
    {
        tempList.Clear();
        tempList.AddRange(bulletList);

        for (int i = 0; i < tempList.Count; i++)
        {
            DestroyBullet(tempList[i]);
        }

        // Each DestroyBullet call has already taken its bullet off; the Clear leaves the list
        // empty in any case.
        bulletList.Clear();
    }

    // 마무리 이펙트 없이 바로 풀로 돌려보낸다.
    private void DestroyBullet(Bullet bullet)
    {
        // Stopped first so that no pending coroutine or Invoke runs on the object after it is back
        // in the pool.
        bullet.StopAllCoroutines();
        bullet.CancelInvoke();

        RemoveBullet(bullet);

        SingletonMono<PoolingManager>.Instance.ReturnInPooling(bullet.poi);
    }
    #endregion

    #region [Effect Area]
    // 바닥 효과(연막 등) 안에 있는 아군에게 적용되는 효과값. 없으면 0
    public float GetEffectAreaValue(Unit unit, eSkillEffectType skillEffectType)
    {
        float value = 0.0f;

        for (int i = 0; i < bulletList.Count; i++)
        {
            BulletInfo bi = bulletList[i].bi;
            if (bi.skillEffectType != skillEffectType)
            {
                continue;
            }
            // Only areas cast by the unit's own team count, and bullets without an attacker are
            // skipped.
            if (bi.attacker == null || bi.attacker.GetTeam() != unit.GetTeam())
            {
                continue;
            }

            float range = bi.affectRange > 0.0f ? bi.affectRange : DEFAULT_EFFECT_AREA_RANGE;
            // Measured from the unit to the bullet's current position. With affectRange 0 the
            // radius is 2.5, so a unit 3 away is outside.
            if (Vector2.Distance(unit.GetCurPos(), bulletList[i].GetCurPos()) > range)
            {
                continue;
            }

            // Overlapping areas don't stack; the largest wins, so 0.2 and 0.3 give 0.3, and no
            // area gives 0.
            value = Mathf.Max(value, bi.skillEffectValue);
        }

        return value;
    }
    #endregion
}
