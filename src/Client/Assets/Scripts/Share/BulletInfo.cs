/*
 * Holds the settings for one shot or effect as public fields with defaults, grouped as prefab,
 * units, damage, skill effect, motion, look, timing and end behaviour. BulletManager reads gpt and
 * effectType to pick the pooled prefab. It reads bulletCount and delayPerBullet to stagger copies,
 * target and skillEffectType to attach an effect to a unit, and multiBulletInfo to fire a further
 * record alongside.
 */
using UnityEngine;

// 총알(Bullet)과 이펙트 한 발의 설정값
// Unit, Range, Mage, SkillData가 채우고 BulletManager.CreateBullet이 복사해서 Bullet에 넘긴다.
public class BulletInfo
{
    #region [Prefab]
    public eGamePrefabType gpt = eGamePrefabType.Bullet;
    public eEffectType effectType;
    public eBulletType bulletType = eBulletType.FlyToGoal;
    public eEffectContainerType containerType = eEffectContainerType.Body;
    /// <summary>
    /// When set, the pooled object is parented here instead of under BulletManager.
    /// DestroyGroundEffect treats Effect bullets that have no parent here as ground effects.
    /// </summary>
    public Transform parentTranform = null;
    #endregion

    #region [Unit]
    public Unit attacker = null;
    public Unit target = null;
    #endregion

    #region [Damage]
    public long damage = 0;
    public eDamageType damageType = eDamageType.PhysicsDamage;
    /// <summary>
    /// GetEffectAreaValue uses this as the area radius and falls back to 2.5 when it is 0 or less.
    /// </summary>
    public float affectRange = 0.0f;
    public float affectRangeDamageFactor = 0.0f;
    public float delayDamageTime = 0.0f;
    public float tickTimeToDamage = 1.0f;
    public bool isPiercing = false;
    #endregion

    #region [Skill]
    public eSkillType skillType;
    public eSkillEffectType skillEffectType = eSkillEffectType.None;
    /// <summary>
    /// For an area effect, GetEffectAreaValue returns the largest of these among same-team areas
    /// that cover the unit.
    /// </summary>
    public float skillEffectValue = 0.0f;
    public eBuffType buffType;
    #endregion

    #region [Move]
    public Vector2 initPos = Vector2.zero;
    public Vector2 goalPos = Vector2.zero;
    public Vector2 targetPos = Vector2.zero;
    public Vector2 flyDirection = Vector2.zero;
    public Vector3 goalDirection = Vector3.zero;
    public float velocity = 10.0f;
    public float timeToGoal = 0.5f;
    public float curveHeight = 2.0f;
    public float maxFlyDistance = 20.0f;
    #endregion

    #region [Shape]
    public string ani = string.Empty;
    public string finishAni = string.Empty;
    public string hitSound = string.Empty;
    public float bulletScale = 1.0f;
    public Vector3 initScale = Vector3.zero;
    public Vector3 initRotate = Vector3.zero;
    public float initAngle = 0.0f;
    public float initAngleY = 0.0f;
    public bool canRotate = false;
    public bool realTimeRotate = false;
    public bool rotationOnFire = false;
    public bool showTrail = false;
    public bool addLayerOrder = false;
    public int orgSortOrder = 0;
    public bool isSciFiEffect = false;
    public bool isFissureEffect = false;
    #endregion

    #region [Time]
    public float startDelayTime = 0.0f;
    public float finishTime = 0.0f;
    /// <summary>
    /// CreateBullet fires at least one copy, and copy i starts delayPerBullet * i later. Three
    /// bullets at 0.1 start at 0, 0.1 and 0.2 after startDelayTime.
    /// </summary>
    public int bulletCount = 1;
    public float delayPerBullet = 0.0f;
    #endregion

    #region [Finish]
    public bool justEffect = false;
    public bool destroyAfterEffect = false;
    public bool destroyWhenTargetDead = false;
    public Effect finishEffect = null;
    public BulletInfo finishBulletInfo = null;
    public BulletInfo multiBulletInfo = null;
    #endregion

    // 같은 설정으로 여러 발을 쏠 수 있도록 값을 복사한다. (참조하는 Unit, Effect, BulletInfo는 그대로 공유)
    public BulletInfo Copy()
    {
        // Value fields such as floats, enums and vectors are copied, so CreateBullet can set
        // startDelayTime on each copy without touching the source.
        return (BulletInfo)MemberwiseClone();
    }
}
