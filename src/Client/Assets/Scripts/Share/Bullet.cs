/*
 * Drives one pooled projectile or visual effect through its life, tick by tick. Init resets every
 * per-use flag and timer from a BulletInfo, then places, scales and orients the object.
 * BattleUpdate is called from outside each battle tick: it waits out startDelayTime, fires once
 * through StartFire, then sends sprite bullets to UpdateBullet and effect prefabs to UpdateEffect.
 * All hits go through the private SetDamage overload into Unit.SetDamage, and timers advance with
 * GameManager delta time. DoDestroy runs once per lifetime: it spawns any finish effect, removes
 * the object from BulletManager and returns poi to PoolingManager, so Init must run again before
 * reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// The same component is reused after DoDestroy returns it to the pool, so Init resets every
/// counter and flag that changes during a lifetime.
/// </summary>
public class Bullet : MonoBehaviour {

    /// <summary>
    /// Configuration for the current use. Some methods write back into it: flyDirection is set on
    /// the first movement tick, and Init refreshes goalPos.
    /// </summary>
    public BulletInfo bi;
    /// <summary>
    /// Start point of the Bezier arc, and the origin that maxFlyDistance is measured from.
    /// </summary>
    private Vector2 firedPos = UnityEngine.Vector2.zero;
    private Vector2 prevPos = UnityEngine.Vector2.zero;

    /// <summary>
    /// Once true, movement and hit checks stop. In UpdateBullet, timed bullets (finishTime &gt; 0)
    /// still run their lifetime countdown after this is set.
    /// </summary>
    private bool hitted = false;
    /// <summary>
    /// Guards DoDestroy so removal and the pool return happen only once per lifetime.
    /// </summary>
    private bool destroyed = false;
    public bool debugThis = true;
    /// <summary>
    /// Units a flying shot has already damaged, so each enemy is hit at most once per lifetime.
    /// Cleared in Init.
    /// </summary>
    private List<Unit> damagedUnit = new List<Unit>();

	/// <summary>
	/// Set to finishTime + 0.5 when finishTime is positive; 0 means UpdateEffect applies no
	/// automatic limit.
	/// </summary>
	private float autoDestroyTime = 0.0f;

    /// <summary>
    /// Hard cap in seconds after firing; BattleUpdate destroys the object past it, whatever its
    /// type.
    /// </summary>
    private const float maxLifeTime = 10.0f;

    /// <summary>
    /// Lets SetDamageByBullet tell its first call (damage and start finishAni) from a later call
    /// (destroy).
    /// </summary>
    private bool playedBulletAni = false;

    private tk2dSpriteAnimator animator;
    private tk2dSprite sprite;

    private bool fired = false;
    public PoolingObjectInfo poi;

    /// <summary>
    /// Accumulates until it reaches bi.startDelayTime, then StartFire runs.
    /// </summary>
    float sumTimeForDelayFire = 0.0f;

	/// <summary>
	/// Elapsed time for timed bullets in UpdateBullet, compared against finishTime and
	/// autoDestroyTime.
	/// </summary>
	float sumTimeForPlay = 0.0f;
	/// <summary>
	/// Time since firing, compared against maxLifeTime.
	/// </summary>
	float sumTime = 0.0f;

    /// <summary>
    /// Progress along the curve, clamped to bi.timeToGoal so the arrival test can use exact
    /// equality.
    /// </summary>
    float sumTimeForCurve = 0.0f;

	/// <summary>
	/// Countdown toward autoDestroyTime in UpdateEffect.
	/// </summary>
	float sumTimeForAutoDestroy = 0.0f;
	/// <summary>
	/// Countdown toward delayDestroyTime, restarted by DelayDestroy.
	/// </summary>
	float sumTimeForDestroy = 0.0f;

	float delayDestroyTime = 0.0f;



    /// <summary>
    /// Snapshot of the destination. GetTargetPos and GetGoalPos fall back to it once the target is
    /// dead, so the shot still ends at the last known place.
    /// </summary>
    public UnityEngine.Vector2 goalPos = UnityEngine.Vector2.zero;

    /// <summary>
    /// Must run before BattleUpdate on every reuse, because the pooled object still holds the
    /// previous lifetime's flags and timers.
    /// </summary>
    public void Init(BulletInfo bi)
    {
        this.bi = bi;

        damagedUnit.Clear();

        fired = false;
        hitted = false;
        destroyed = false;
        playedBulletAni = false;

        sumTimeForDelayFire = 0.0f;

        delayDestroyTime = 0.0f;

        sumTimeForPlay = 0.0f;
        sumTime = 0.0f;

        sumTimeForCurve = 0.0f;

        sumTimeForAutoDestroy = 0.0f;
        sumTimeForDestroy = 0.0f;

        autoDestroyTime = 0.0f;


        // DelayDamage shots skip all positioning and visual setup below. They only move to initPos
        // and schedule the parameterless SetDamage.
        if (bi.bulletType == eBulletType.DelayDamage)
        {
            InitDelayDamage();
            return;
        }


        if (bi.bulletType == eBulletType.FlyToGoal || 
            bi.bulletType == eBulletType.CurveToGoal)
        {
            // A zero bi.goalPos is treated as unset, so the destination becomes the target's hit
            // position at this moment.
            if (bi.goalPos == Vector2.zero)
            {
                goalPos = bi.target.GetHitPos();    
            }
            else
            {
                goalPos = bi.goalPos;
            }
            
        }
        else
        {
            // For other types GetTargetPos decides: bi.targetPos for FlyToDirection, otherwise
            // bi.goalPos or the live target's hit position.
            goalPos = GetTargetPos();
        }

        firedPos = bi.initPos;


        // Sprite bullets start invisible (Color.clear). StartFire's default branch later turns
        // them white and plays bi.ani, and AnimationCompleted is hooked to drive the
        // finish-animation logic.
        if (bi.gpt == eGamePrefabType.Bullet)
        {
            sprite = this.gameObject.GetComponent<tk2dSprite>();
            animator = this.gameObject.GetComponent<tk2dSpriteAnimator>();
            animator.AnimationCompleted = AnimationCompleteDelegate;

            sprite.color = Color.clear;

            // The first child is switched on or off by bi.showTrail.
            transform.GetChild(0).gameObject.SetActive(bi.showTrail);

            transform.localScale = new Vector3(bi.bulletScale, bi.bulletScale, 1);
        }

        // When a parent transform is given, the position is left unchanged here.
        if (bi.parentTranform == null)
        {
            SetCurPos(firedPos);
        }

        // bullet init  
        if (bi.initScale != UnityEngine.Vector3.zero)
        {
            // A non-zero initScale overrides the bulletScale applied above.
            this.transform.localScale = bi.initScale;            
        }

        // delayDestroy
        if (bi.finishTime > 0.0f)
        {
            // Example: finishTime 3 gives autoDestroyTime 3.5. UpdateBullet deals damage once
            // sumTimeForPlay passes 3, then destroys the bullet after 3.5.
            autoDestroyTime = bi.finishTime + 0.5f;
        }

        if (bi.initRotate != UnityEngine.Vector3.zero)
        {
            // Resetting to identity first makes the rotation absolute rather than added onto the
            // rotation left from the previous pooled use.
            transform.rotation = Quaternion.identity;
            this.transform.Rotate(bi.initRotate);            
        }

        if (bi.canRotate)
        {
            // Aims toward GetTargetPos, unless rotationOnFire makes Rotate return early.
            Rotate();
        }

        if (bi.isSciFiEffect)
        {
            transform.LookAt(bi.target.GetCurPos());
            // The sci-fi projectile faces its target in 3D, and its impact normal follows that
            // forward axis.
            this.GetComponent<ProjectileScript>().impactNormal = this.transform.forward.normalized;
        }

        MagicalFX.FX_ShakeCamera camShake = this.gameObject.GetComponent<MagicalFX.FX_ShakeCamera>();
        if (camShake != null)
        {
            // The shake fires at Init, before any startDelayTime has passed.
            camShake.DoShake();
        }

        if (bi.isFissureEffect)
        {
            MagicalFX.FX_SpawnDirection sd = this.transform.GetComponent<MagicalFX.FX_SpawnDirection>();
            // The spawner is reset, then given this shot's direction, attacker and damage.
            sd.DoReset();
            sd.Direction = bi.goalDirection;
            sd.attacker = bi.attacker;
            sd.damage = bi.damage;
        }

        if (bi.target != null)
        {
            // Refreshes bi.goalPos to the target's current hit position whenever a target exists.
            bi.goalPos = bi.target.GetHitPos();
        }

        // add layer order div
        ParticleSystem thisTC = this.gameObject.GetComponent<ParticleSystem>();


        if (thisTC != null)
        {
            // Stop then Play restarts the root particle system from the beginning on each reuse.
            thisTC.Stop();
            thisTC.Play();
        }


        
        ParticleSystem[] tc = this.gameObject.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem t in tc)
        {
            if (bi.addLayerOrder == true)
            {
                ParticleSystemRenderer r = t.GetComponent<ParticleSystemRenderer>();
                if (r != null)
                {
                    // Places every particle renderer, the root's included, 20 sorting orders above
                    // bi.orgSortOrder.
                    r.sortingOrder = 20 + bi.orgSortOrder;
                }
            }
        }
    }

    /// <summary>
    /// Invoke calls the parameterless SetDamage by name after delayDamageTime; CancelInvoke in
    /// DoDestroy drops a pending call. fired stays false, so BattleUpdate still counts down the
    /// start delay and calls StartFire.
    /// </summary>
    private void InitDelayDamage()
    {
        SetCurPos(bi.initPos);
        Invoke("SetDamage", bi.delayDamageTime);
    }

    /// <summary>
    /// Runs once, on the tick the start delay is used up. Skill effect types act on bi.target
    /// directly; only the default branch shows and animates the sprite.
    /// </summary>
    private void StartFire()
    {
        fired = true;

        switch (bi.skillEffectType)
        {
            case eSkillEffectType.Clean:
                bi.target.RemoveDebuff();
                break;

            case eSkillEffectType.BloodLust:
                bi.target.StartUpScale(bi.finishTime, 0.1f);
                break;

            case eSkillEffectType.Gigantic:
                bi.target.StartUpScale(bi.finishTime, 0.2f);
                break;

            case eSkillEffectType.DotHeal:
                // finishTime is rounded up to a whole count; for example, 2.3 gives 3.
                bi.target.StartDotHeal(bi.attacker, bi.skillEffectValue, Mathf.CeilToInt(bi.finishTime));
                break;

            case eSkillEffectType.Blessing:
                StartCoroutine(coStartBlessing());
                break;

            case eSkillEffectType.PoisonCloud:
                StartCoroutine(coStartPoisonCloud());
                break;

            default:
                if (bi.gpt == eGamePrefabType.Bullet)
                {
                    sprite.color = Color.white;
                    animator.Play(bi.ani);
                }
                break;
        }
    }

    /// <summary>
    /// Deals damage every tickTimeToDamage seconds of game time. totalCnt is the whole number of
    /// ticks in finishTime; for example, 5 / 1.5 gives 3. Clamping sumTime makes it land exactly on
    /// the tick length, so the equality test below can fire. If totalCnt is 0, the loop ends after
    /// one frame without any damage.
    /// </summary>
    IEnumerator coStartPoisonCloud()
    {
        float sumTime = 0.0f;

        int cnt = 0;
        int totalCnt = (int)(bi.finishTime / bi.tickTimeToDamage);

        while (true)
        {
            sumTime = Mathf.Clamp(sumTime + GameManager.Instance.GetDeltaTime(true), 0.0f, bi.tickTimeToDamage);

            yield return null;

            if (sumTime == bi.tickTimeToDamage)
            {
                cnt++;
                sumTime = 0.0f;

                // Hits the attacker's enemy team around the cloud's current position, read again
                // on every tick.
                List<Unit> units = UnitManager.Instance.GetRangeInUnit(GetCurPos(), bi.affectRange, bi.attacker.GetEnemyTeam());

                for (int i = 0; i < units.Count; i++)
                {
                    Unit u = units[i];

                    // Damage is a fraction of max HP. In PvP it is 30% of skillEffectValue;
                    // outside PvP Normal and Elite units take the full skillEffectValue, and other
                    // level types take 0.01. Example: max HP 1000 and skillEffectValue 0.05 give
                    // 15 in PvP, 50 to a Normal unit and 10 to other types.
                    float factor = 0.01f;

                    if (GameManager.Instance.GetCurrentGameType() == eGameType.PvP)
                    {
                        factor = bi.skillEffectValue * 0.3f;
                    }
                    else
                    {
                        if (u.unitLevelType == eUnitLevelType.Normal || u.unitLevelType == eUnitLevelType.Elite)
                        {
                            factor = bi.skillEffectValue;
                        }
                    }

                    long damage = Util.ToLong(u.GetMaxHP() * factor);

                    SetDamage(u, bi.attacker, eDamageType.MagicDamage, damage);    
                }
            }

            if (cnt == totalCnt)
            {
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Same tick loop as the poison cloud, fixed at one-second ticks, healing the attacker's own
    /// team. Example: finishTime 3.7 gives 3 heals.
    /// </summary>
    IEnumerator coStartBlessing()
    {
        float sumTime = 0.0f;

        int cnt = 0;
        int totalCnt = (int)(bi.finishTime / 1.0f);
        
        while (true)
        {
            sumTime = Mathf.Clamp(sumTime + GameManager.Instance.GetDeltaTime(true), 0.0f, 1.0f);

            yield return null;

            if (sumTime == 1.0f)
            {
                cnt++;
                sumTime = 0.0f;

                List<Unit> units = UnitManager.Instance.GetRangeInUnit(GetCurPos(), bi.affectRange, bi.attacker.GetTeam());

                for (int i = 0; i < units.Count; i++)
                {
                    Unit u = units[i];

                    // Example: max HP 2000 and skillEffectValue 0.02 heal 40 per tick.
                    long heal = Util.ToLong(u.GetMaxHP() * bi.skillEffectValue);

                    SetDamage(u, bi.attacker, eDamageType.Heal, heal);    
                }
            }

            if (cnt == totalCnt)
            {
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Skipped for rotationOnFire shots, which UpdateEffect spins on every tick. Resetting rotation
    /// first means InverseTransformPoint measures the target in an unrotated frame, so atan2 gives
    /// an absolute angle; initAngle corrects for the direction the art faces.
    /// </summary>
    private void Rotate()
    {
        if (bi.rotationOnFire)
        {
            return;
        }

        // 회전
        this.transform.localRotation = Quaternion.identity;

        // 스크린 좌표에서 목표의 위치를 구함 
        Vector3 relative = this.transform.InverseTransformPoint(GetTargetPos());
        // 그 값을 아크 탄젠트 함수를 이용해 도 단위로 변환 
        float angle = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;
        // 해당 각도만큼 파이프를 회전 

        if (bi.initAngleY > 0.0f)
        {
            // With initAngleY set, the object pitches by -angle about X and turns by initAngleY
            // about Y, instead of spinning in the 2D plane.
            this.transform.Rotate(-angle, bi.initAngleY, 0);
        }
        else
        {
            this.transform.Rotate(0, 0, angle - bi.initAngle);    
        }
    }

    /// <summary>
    /// Called from outside each tick. It returns on the firing tick too, so with startDelayTime 0
    /// the first call fires and movement begins on the second call.
    /// </summary>
    public void BattleUpdate()
    {
        // bullet fire
        if (fired == false)
        {
            if (sumTimeForDelayFire < bi.startDelayTime)
            {
                sumTimeForDelayFire += GameManager.Instance.GetDeltaTime(true);
            }
            else 
            {
                StartFire();
            }

            return;
        }

        // CurvedToGoal Bullet Too Long - -  Destroy;
        if (sumTime < maxLifeTime)
        {
            // maxLifeTime counts from firing, not from Init, and ends every kind of shot.
            sumTime += GameManager.Instance.GetDeltaTime(true);
        }
        else
        {
            DoDestroy();
            return;
        }

        // Sprite bullets and effect prefabs use separate movement and hit logic.
        if (bi.gpt == eGamePrefabType.Bullet)
        {
            UpdateBullet();
        }
        else
        {
            UpdateEffect();
        }
    }

    void UpdateBullet()
    {        
        // Untimed bullets stop after a hit. Timed ones keep running so the damage and destroy
        // timing below can finish.
        if (hitted == true && bi.finishTime <= 0.0f)
        {
            return;
        }

        if (bi.realTimeRotate)
        {
            Rotate();
        }

        // delayDestroy
        if (bi.finishTime > 0.0f)
        {
            // Either the attacker or the target dying ends the shot at once.
            if (bi.destroyWhenTargetDead == true)
            {
                if (bi.attacker.IsDead())
                {
                    DoDestroy();
                    return;
                }

                if (bi.target.IsDead())
                {
                    DoDestroy();
                    return;
                }    
            }


            // Timed bullets deal their damage once, the first tick after finishTime. Nearby units
            // on the target's team take damage scaled by affectRangeDamageFactor, and the bullet
            // is destroyed once autoDestroyTime is reached.
            if (sumTimeForPlay < autoDestroyTime)
            {
                sumTimeForPlay += GameManager.Instance.GetDeltaTime(true);

                if (sumTimeForPlay > bi.finishTime && hitted == false)
                {
                    if (bi.target != null)
                    {
                        SetDamage(bi.target, bi.attacker, bi.damageType, Util.ToLong(bi.damage));

                        List<Unit> units = UnitManager.Instance.GetInRangeSameTeamUnit(bi.target, bi.affectRange);

                        for (int i = 0; i < units.Count; i++)
                        {
                            SetDamage(units[i], bi.attacker, bi.damageType, Util.ToLong(bi.damage * bi.affectRangeDamageFactor));
                        }
                    }
                    
                    // Set even without a target, so the hit is never retried.
                    hitted = true;
                }
            }    
            else
            {
                DoDestroy();
            }
        }

        // After a hit, only the timing above keeps running.
        if (hitted == true)
        {
            return;
        }

        if (bi.bulletType == eBulletType.FlyToGoal ||
            bi.bulletType == eBulletType.FlyToDirection)
        {
            // Becomes true after the first SetDamageByBullet call, which freezes movement while
            // finishAni plays.
            if (playedBulletAni == false)
            {
                if (bi.bulletType == eBulletType.FlyToDirection)
                {
                    if (bi.flyDirection == Vector2.zero)
                    {
                        // The direction is fixed on the first movement tick and stored into bi, so
                        // the shot flies straight even if the target moves.
                        bi.flyDirection = (GetTargetPos() - GetCurPos()).normalized;    
                    }

                    Vector2 thisPos = GetCurPos() + bi.flyDirection * GameManager.Instance.GetDeltaTime(true) * bi.velocity;

                    SetCurPos(thisPos);

                    float dis = Vector2.Distance(firedPos, GetCurPos());
                    // Within maxFlyDistance the shot damages enemies inside affectRange. Beyond it
                    // the shot keeps moving but deals nothing until maxLifeTime ends it.
                    if (dis < bi.maxFlyDistance)
                    {
                        List<Unit> units = UnitManager.Instance.GetEnemies(bi.attacker);

                        for (int i = 0; i < units.Count; i++)
                        {
                            if (units[i].IsDead())
                            {
                                continue;
                            }

                            // Linear scan of damagedUnit, so each enemy is hit at most once.
                            bool isDamaged = false;
                            for (int j = 0; j < damagedUnit.Count; j++)
                            {
                                if (units[i] == damagedUnit[j])
                                {
                                    isDamaged = true;
                                    break;
                                }
                            }

                            if (isDamaged == true)
                            {
                                continue;
                            }

                            dis = Vector2.Distance(units[i].GetCurPos(), GetCurPos());

                            if (dis < bi.affectRange)
                            {
                                SetDamage(units[i], bi.attacker, bi.damageType, bi.damage);
                                damagedUnit.Add(units[i]);
                            }
                        }
                    }
                }
                else
                {
                    // Homing step toward the live target, with an overshoot check: if the
                    // direction to the target reverses after the step (dot <= 0), the shot snaps
                    // onto the goal instead. Example: target 0.5 away and a step of 0.8 flips the
                    // direction, dot is -1, so it snaps.
                    if (GetGoalPos() != GetCurPos())
                    {
                        Vector2 dir = (GetTargetPos() - GetCurPos()).normalized;
                        Vector2 nextPos = GetCurPos() + dir * GameManager.Instance.GetDeltaTime(true) * bi.velocity;
                        Vector2 nextDir = (GetTargetPos() - nextPos).normalized;
                        float d = 0.0f;
                        d = Vector2.Dot(dir, nextDir);

                        if (d <= 0.0f)
                        {
                            SetCurPos(GetGoalPos());
                        }
                        else
                        {
                            SetCurPos(nextPos);
                        }
                    }
                    else
                    {
                        // The hit is handled on the tick after the shot reaches the goal position.
                        SetDamageByBullet();
                    }
                }
            }    
        }
        else if (bi.bulletType == eBulletType.CurveToGoal)
        {
            // Move
            sumTimeForCurve = Mathf.Clamp(sumTimeForCurve + GameManager.Instance.GetDeltaTime(true), 0.0f, bi.timeToGoal);
            // Progress is multiplied by game speed and clamped to 1. At speed 2 with timeToGoal 1,
            // the arc ends after 0.5 s, but the hit still waits until sumTimeForCurve reaches
            // timeToGoal.
            float bunja = Mathf.Clamp01((sumTimeForCurve / bi.timeToGoal) * GameManager.Instance.GetGameSpeed());

            float curveH = bi.curveHeight;
            // When the target stands higher than the attacker, the arc is raised by 1.
            if (bi.attacker.GetCurPos().y < GetTargetPos().y)
            {
                curveH = curveH + 1.0f;
            }
            // Util.Bezier is given the fired position, the current target position, the progress
            // and the height, so the end of the arc follows a moving target.
            Vector2 curvPos = Util.Bezier(firedPos, GetTargetPos(), bunja, curveH);


            // Orientation is taken toward the next point before moving there, so the sprite faces
            // along the curve.
            this.transform.localRotation = Quaternion.identity;

            // 스크린 좌표에서 목표의 위치를 구함 
            Vector3 relative = this.transform.InverseTransformPoint(curvPos);
            // 그 값을 아크 탄젠트 함수를 이용해 도 단위로 변환 
            float angle = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;
            // 해당 각도만큼 파이프를 회전 
            this.transform.Rotate(0, 0, angle - bi.initAngle);

            SetCurPos(curvPos);

            // The clamp above makes this exact equality reachable.
            if (sumTimeForCurve == bi.timeToGoal)
            {
                SetDamageByBullet();
            }
        }
    }

    /// <summary>
    /// Runs two independent countdowns: autoDestroyTime (from finishTime) and delayDestroyTime
    /// (from DelayDestroy). Whichever finishes first destroys the effect.
    /// </summary>
    private void UpdateEffect()
    {
        if (autoDestroyTime > 0.0f)
        {
            if (sumTimeForAutoDestroy < autoDestroyTime)
            {
                sumTimeForAutoDestroy += GameManager.Instance.GetDeltaTime(true);    
            }
            else
            {
                DoDestroy();
                return;
            }
        }

        if (delayDestroyTime > 0.0f)
        {
            if (sumTimeForDestroy < delayDestroyTime)
            {
                sumTimeForDestroy += GameManager.Instance.GetDeltaTime(true);    
            }
            else
            {
                DoDestroy();
                return;
            }
        }
        
        // After a hit, only the countdowns above run.
        if (hitted == true)
        {
            return;
        }

        if (bi.rotationOnFire)
        {
            // One full turn every 0.2 s; for example, a 0.05 s delta adds 90 degrees.
            float a = GameManager.Instance.GetDeltaTime(true) / 0.2f * 360.0f;
            this.transform.Rotate(new Vector3(0, 0, a));
        }
        
        switch (bi.bulletType)
        {
            case eBulletType.Direct:
            {
                // Direct effects hit on their first tick after firing. With justEffect or
                // destroyAfterEffect set, no damage is dealt here; for destroyAfterEffect,
                // DoDestroy deals it through RunJustFinishEffect.
                hitted = true;


                // gpt가 Effect라면 target이 있는지 없는지를 체크하고 
                // 없다면 자신의 위치를 기준으로 affectRange라를 체크해서 데미지를 입히도록 한다.

                if (bi.justEffect == false && bi.destroyAfterEffect == false)
                {
                    SetDamage();
                }


                // The effect lingers for 2 s, or finishTime + 0.5 s, which matches autoDestroyTime
                // so both countdowns end together.
                if (bi.finishTime == 0.0f)
                {
                    DelayDestroy(2.0f);
                }
                else
                {
                    DelayDestroy(bi.finishTime + 0.5f);
                }
                break;
            }

            case eBulletType.FlyToDirection:
            {
                // Non-piercing FlyToDirection effects do not move here.
                if (bi.isPiercing == true)
                {
                    if (bi.flyDirection == Vector2.zero)
                    {
                        bi.flyDirection = (GetTargetPos() - GetCurPos()).normalized;    
                    }

                    Vector2 thisPos = GetCurPos() + bi.flyDirection * GameManager.Instance.GetDeltaTime(true) * bi.velocity;

                    SetCurPos(thisPos);

                    float dis = Vector2.Distance(GetCurPos(), bi.attacker.GetHitPos());
                    // Piercing shots end once they are more than 20 units from the attacker's hit
                    // position.
                    if (dis > 20)
                    {
                        hitted = true;
                        DoDestroy();
                    }

                    List<Unit> units = UnitManager.Instance.GetEnemies(bi.attacker);

                    for (int i = 0; i < units.Count; i++)
                    {
                        if (units[i].IsDead())
                        {
                            continue;
                        }

                        bool isDamaged = false;
                        for (int j = 0; j < damagedUnit.Count; j++)
                        {
                            if (units[i] == damagedUnit[j])
                            {
                                isDamaged = true;
                                break;
                            }
                        }

                        if (isDamaged == true)
                        {
                            continue;
                        }

                        dis = Vector2.Distance(units[i].GetCurPos(), GetCurPos());

                        if (dis < bi.affectRange)
                        {
                            SetDamage(units[i], bi.attacker, bi.damageType, bi.damage);
                            damagedUnit.Add(units[i]);
                        }
                    }
                }
                break;
            }

            case eBulletType.FlyToGoal:
            {
                // Direction is recomputed every tick, so the effect homes in. A dot of -0.95 or
                // less means the step would pass the target; the effect then snaps onto it, deals
                // damage and is destroyed.
                bi.flyDirection = (GetTargetPos() - GetCurPos()).normalized;

                Vector2 thisPos = GetCurPos() + bi.flyDirection * GameManager.Instance.GetDeltaTime(true) * bi.velocity;

                Vector2 dirCheck = (GetTargetPos() - thisPos).normalized;

                float dotDir = Vector2.Dot(bi.flyDirection, dirCheck);

                if (dotDir <= -0.95f)
                {
                    SetCurPos(GetTargetPos());
                    hitted = true;
                    SetDamage();
                    DoDestroy();
                }
                else
                {
                    SetCurPos(thisPos);
                }
                break;
            }

            case eBulletType.CurveToGoal:
            {
                // Move
                sumTimeForCurve = Mathf.Clamp(sumTimeForCurve + GameManager.Instance.GetDeltaTime(true), 0.0f, bi.timeToGoal);
                // Same arc as the bullet curve. Here the effect deals damage and is destroyed on
                // the tick progress reaches timeToGoal.
                float bunja = (sumTimeForCurve / bi.timeToGoal) * GameManager.Instance.GetGameSpeed();

                float curveH = bi.curveHeight;
                if (bi.attacker.GetCurPos().y < GetTargetPos().y)
                {
                    curveH = curveH + 1.0f;
                }

                Vector2 curvPos = Util.Bezier(firedPos, GetTargetPos(), bunja, curveH);

                this.transform.localRotation = Quaternion.identity;

                // 스크린 좌표에서 목표의 위치를 구함 
                Vector3 relative = this.transform.InverseTransformPoint(curvPos);
                // 그 값을 아크 탄젠트 함수를 이용해 도 단위로 변환 
                float angle = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;
                // 해당 각도만큼 파이프를 회전 
                this.transform.Rotate(0, 0, angle - bi.initAngle);

                SetCurPos(curvPos);

                if (sumTimeForCurve == bi.timeToGoal)
                {
                    hitted = true;
                    SetDamage();
                    DoDestroy();
                }

                break;
            }
           
           default:
            break;
        }
    }

    /// <summary>
    /// Restarts the countdown; a later call replaces an earlier delay.
    /// </summary>
    public void DelayDestroy(float time)
    {
		sumTimeForDestroy = 0.0f;

        delayDestroyTime = time;
    }

    /// <summary>
    /// Returns the world position with z dropped, while SetCurPos writes localPosition.
    /// </summary>
    public Vector2 GetCurPos()
    {
    	return transform.position;
    }

    /// <summary>
    /// FlyToDirection aims at bi.targetPos. With no target it uses bi.goalPos, and for a dead
    /// target the goalPos snapshot from Init.
    /// </summary>
    public Vector2 GetTargetPos()
    {
        if (bi.bulletType == eBulletType.FlyToDirection)
        {
            return bi.targetPos;
        }
        else
        {
            if (bi.target == null)
            {
                return bi.goalPos;
            }
            else
            {
                if (bi.target.IsDead())
                {
                    return goalPos;
                }
                else
                {
                    return bi.target.GetHitPos();    
                }
            }
            
        }
    	
    }

    /// <summary>
    /// Same as GetTargetPos except it ignores FlyToDirection and uses the goalPos field when there
    /// is no target.
    /// </summary>
    public Vector2 GetGoalPos()
    {
        if (bi.target == null)
        {
            return goalPos;
        }
        else
        {
            if (bi.target.IsDead())
            {
                return goalPos;
            }
            else
            {
                return bi.target.GetHitPos();
            }
        }
    }

    /// <summary>
    /// Effects are placed at z -5. Vector2 arguments reach here with z 0, so bullets sit at z 0 in
    /// local space.
    /// </summary>
    void SetCurPos(Vector3 position)
    {
        if (bi.gpt == eGamePrefabType.Effect)
        {
            position.z = -5.0f;
        }

        this.transform.localPosition = position;
    }

    /// <summary>
    /// Plays hitSound only when it is not the empty string.
    /// </summary>
    void PlaySound()
    {
        if (bi.hitSound == string.Empty)
        {
        }
        else
        {
            SoundManager.Instance.PlaySound(bi.hitSound);    
        }
    }

    /// <summary>
    /// Parameterless entry point: Invoke calls it by name, and the movement code calls it on
    /// arrival. It picks the bullet or effect damage path by prefab type.
    /// </summary>
    void SetDamage()
    {
        if (bi.gpt == eGamePrefabType.Bullet)
        {
            SetDamageByBullet();
        }
        else
        {
            SetDamageByEffect();
        }
    }

    /// <summary>
    /// With no target, enemies within affectRange of bi.goalPos take scaled damage. With a target,
    /// the target takes full damage and, when affectRange is positive, units on its team nearby
    /// take scaled damage. Example: damage 100 and factor 0.5 give 100 to the target and 50 to each
    /// nearby unit.
    /// </summary>
    void SetDamageByEffect()
    {
        if (bi.target == null)
        {
            if (bi.affectRange > 0.0f)
            {
                List<Unit> units = UnitManager.Instance.GetInRangeEnemyTeamUnit(bi.attacker, bi.goalPos, bi.affectRange);

                for (int i = 0; i < units.Count; i++)
                {
                    SetDamage(units[i], bi.attacker, bi.damageType, Util.ToLong(bi.damage * bi.affectRangeDamageFactor));
                }
            }
            
            RunFinishEffect(bi.goalPos);
        }
        else
        {
            if (bi.affectRange > 0.0f)
            {
                List<Unit> units = UnitManager.Instance.GetInRangeSameTeamUnit(bi.target, bi.affectRange);

                for (int i = 0; i < units.Count; i++)
                {
                    SetDamage(units[i], bi.attacker, bi.damageType, Util.ToLong(bi.damage * bi.affectRangeDamageFactor));
                }

                SetDamage(bi.target, bi.attacker, bi.damageType, bi.damage);
            }
            else
            {
                SetDamage(bi.target, bi.attacker, bi.damageType, bi.damage);    
            }

            if (bi.target != null)
            {
                RunFinishEffect(bi.target.GetHitPos());
            }   
        }
    }

    /// <summary>
    /// Skipped for destroyAfterEffect, whose finish is handled from DoDestroy. The
    /// SetDamageByBullet calls return at once for effect prefabs.
    /// </summary>
    void RunFinishEffect(Vector2 pos)
    {
        if (bi.destroyAfterEffect == true)
        {
            return;
        }
        else
        {
            if (bi.finishAni == string.Empty)
            {
                SetDamageByBullet();
            }
            else
            {
                if (bi.gpt == eGamePrefabType.Bullet)
                {
                    animator.Play(bi.finishAni);
                }

                SetDamageByBullet();    
            }

            if (bi.justEffect == false)
            {
                if (bi.finishEffect != null)
                {
                    // The spawned copy is marked justEffect, so it deals no damage and starts no
                    // further chain. It lasts 2 s at the hit position.
                    BulletInfo newBi = bi.finishEffect.GetBulletInfo();        
                    newBi.justEffect = true;
                    newBi.finishTime = 2.0f;
                    newBi.initPos = pos;
                    BulletManager.Instance.CreateBullet(newBi);
                }
                else if (bi.finishBulletInfo != null)
                {
                    BulletManager.Instance.CreateBullet(bi.finishBulletInfo);
                }
            }
        }
    }

    /// <summary>
    /// Called only from DoDestroy, and acts only for destroyAfterEffect. The finishEffect branch
    /// spawns the effect, plays the sound and deals the damage; the finishBulletInfo branch only
    /// spawns. If that damage leads back into DoDestroy, the destroyed flag stops it.
    /// </summary>
    void RunJustFinishEffect(Vector2 pos)
    {
        if (bi.destroyAfterEffect == true)
        {
            // 데미지 주고, destroy
            if (bi.finishEffect != null)
            {
                BulletInfo newBi = bi.finishEffect.GetBulletInfo();        
                newBi.justEffect = true;
                newBi.finishTime = 2.0f;
                newBi.initPos = pos;
                BulletManager.Instance.CreateBullet(newBi);

                PlaySound();
                SetDamage();
            }
            else if (bi.finishBulletInfo != null)
            {
                BulletManager.Instance.CreateBullet(bi.finishBulletInfo);
            }
        }
    }

    /// <summary>
    /// tk2d calls this when a clip finishes. Direct bullets hit when their animation ends. Other
    /// bullets with a finishAni reach the second SetDamageByBullet call here, which destroys them
    /// because playedBulletAni is already true.
    /// </summary>
    void AnimationCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        if (bi.bulletType == eBulletType.Direct)
        {
            SetDamageByBullet();
        }
        else if (bi.finishAni != string.Empty)
        {
            SetDamageByBullet();
        }
    }

    /// <summary>
    /// Two-phase hit for sprite bullets. Effects are excluded, and so are timed non-curve bullets,
    /// because UpdateBullet deals their damage. Without finishAni, one call deals damage and
    /// destroys the bullet. With finishAni, the first call plays it and deals damage; the call
    /// after the animation completes destroys it.
    /// </summary>
    void SetDamageByBullet()
    {
        if (bi.gpt != eGamePrefabType.Bullet)
        {
            return;
        }

        if (bi.bulletType != eBulletType.CurveToGoal &&
            bi.finishTime > 0.0f)
        {
            return;
        }
        
        bool destroyThis = false;
        bool needDamage = false;


        if (bi.finishAni == string.Empty)
        {
            destroyThis = true;
            needDamage = true;
        }
        else
        {
            animator.Play(bi.finishAni);

            if (playedBulletAni)
            {
                destroyThis = true;
            }
            else
            {
                needDamage = true;
            }
        }

        if (needDamage && bi.target != null)
        {
            SetDamage(bi.target, bi.attacker, bi.damageType, bi.damage);

            // Splash on the target's team is scaled by affectRangeDamageFactor, on top of the full
            // damage to the target.
            if (bi.affectRange > 0.0f)
            {
                List<Unit> units = UnitManager.Instance.GetInRangeSameTeamUnit(bi.target, bi.affectRange);

                for (int i = 0; i < units.Count; i++)
                {
                    SetDamage(units[i], bi.attacker, bi.damageType, Util.ToLong(bi.damage * bi.affectRangeDamageFactor));
                }
            }

            // finishEffect
            if (bi.finishEffect != null)
            {
                // Spawned from finishEffect's own info, with no position override, unlike in
                // RunFinishEffect.
                BulletInfo newBi = bi.finishEffect.GetBulletInfo();
                BulletManager.Instance.CreateBullet(newBi);
            }
        }

        if (destroyThis)
        {
            DoDestroy();
        }

        playedBulletAni = true;
    }

    /// <summary>
    /// Every hit passes this shot's skill effect type and value along with the damage.
    /// </summary>
    private void SetDamage(Unit target, Unit attacker, eDamageType damageType, long damage)
    {
        target.SetDamage(attacker, damageType, damage, bi.skillEffectType, bi.skillEffectValue);
    }
    
    /// <summary>
    /// Idempotent through the destroyed flag. It sets hitted so any update code still running
    /// stops, cancels a pending delayed SetDamage, runs the destroy-time finish effect at goalPos,
    /// and only then hands the object back to BulletManager and the pool.
    /// </summary>
    public void DoDestroy()
    {
        if (destroyed)
        {
            return;
        }
        destroyed = true;

        hitted = true;

        CancelInvoke();

        if (bi.isSciFiEffect)
        {
            this.GetComponent<ProjectileScript>().OnHit();
        }

        RunJustFinishEffect(goalPos);

        SingletonMono_Destroyable<BulletManager>.Instance.RemoveBullet(this);

        SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);
    }

    void OnCollisionEnter2D (Collision2D coll) {
        // Logs the name of whatever this object collides with.
        Debug.Log ("coll:" + coll.gameObject.name);
    }

    /// <summary>
    /// True when there is no target or the target is dead.
    /// </summary>
    bool IsTargetNullOrDead()
    {
        if (bi.target == null)
        {
            return true;
        }
        else
        {
            if (bi.target.IsDead())
            {
                return true;
            }
        }

        return false;
    }

}
