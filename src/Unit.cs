/*
 * Runs one combat unit on the battlefield, for both heroes and enemies. Init resets the pooled
 * instance and finds its child transforms. It hooks the tk2d animator callbacks, attaches a pooled
 * HP bar, and loads stats: from characterInfo for heroes, or from SetStat's stage formulas for
 * others. A spawn coroutine then reveals the unit and sets readyToBattle. From then on
 * BattleUpdate, called from outside, checks death, ticks skills and the damage flash, honours
 * stun, and dispatches on unitState to the idle, move, return, attack or skill handler. Hits land
 * only when an animation frame tagged "attack" fires, and clip completion returns the unit to
 * IDLE. Damage and heals go through SetDamage, which reads active effects from bulletList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Server20;
using UnityEngine;

//유닛
public class Unit : MonoBehaviour 
{
	/// <summary>
	/// Builds animation clip names (unitID + "Idle" / "AttackSE"), is compared with the prologue
	/// and stage boss IDs, and selects the job that decides an enemy's skill set.
	/// </summary>
	public eUnitID unitID;
	/// <summary>
	/// Ally versus any other value decides the Init branch, the sprite flip, the opposing team and
	/// whether a unit can be picked.
	/// </summary>
	public eUnitTeam unitTeam;
	public eUnitPosition unitPosition;
	public eUnitLevelType unitLevelType;
	/// <summary>
	/// Pooled-object record for this unit's GameObject; Remove hands it back to PoolingManager as
	/// its last step.
	/// </summary>
	public PoolingObjectInfo poi;
    /// <summary>
    /// Spawn point: Init places the unit here, and melee units walk back to it in the RETURN state.
    /// </summary>
    public Vector2 initPos;
    /// <summary>
    /// Hero data source: stats and skills for heroes are read from it, and hero stat getters return
    /// 0 while it is null. Remove clears it.
    /// </summary>
    public UserCharacterInfo characterInfo;
    public bool debugThis;
    #region [Const]
    /// <summary>
    /// Scale applied at Init; SetEffectScale subtracts it so that at exactly 1.2 the HP bar offset
    /// stays at its base value.
    /// </summary>
    private const float ORG_SCALE = 1.2f;
    #endregion
    #region [Variable]
    private float orgScale = 1f;
    public eUnitState unitState = eUnitState.IDLE;
    /// <summary>
    /// Base integer stats for non-heroes, indexed directly by (int)eStatType below
    /// LongValueMaxCount; heroes ignore this array.
    /// </summary>
    public long[] statLongValue = new long[(int)eStatType.LongValueMaxCount];
    /// <summary>
    /// Float stats for non-heroes, indexed by (int)statType - LongValueMaxCount and stored as
    /// percentages; GetStatFloatValue scales them by 0.01.
    /// </summary>
    public float[] statFloatValue = new float[13];
    /// <summary>
    /// Buff factors indexed by (int)eStatType; a 0 entry means "no buff" in GetStatBuffFactor.
    /// </summary>
    private double[] buffFactorValue = new double[14];
    /// <summary>
    /// Movement speed in world units per second of game time; Init sets it to 9.
    /// </summary>
    private float velocity = 0;
    private long maxHP = 0;
    private long curHP = 0;
    private Unit target = null;
    private Vector3 orgHpBarPos = Vector3.zero;
    /// <summary>
    /// Copy of the last position set, so GetCurPos and GetHeadPos can still answer once the Unity
    /// object is destroyed.
    /// </summary>
    private Vector2 lastPos = Vector2.zero;
    /// <summary>
    /// Seconds between normal attacks (lower is faster); GetAttackSpeed recomputes it on every
    /// call.
    /// </summary>
    private float currentAttackSpeed = 0;
    private float recoveryDelay = 0.3f;
    private Transform model = null;
    private Transform character = null;
    protected tk2dSpriteAnimator animator = null;
    protected tk2dSprite sprite = null;
    private tk2dSprite selectRing = null;
    /// <summary>
    /// Last state passed to PlayAni; it stops the same clip from being restarted every tick.
    /// </summary>
    private eUnitState currentPlayState;
    private Transform hpBarPos = null;
    private HPBar hpBar = null;
    private Transform headEffectContainer = null;
    private Transform bodyEffectContainer = null;
    private int hashCode = 0;
    private Color color;
    private Color orgColor = Color.white;
    /// <summary>
    /// Base sprite color used instead of orgColor while a Chilling effect is on the unit.
    /// </summary>
    private Color chillingColor = new Color(154 / 255f, 184 / 255f, 1.0f);
    /// <summary>
    /// Countdown for the hit flash: solid damageColor while above damageEffectTime2, then a fade
    /// over the last damageEffectTime2 seconds.
    /// </summary>
    private float damageEffectTime = 0;
    private Color damageColor = new Color(1f, 0, 0, 1f);
    private float damageEffectTime1 = 0.05f;
    private float damageEffectTime2 = 0.03f;
    /// <summary>
    /// Every skill this unit owns; all of them tick in UpdateSkill and are unsubscribed in Remove.
    /// </summary>
    private List<SkillData> skillList = new List<SkillData>();
    /// <summary>
    /// Skills that reported ready and wait to be cast; CastSkill keeps each entry unique.
    /// </summary>
    private Queue<SkillData> skillQueue = new Queue<SkillData>();
    /// <summary>
    /// Skill being cast or about to be cast; ProcessSkill1-3 fire it, and SetUseSkill clears it.
    /// </summary>
    private SkillData currentSkill = null;
    /// <summary>
    /// Hero-only mirror of queued skills, pushed to the hero skill UI after every change.
    /// </summary>
    public List<SkillData> readySkillList = new List<SkillData>();
    /// <summary>
    /// Attack clip FPS captured the first time the attack clip plays; it is the base that
    /// attack-speed buffs scale.
    /// </summary>
    private float defaultAttackClipFPS = 0;
    /// <summary>
    /// False until coSpawnEffect finishes; BattleUpdate does nothing before then.
    /// </summary>
    private bool readyToBattle = false;
    /// <summary>
    /// Effects currently on this unit; IsExistEffect and GetEffectValue scan it, and AddBullet /
    /// RemoveBullet maintain it.
    /// </summary>
    private List<BulletInfo> bulletList = new List<BulletInfo>();
    private Color selectRingColor = Color.white;
    /// <summary>
    /// Melee reach used by IsTargetInAttackRange; Init may widen it for the prologue and the first
    /// stage boss.
    /// </summary>
    private float defaultAttackRange = 1;
    protected BulletInfo bullet = null;
    #endregion
    #region [Variable-Update]
    private long lfvalue = 0;
    private int ifvalue = 0;
    private long[] lfvalues = new long[100];
    private int[] ifvalues = new int[100];
    #endregion
    #region [Variable- Stat]
    /// <summary>
    /// Difficulty level set by SetStat (stage * 2 by default) and reused by GetEnemySkillLevel for
    /// world-map dungeon bosses.
    /// </summary>
    private int diffLevel = 0;
    #endregion
    #region [Variable- SoundResource]
    protected string attackSound = string.Empty;
    #endregion
    #region [Unity]
    /// <summary>
    /// Prepares a (possibly reused) pooled unit; it must run after unitID, unitTeam, unitLevelType,
    /// initPos and, for heroes, characterInfo are set. Stats must exist before curHP is read from
    /// Stamina at the end.
    /// </summary>
    public virtual void Init()
	{
        // Every per-battle field is reset first, because pooled instances keep their values from
        // the previous use.
        defaultAttackRange = 1;
        bullet = null;
        selectRingColor = Color.white;
        readyToBattle = false;
        skillList.Clear();
        skillQueue.Clear();
        readySkillList.Clear();
        currentSkill = null;
        defaultAttackClipFPS = 0;
        bulletList.Clear();
        attackSound = string.Empty;
        // Identifier mixes the current time with the object name, so two spawns of the same prefab
        // get different values.
        hashCode = (Util.Now() + name).GetHashCode();

        // The child transform paths are fixed; a prefab without Model/Character, HPBarPos, effect
        // containers or SelectRing throws here.
        model = transform.Find("Model");
        character = model.Find("Character");
        animator = character.gameObject.GetComponent<tk2dSpriteAnimator>();
        // The delegates are assigned, not added, so re-running Init on a pooled unit replaces them
        // instead of stacking them.
        animator.AnimationEventTriggered = AnimationEventDelegate;
        animator.AnimationCompleted = AnimationCompleteDelegate;
        sprite = character.gameObject.GetComponent<tk2dSprite>();
        hpBarPos = transform.Find("HPBarPos");
        headEffectContainer = transform.Find("HeadEffectContainer");
        bodyEffectContainer = transform.Find("BodyEffectContainer");        
        selectRing = transform.Find("SelectRing").GetComponent<tk2dSprite>();
        
        // Default clip speed; PlayAni later rescales it for attack clips from the value captured
        // on the first attack.
        animator.ClipFps = 10;
        velocity = 9f;
        orgScale = ORG_SCALE; 
        
        // Each unit takes its own HP bar from the pool and parents it under the battle UI
        // container; Remove returns it through hpBar.Remove.
        var hpBarPoi = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.UI, "HPBar");
        hpBarPoi.go.transform.SetParent(SingletonMono_Destroyable<UIManager>.Instance.battleUI_UnitContainer.transform);
        hpBarPoi.go.transform.position = Vector3.zero;
        hpBarPoi.go.transform.localScale = Vector3.one;
        hpBar = hpBarPoi.go.GetComponent<HPBar>();
        hpBar.Init(hpBarPoi, this);
        ShowSelected(false);
        #region [Only Unit Set]
        // Allies take stats from characterInfo, so only scale, attack interval, selection ring and
        // prologue reach are set here.
        if (IsAlly())
        {
            SetOrgScale(orgScale);
            currentAttackSpeed = GetBaseAttackSpeed();

            // Restores the selection ring if this hero is the one currently selected in HeroUI.
            if (SingletonMono_Destroyable<HeroUI>.Instance.GetSelectedHero() == characterInfo)
            {
                ShowSelected(true);
            }
            // During the prologue, ally melee reach depends on the prologue step: 1.5 in step 1, 2
            // otherwise.
            if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
            {
                if (SingletonMono_Destroyable<GameManager>.Instance.GetProlougeStep() == 1)
                {
                    defaultAttackRange = 1.5f;
                }
                else
                {
                    defaultAttackRange = 2;
                }
            }
        }
        else
        {
            SetOrgScale(orgScale);
            // Enemies compute their stats before SetSkillList and before curHP is copied from
            // Stamina below.
            SetStat();
            currentAttackSpeed = UnityEngine.Random.Range(2.5f, 3.5f);

            // Elite and boss tiers show a colored ring; SetShow applies selectRingColor only in
            // Stage games.
            switch (unitLevelType)
            {
                case eUnitLevelType.Elite:
                    ShowSelected(true);
                    selectRingColor = Util.ToColor(255, 109, 109);
                    break;
                case eUnitLevelType.StageBoss:
                    ShowSelected(true);
                    selectRingColor = Color.red;
                    break;
                case eUnitLevelType.Boss:
                    ShowSelected(true);
                    selectRingColor = Color.red;
                    break;
            }
            // During the prologue the prologue boss reaches 2 and other enemies 1.5; afterwards
            // only the first stage boss gets 1.5.
            if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
            {
                if (unitID == SingletonMono_Destroyable<UnitManager>.Instance.GetProlougeBoss())
                {
                    defaultAttackRange = 2;
                }
                else
                {
                    defaultAttackRange = 1.5f;
                }
            }
            else if(SingletonMono_Destroyable<UnitManager>.Instance.GetStageBoss(0) == unitID)
            {
                defaultAttackRange = 1.5f;
            }
        }
        #endregion

        #region [All Unit Set]
        // Shared setup: skills first, then full HP from the Stamina stat, a cleared target, IDLE
        // state and animation, and the unit hidden at initPos until the spawn effect finishes.
        SetSkillList();
        curHP = GetStatLongValue(eStatType.Stamina);
        SetTarget(null);
        damageEffectTime = 0;
        SetCurState(eUnitState.IDLE);
        PlayAni(eUnitState.IDLE);
        animator.Resume();
        SetShow(false);
        SetCurPos(initPos);
        SetInitFlip();
        #endregion
        // Battle only starts once this coroutine sets readyToBattle.
        StartCoroutine(coSpawnEffect());
	}

    private void Update()
    {
        lfvalue = UnityEngine.Random.Range(0, Int32.MaxValue);
        ifvalue = UnityEngine.Random.Range(0, 10000);

        for(int i = 0; i < lfvalues.Length; i++)
        {
            lfvalues[i] = UnityEngine.Random.Range(0, Int32.MaxValue);
            ifvalues[i] = UnityEngine.Random.Range(0, 100000);
        }
    }

    /// <summary>
    /// Staggers appearances by slot: the wait is GetTime(0.07 / game speed) multiplied by the
    /// numeric value of unitPosition. A smoke puff then plays for 0.35 / game speed seconds before
    /// the unit is shown.
    /// </summary>
    private IEnumerator coSpawnEffect()
    {
        yield return new WaitForSeconds(SingletonMono_Destroyable<GameManager>.Instance.GetTime(0.07f / SingletonMono_Destroyable<GameManager>.Instance.GetGameSpeed()) * (int)unitPosition);
        var poi = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.Effect, "CFX3_Hit_SmokePuff");
        poi.go.transform.SetParent(GetEffectContainer(eEffectContainerType.Body));
        poi.go.transform.localPosition = Vector3.zero;
        poi.go.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(0.35f / SingletonMono_Destroyable<GameManager>.Instance.GetGameSpeed());
        // The smoke effect goes back to the pool before the unit is revealed, so it is never left
        // parented to a removed unit.
        SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);

        SetShow(true);
        readyToBattle = true;
        yield return null;
    }

    /// <summary>
    /// Per-tick driver, called from outside rather than by Unity. The order matters: the death
    /// check comes first, then HP bar, skills and hit flash update even when stunned, and only then
    /// does the state machine run.
    /// </summary>
    public void BattleUpdate()
	{
        if (!readyToBattle)
        {
            return;
        }
        if (debugThis)
        {
            int a = 1;
        }
        // A unit at 0 HP starts its death sequence here and does nothing else this tick.
        if (CheckDie())
		{
			return;
		}

        hpBar.BattleUpdate();
        UpdateSkill();
        DamagedEffect();

        // Stun returns before the state switch and before the attack timer advances, so cooldown
        // does not run while stunned.
        if (IsStunNow())
        {
            return;
        }
        
        // ATTACKING and CASTING_* states fall to default on purpose: they wait for animation
        // events and completion callbacks to move on.
        switch (unitState)
        {
            case eUnitState.IDLE:
                DoIdle();
                break;
            case eUnitState.MOVE:
                DoMove();
                break;
            case eUnitState.RETURN:
                DoReturn();
                break;
            case eUnitState.ATTACK:
                DoAttack();
                break;
            case eUnitState.SKILL:
                DoUseSkill();
                break;
            case eUnitState.PAUSE:
                break;
            default:
                break;
        }

        // The normal-attack timer advances on every non-stunned tick, whatever the state, using
        // game delta time.
        sumTimeForAttack += SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime();
    }
    #endregion
    #region [Update Unit State]
    /// <summary>
    /// Decides the next state from IDLE. Melee units go home when they have nothing to do, walk to
    /// a target before a normal hit, and cast non-Normal / non-ActiveDebuff skills in place. Ranged
    /// units cast or attack from where they stand.
    /// </summary>
    private void DoIdle()
    {
        if (debugThis)
        {
            int a = 1;
        }
        // The first stage boss picks a new random target on every idle tick instead of keeping
        // one.
        if (SingletonMono_Destroyable<UnitManager>.Instance.GetStageBoss(0) == unitID)
        {
            SetTarget(GetEnemy());
        }

        PlayAni(eUnitState.IDLE);

        if (!CanNormalAttack())
        {
            if (skillQueue.Count > 0 && currentSkill == null)
            {
                currentSkill = skillQueue.Dequeue();
            }

            if (IsMelee())
            {
                //날아가는 타격은 없기땜에 레인지 스킬은 밀릐가 없다고 판단하면됨.
                if (currentSkill == null)
                {
                    if (!IsInitPos())
                    {
                        SetCurState(eUnitState.RETURN);
                        return;
                    }    
                }
                else if(currentSkill.GetSkillType() == eSkillType.ActiveStand)
                {
                    if (!IsInitPos())
                    {
                        SetCurState(eUnitState.RETURN);
                        return;
                    }
                }
            }
        }

        // Searching variant: a missing or dead target is replaced by GetEnemy; with no enemy left,
        // melee units return home and others wait.
        if (IsTargetIsNull(true))
        {
            if (IsMelee())
            {
                if (!IsInitPos())
                {
                    SetCurState(eUnitState.RETURN);
                    return;
                }
            }
            return;
        }
        
        // Nothing is ready (no skill and cooldown not elapsed), so the unit stays idle until the
        // timer catches up.
        if (!CanAttack())
        {
            return;
        }

        if (IsMelee())
        {
            if (currentSkill != null)
            {
                // Skills other than Normal and ActiveDebuff are cast from the current spot; those
                // two types still need the melee approach.
                if (currentSkill.GetSkillType() != eSkillType.Normal && currentSkill.GetSkillType() != eSkillType.ActiveDebuff)
                {
                    SetCurState(eUnitState.SKILL);
                    return;
                }
                else
                {
                    SetCurState(eUnitState.MOVE);
                }
            }
            else
            {
                SetCurState(eUnitState.MOVE);
            }
        }
        else
        {
            if (CanUseSkill())
            {
                SetCurState(eUnitState.SKILL);
            }
            else
            {
                SetCurState(eUnitState.ATTACK);
            }
        }
    }
    /// <summary>
    /// Walks toward the target until it is in range, then switches to SKILL if one is pending,
    /// otherwise to ATTACK. Losing the target sends the unit home.
    /// </summary>
    private void DoMove()
    {        
        if (debugThis)
        {
            int a = 1;
        }
        if (IsTargetIsNull(true))
        {
            SetCurState(eUnitState.RETURN);
            return;
        }
        

        if (IsTargetInAttackRange())
        {
            if (CanUseSkill())
            {
                SetCurState(eUnitState.SKILL);
            }
            else
            {
                SetCurState(eUnitState.ATTACK);
            }
        }
        else
        {
            // Step length is velocity times game delta; for example 9 units/s at 0.016 s gives
            // about 0.144 units per tick.
            Vector2 direction = (GetTarget().GetCurPos() - GetCurPos()).normalized;
            Vector2 newPos = GetCurPos() + direction * velocity * (float)(SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime());
            SetCurPos(newPos);
        }
    }
    /// <summary>
    /// Walks back toward initPos at the same speed as DoMove and detects overshoot instead of
    /// stopping short.
    /// </summary>
    private void DoReturn()
    {
        if (debugThis)
        {
            int a = 1;
        }

        PlayAni(eUnitState.IDLE);
        //인터벌 구하고
        Vector2 direction = (initPos - GetCurPos()).normalized;
        //예상 이동방향얻고
        Vector2 newPos = GetCurPos() + direction * velocity * (float)(SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime());
        //유닛의 예상이동방향 얻고.
        Vector2 newdir = (initPos - newPos).normalized;

        // If the step passes initPos, the direction to home flips and the dot product is near -1.
        // For example, 0.1 units away with a 0.144 step gives -1, so the unit snaps to initPos
        // exactly.
        float dot = Vector2.Dot(direction, newdir);
        if(dot < -0.9f)
        {
            SetCurPos(initPos);
            SetCurState(eUnitState.IDLE);
        }
        else
        {
            SetCurPos(newPos);
        }
        

        // Also ends the walk when the step lands within Vector2 equality tolerance of initPos.
        if (IsInitPos())
        {
            SetCurState(eUnitState.IDLE);
        }
    }
    /// <summary>
    /// Starts a normal attack: the timer restarts and the clip plays in ATTACKING. Damage itself is
    /// applied later from the clip's "attack" event frame.
    /// </summary>
    private void DoAttack()
    {
        if (debugThis)
        {
            int a = 1;
        }
        if (!CanAttack())
        {
            SetCurState(eUnitState.IDLE);
            return;
        }
        
        //다음 타깃이 완전히 죽지 않은 타깃일 수 있으니 타깃이 없다면 넉아웃
        if (IsTargetIsNull(true))
        {
            SetCurState(eUnitState.IDLE);
            return;
        }
                
        sumTimeForAttack = 0;
        SetCurState(eUnitState.ATTACKING);
        PlayAni(eUnitState.ATTACK);
    }
    /// <summary>
    /// Begins casting: uses currentSkill or takes the next queued one, then sets the skill's
    /// casting state and plays its animation. CanUseSkill being true guarantees one of the two
    /// exists, so Dequeue does not run on an empty queue.
    /// </summary>
    private void DoUseSkill()
    {
        if (!CanAttack())
        {
            SetCurState(eUnitState.IDLE);
            return;
        }

        if (CanUseSkill())
        {
            if (currentSkill == null)
            {
                currentSkill = skillQueue.Dequeue();
            }
            SetCurState(currentSkill.GetCastingSkillState());
            PlayAni(currentSkill.GetSkillState());
        }
    }
    /// <summary>
    /// Returns true when there is no living target. With searchTargetIsNull it first tries GetEnemy
    /// and reports whether that found one. Without it, a null target is only reported, and a dead
    /// target is cleared.
    /// </summary>
    public bool IsTargetIsNull(bool searchTargetIsNull = false)
    {
        if(GetTarget() == null)
        {
            if (searchTargetIsNull)
            {
                SetTarget(GetEnemy());
                if (GetTarget() == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        if(GetTarget().IsDead())
        {
            if (searchTargetIsNull)
            {
                SetTarget(GetEnemy());
                if (GetTarget() == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                SetTarget(null);
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// A pending skill lets the unit act even while the normal-attack cooldown is still running.
    /// </summary>
    private bool CanAttack()
    {
        if ( CanUseSkill() )
        {
            return true;
        }
        return CanNormalAttack();
    }
    /// <summary>
    /// Ready once accumulated time reaches the current interval; for example, an interval of 1.4 s
    /// needs at least 1.4 s of game time since the last reset.
    /// </summary>
    private bool CanNormalAttack()
    {
        if(sumTimeForAttack >= GetAttackSpeed())
        {
            return true;
        }
        return false;
    }
    private SkillData GetCurrentSkill()
    {
        return skillQueue.ToArray()[0];
    }
    /// <summary>
    /// Uses Vector2 ==, which allows only a tiny difference; DoReturn snaps to initPos so this
    /// becomes true.
    /// </summary>
    private bool IsInitPos()
    {
        return initPos == GetCurPos();
    }
	/// <summary>
	/// Only melee units check distance; for any non-melee unit, any existing target counts as in
	/// range.
	/// </summary>
	private bool IsTargetInAttackRange()
	{
        if( GetTarget() == null )
        {
            return false;
        }

        if ( !IsMelee() )
        {
            return true;
        }


        if (Vector2.Distance(this.GetCurPos(), GetTarget().GetCurPos()) <= defaultAttackRange)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// The prologue boss and world-map dungeon bosses ignore stun. Otherwise a Stun effect pauses
    /// the animator, and its absence resumes it on every call.
    /// </summary>
    private bool IsStunNow()
    {
        if(unitID == SingletonMono_Destroyable<UnitManager>.Instance.GetProlougeBoss())
        {
            return false;
        }
        if(unitLevelType == eUnitLevelType.WorldMapDungeonBoss)
        {
            return false;
        }
        if (debugThis)
        {
            int a = 1;
        }
        if(IsExistEffect(eSkillEffectType.Stun))
        {
            animator.Pause();
            return true;
        }

        animator.Resume();
        return false;        
    }
    /// <summary>
    /// Every owned skill is ticked each battle tick, including while the unit is casting, moving or
    /// stunned.
    /// </summary>
    private void UpdateSkill()
    {
        for(int i = 0; i < skillList.Count; i++)
        {
            var skill = skillList[i];
            skill.BattleUpdate();            
        }
    }
    private bool CheckDie()
    {
        if (curHP <= 0)
        {
            ProcessDie(true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Skips the knockback, fade and reward: the unit is marked DEAD, hidden and removed at once.
    /// </summary>
    public void ProcessDieImmediately()
    {
        StopAllCoroutines();
        SetCurState(eUnitState.DEAD);
        SetShow(false);
        Remove();
    }
    /// <summary>
    /// CheckDie calls this every tick while HP is 0, so the DIE/DEAD guard keeps the death sequence
    /// from starting twice.
    /// </summary>
    public void ProcessDie(bool doReward = true)
    {
        if (GetCurState() == eUnitState.DIE || GetCurState() == eUnitState.DEAD)
        {
            return;
        }
        SetCurState(eUnitState.DIE);
        // Killing the Darkwizard during the prologue ends the prologue instead of playing the
        // normal death; the unit stays in DIE.
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() && unitID == eUnitID.Darkwizard)
        {
            SingletonMono_Destroyable<GameManager>.Instance.FinishProlouge();
            return;
        }
        StartCoroutine(coProcessDie(doReward));
    }
    /// <summary>
    /// Death sequence: a short knockback, HP bar and ring hidden, effects removed, a fade-out, then
    /// a 0.2 s wait. After that the unit is marked DEAD and hidden, rewards are granted if asked,
    /// and Remove is called. Each loop waits while the game is paused.
    /// </summary>
    private IEnumerator coProcessDie(bool doReward)
    {
        var tempPos = GetCurPos();
        var forcePower = 0.07f;
        var playTime = 0.3f;
        var sumTime = 0f;
        var inverse = false;

        // Knockback over 0.3 s: the unit's x is offset from its death position by (1 - curve) *
        // 0.07; inverse is false here, so the offset is toward +x.
        while (true)
        {
            if (SingletonMono_Destroyable<GameManager>.Instance.IsPause())
            {
                yield return null;
                continue;
            }


            // Progress only advances on ticks with positive game delta time.
            if (SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime() > 0)
            {
                sumTime = Mathf.Clamp(sumTime + SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(), 0, playTime);

                var value = 1 - SingletonMono_Destroyable<UnitManager>.Instance.curveForScale.Evaluate(sumTime / playTime);
                if (inverse)
                {
                    SetCurPos(tempPos + new Vector2(value * -forcePower, 0));
                }
                else
                {
                    SetCurPos(tempPos + new Vector2(value * forcePower, 0));
                }

            }

            yield return null;
            // Clamp returns exactly playTime at the end, so the exact equality check is enough to
            // leave the loop.
            if (sumTime == playTime)
            {
                break;
            }
        }

        hpBar.SetSow(false);

        ShowSelected(false);
        
        SingletonMono_Destroyable<BulletManager>.Instance.RemoveBullet(this);

        // The fade lasts 0.5 / game speed seconds; for example, 0.25 s at speed 2. Alpha follows 1
        // - curve.
        playTime = 0.5f / SingletonMono_Destroyable<GameManager>.Instance.GetGameSpeed();
        sumTime = 0;
        while (true)
        {
            if (SingletonMono_Destroyable<GameManager>.Instance.IsPause())
            {
                yield return null;
                continue;
            }

            sumTime = Mathf.Clamp(sumTime + SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(), 0, playTime);
            var value = 1 - SingletonMono_Destroyable<UnitManager>.Instance.curveForScale.Evaluate(sumTime / playTime);

            sprite.color = new Color(orgColor.r, orgColor.g, orgColor.b, value);
            inverse = !inverse;
            yield return null;
            if (sumTime == playTime)
            {
                break;
            }
        }
        yield return new WaitForSeconds(0.2f / SingletonMono_Destroyable<GameManager>.Instance.GetGameSpeed());
        while (SingletonMono_Destroyable<GameManager>.Instance.IsPause())
        {
            yield return null;
        }
        SetCurState(eUnitState.DEAD);
        SetShow(false);

        if (doReward)
        {
            DoReward();   
        }
        
        Remove();         
    }
    /// <summary>
    /// Rewards are granted only after the prologue, only for non-hero units, and only in Stage
    /// games.
    /// </summary>
    private void DoReward()
    {
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
        {
            return;
        }

        if (IsHero())
        {
            return;
        }
        if(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() != eGameType.Stage)
        {
            return;
        }
        DoDropItem();
        DoRewardSilver();
    }
    /// <summary>
    /// Drops when the random roll is at or below the drop rate; with a rate of 0.3, about 30% of
    /// kills drop one random item.
    /// </summary>
    private void DoDropItem()
    {
        if (Singleton<DataManager>.Instance.userData.GetItemDropRate() < UnityEngine.Random.Range(0f, 1f))
        {
            return;
        }
        SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(Singleton<ItemData>.Instance.GetRandomItem(), 1);
    }
    /// <summary>
    /// Silver = ceil(2 * log base 1.3 of the stage), then raised by the artifact bonus. For
    /// example, stage 100 gives ceil(35.1) = 36, and a 0.5 bonus makes it 54. Stage 1 gives 0.
    /// </summary>
    private void DoRewardSilver()
    {
        float silverValue = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.SilverDropRateIncrease);
        int rewardSilver = Mathf.CeilToInt(2f * Mathf.Log(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage(), 1.3f));
        rewardSilver = Mathf.CeilToInt(rewardSilver + (rewardSilver * silverValue));
        // Performance option 0, or a missing silver UI item, adds the silver directly. Otherwise a
        // flying GettingAssetEffect is created with the amount at the unit's screen position.
        if (GameOption.GetOptionValue(eOptionType.GamePerformance) == 0)
        {
            Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Silver, rewardSilver);
            return;
        }
        var assetItem = SingletonMono_Destroyable<AssetUI>.Instance.GetAssetItem(eAssetType.Silver);
        if(assetItem == null)
        {
            Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Silver, rewardSilver);
            return;
        }
        var poi = SingletonMono<PoolingManager>.Instance.GetPoolingObject(eGamePrefabType.UI, "GettingAssetEffect");
        var get = poi.go.GetComponent<GettingAssetEffect>();
        get.StartAni(poi, eAssetType.Silver, rewardSilver);
        poi.go.transform.SetParent(SingletonMono_Destroyable<UIManager>.Instance.uiEffectContainer.transform);
        // Converts the unit's world position through the main camera to screen space, then into
        // the UI camera's world space.
        var pos = SingletonMono_Destroyable<UIManager>.Instance.uiCamera.ScreenToWorldPoint(SingletonMono_Destroyable<UIManager>.Instance.mainCamera.WorldToScreenPoint(GetCurPos()));
        poi.go.transform.position = pos;
        poi.go.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Tears the unit down and returns it to the pool. Skill event handlers are unsubscribed
    /// because hero SkillData objects come from characterInfo and would otherwise keep calling this
    /// instance.
    /// </summary>
    public void Remove()
    {
        hpBar.SetSow(false);
        hpBar.Remove();
        SingletonMono_Destroyable<BulletManager>.Instance.RemoveBullet(this);
        SingletonMono_Destroyable<UnitManager>.Instance.RemoveUnit(this);
        ClearReadySkill();
        for(int i = 0; i < skillList.Count; i++)
        {
            var skill = skillList[i];
            skill.skillReadyEvent -= Skill_skillReadyEvent;
        }
        characterInfo = null;
        StopAllCoroutines();
        CancelInvoke();
        // Destroys only this Unit component; the GameObject itself goes back to the pool on the
        // next line.
        Destroy(this);
        SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);
    }
    #endregion
    #region [Unit- Status]
    /// <summary>
    /// Showing restores a white sprite and, in Stage games only, the ring color. Hiding makes both
    /// transparent. The HP bar follows the same flag.
    /// </summary>
    public void SetShow(bool show)
	{
        if(show)
        {
            sprite.color = Color.white;
            if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.Stage)
            {
                selectRing.color = selectRingColor;
            }
        }
        else
        {
            sprite.color = Color.clear;
            selectRing.color = Color.clear;
        }
        hpBar.SetSow(show);
    }
    public void SetSelectRingColor(Color color)
    {
        selectRing.color = color;
    }
    /// <summary>
    /// Freezes the animation and parks the unit in PAUSE, a state BattleUpdate dispatches to
    /// nothing.
    /// </summary>
    private void SetPause(float duration)
    {
        PauseAni();
        SetCurState(eUnitState.PAUSE);
        return;
    }
    public void SetUserNickname(string nickname)
    {
        hpBar.SetUserNickName(nickname);
    }
    #endregion
    #region [Unit - Normal Attack Control]
    /// <summary>
    /// 공격 시간 측정값
    /// </summary>
    float sumTimeForAttack = 0;
    #endregion
    /// <summary>
    /// The first stage boss attacks a random enemy; every other unit targets the nearest one.
    /// </summary>
    private Unit GetEnemy()
	{
        if (unitID == SingletonMono_Destroyable<UnitManager>.Instance.GetStageBoss(0))
        {
            return SingletonMono_Destroyable<UnitManager>.Instance.GetRandomEnemy(this);
        }
        else
        {
            return SingletonMono_Destroyable<UnitManager>.Instance.GetNearestEnemy(this);
        }
	}
	/// <summary>
	/// Plays the clip for a state at most once per change. WAIT uses the Idle clip, and ATTACK and
	/// SKILL1-3 share "AttackSE". DIE and DEAD return before being recorded.
	/// </summary>
	private void PlayAni(eUnitState state)
	{
        if (currentPlayState == state)
        {
            return;
        }
        if(debugThis)
        {
            int a = 1;
        }

        var aniName = string.Empty;
        switch (state)
		{
            case eUnitState.IDLE:
                aniName = unitID.ToString() + "Idle";
                break;
            case eUnitState.WAIT:
                aniName = unitID.ToString() + "Idle";
				break;
            case eUnitState.ATTACK:
            case eUnitState.SKILL1:
            case eUnitState.SKILL2:
            case eUnitState.SKILL3:
                aniName = unitID.ToString() + "AttackSE";
                break;
			case eUnitState.DIE:
				return;
			case eUnitState.DEAD:
				return;
        }
        currentPlayState = state;

        // In SKILL3 the state is recorded but no new clip is started.
        if (unitState == eUnitState.SKILL3)
        {
            return;
        }
		animator.Play(aniName);
		// Attack clips speed up with AttackSpeedUp: FPS = base * (1 + value). For example, a base
		// of 10 and 0.5 gives 15 FPS.
		if (currentPlayState == eUnitState.ATTACK)
		{
			if (defaultAttackClipFPS == 0)
			{
				defaultAttackClipFPS = animator.ClipFps;
			}            
            animator.ClipFps = defaultAttackClipFPS + (defaultAttackClipFPS * GetEffectValue(eSkillEffectType.AttackSpeedUp));
		}
	}
    private void ResumeAni()
    {
        animator.Resume();
    }
    private void PauseAni()
    {
        animator.Pause();
    }
    #region [Attack]
    /// <summary>
    /// Empty here; subclasses supply the actual normal-hit behaviour when the "attack" frame fires
    /// in ATTACKING.
    /// </summary>
    protected virtual void ProcessAttack()
    {
    }
    /// <summary>
    /// Fires the pending skill from the animation event; a missing currentSkill means nothing to
    /// cast.
    /// </summary>
    protected virtual void ProcessSkill1()
    {
        if (currentSkill == null)
        {
            return;
        }

        currentSkill.SetAndUseSkill(this);
    }
    protected virtual void ProcessSkill2()
    {
        if (currentSkill == null)
        {
            return;
        }

        currentSkill.SetAndUseSkill(this);
    }
    protected virtual void ProcessSkill3()
    {
        if (currentSkill == null)
        {            
            return;
        }

        currentSkill.SetAndUseSkill(this);
    }
    #endregion
    public long GetAttack()
    {
        return Util.ToLong(GetStatLongValue(eStatType.Attack));
    }
	/// <summary>
	/// Applies a hit or heal to this unit. Physical or magic damage passes invincibility, time
	/// scaling, hit/evade, bonuses, defence, reductions, crit, floors and caps before HP changes.
	/// It then handles reflection and Rage of Blood life steal, records DPS for owned attackers,
	/// and shows combat text.
	/// </summary>
	public void SetDamage(Unit attacker, eDamageType damageType, long damage, eSkillEffectType skillEffectType = eSkillEffectType.None, float skillEffectValue = 0.0f)
    {
        // Hits and heals from a missing or dead attacker are ignored entirely, including
        // self-heals passed with attacker = this.
        if (attacker == null)
        {
            return;
        }
        if (attacker.IsDead())
        {
            return;
        }

        long rawDamage = damage;
        var combatTextType = eCombatTextType.NormalDamage;

        if (damageType == eDamageType.PhysicsDamage || damageType == eDamageType.MagicDamage)
        {
            // Invincibility effects are bypassed only for the prologue boss's attacks.
            if (attacker.unitID != SingletonMono_Destroyable<UnitManager>.Instance.GetProlougeBoss())
            {
                if (IsExistEffect(eSkillEffectType.InvincibleAll))
                {
                    return;
                }
                if (damageType == eDamageType.PhysicsDamage)
                {
                    if (IsExistEffect(eSkillEffectType.InvinciblePhysics))
                    {
                        return;
                    }
                }
                else
                {
                    if (IsExistEffect(eSkillEffectType.InvincibleMagic))
                    {
                        return;
                    }
                }
            }

            // Enemy attacks grow stronger after 30 s of battle. In dungeons, damage is multiplied
            // by time / 30, so at 60 s it doubles.
            if (attacker.IsEnemy())
            {
                if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.Dungeon)
                {
                    var gameTime = SingletonMono_Destroyable<GameManager>.Instance.GameSumTimeForBattle();
                    if (damage > 0 && gameTime > 30)
                    {
                        damage = Util.ToLong((damage * gameTime) / 30);
                    }
                }
                else if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.WorldMapDungeon)
                {
                    var gameTime = SingletonMono_Destroyable<GameManager>.Instance.GameSumTimeForBattle();
                    if (damage > 0 && gameTime > 30)
                    {
                        damage = Util.ToLong((damage * (gameTime / 30)));
                    }
                    // World-map dungeon bonus: +10% per missing ally member, with at least 1
                    // counted. For example, 5 members with 3 alive gives +20%, and none missing
                    // still gives +10%.
                    damage = damage + Util.ToLong(damage * (Mathf.Clamp(SingletonMono_Destroyable<GameManager>.Instance.GetTotalMemberCount() - SingletonMono_Destroyable<UnitManager>.Instance.GetAliveUnitCount(eUnitTeam.Ally), 1,
                    SingletonMono_Destroyable<GameManager>.Instance.GetTotalMemberCount()) * 0.1f));
                }
                else if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.Stage)
                {
                    // In Stage games, time scaling only applies on stages that are multiples of
                    // 500.
                    if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() % 500 == 0)
                    {
                        var gameTime = SingletonMono_Destroyable<GameManager>.Instance.GameSumTimeForBattle();
                        if (damage > 0 && gameTime > 30)
                        {
                            damage = Util.ToLong((damage * (gameTime / 30)));
                        }
                    }
                }
            }

            // PvP time scaling applies to attackers of either team.
            if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.PvP)
            {
                var gameTime = SingletonMono_Destroyable<GameManager>.Instance.GameSumTimeForBattle();
                if (damage > 0 && gameTime > 30)
                {
                    damage = Util.ToLong((damage * (gameTime / 30)));
                }
            }

            // HP steal takes effect value times the target's max HP, capped by the same fraction
            // of the attacker's max HP, at least 1, and at most the target's current HP. For
            // example, max HPs of 1000 and 500 with 0.1 steal 50.
            if (skillEffectType == eSkillEffectType.HPSteel)
            {
                long stealHP = Util.ToLong(GetMaxHP() * skillEffectValue);
                if(stealHP > (attacker.GetMaxHP() * skillEffectValue))
                {
                    stealHP = Util.ToLong(attacker.GetMaxHP() * skillEffectValue);
                }
    
                if(stealHP < 1)
                {
                    stealHP = 1;
                }
                if ((curHP - stealHP) < 1)
                {
                    stealHP = curHP;
                }
                if (stealHP == 0)
                {
                    return;
                }

                curHP = Util.ToLong(Mathf.Clamp(curHP - stealHP, 0, GetMaxHP()));
                // The stolen amount heals the attacker through the heal branch; the DPS log
                // records the damage value, not the amount stolen.
                attacker.SetDamage(attacker, eDamageType.Heal, stealHP);
                if (attacker.IsMine())
                {
                    SingletonMono_Destroyable<DPSManager>.Instance.AddDamage(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType(), attacker.characterInfo, damageType, damage);
                }
                SetDamagedEffect(eColor.Red);
                hpBar.UpdateHPBar();
            }
            else
            {
                bool reduceHit = false;
                // Two miss sources: an area hit-rate reduction roll, then for physical hits only
                // the evade roll. The prologue boss's attacks never miss.
                float areaReduceHitRate = SingletonMono_Destroyable<BulletManager>.Instance.GetEffectAreaValue(this, eSkillEffectType.AllDamageHitRateReduce);
                if (areaReduceHitRate > UnityEngine.Random.Range(0f, 1f))
                {
                    reduceHit = true;
                }

                if(!reduceHit)
                {
                    if (damageType == eDamageType.PhysicsDamage)
                    {
                        reduceHit = CanEvade(attacker);
                    }
                }
                    
                if(attacker.unitID == SingletonMono_Destroyable<UnitManager>.Instance.GetProlougeBoss())
                {
                    reduceHit = false;
                }

                if (!reduceHit)
                {
                    if (damage < 1 && damage < 1)
                    {
                        damage = 1;
                    }

                    // Stage-only artifact bonus for allied attackers, chosen by job group: melee
                    // jobs, ranged, or caster/support jobs.
                    if(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.Stage && attacker.GetTeam() == eUnitTeam.Ally)
                    {
                        switch(Util.GetUnitJob(attacker.unitID))
                        {
                            case eUnitJob.Assassin:
                            case eUnitJob.WarriorDelaer:
                            case eUnitJob.WarriorTanker:
                            case eUnitJob.Knight:
                                var meleeAttackRate = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.MeleeAttackIncrease);
                                damage = Util.ToLong(damage + (damage * meleeAttackRate));
                                break;
                            case eUnitJob.Range:
                                var rangeAttackRate = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.RangeAttackIncrease);
                                damage = Util.ToLong(damage + (damage * rangeAttackRate));
                                break;
                            case eUnitJob.Mage:
                            case eUnitJob.DarkMage:
                            case eUnitJob.Healer:
                            case eUnitJob.Buffer:
                                var mageAttackRate = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.MageAttackIncrease);
                                damage = Util.ToLong(damage + (damage * mageAttackRate));
                                break;
                        }
                    }
                    
                    // Defence is subtracted flat, physical against Defence and magic against
                    // MagicDefence, before any percentage reductions.
                    if(damageType == eDamageType.PhysicsDamage)
                    {
                        damage = damage - GetStatLongValue(eStatType.Defence);
                    }
                    else
                    {
                        damage = damage - GetStatLongValue(eStatType.MagicDefence);
                    }

                    // The attacker's own ReduceDamage and AttackDamageReduce effects weaken
                    // outgoing damage, each multiplicatively.
                    float reduceDamage = attacker.GetEffectValue(eSkillEffectType.ReduceDamage);
                    damage = Util.ToLong(damage - (damage * reduceDamage));
                    reduceDamage = attacker.GetEffectValue(eSkillEffectType.AttackDamageReduce);
                    damage = Util.ToLong(damage - (damage * reduceDamage));

                    if (damage < 1 && damage < 1)
                    {
                        damage = 1;
                    }

                    // The target's ReduceDamage, Gigantic and DamageReduce stat then cut the
                    // result one after another; for example, 0.2 and 0.1 leave 72% of it.
                    reduceDamage = GetEffectValue(eSkillEffectType.ReduceDamage);                    
                    damage = Util.ToLong(damage - (damage * reduceDamage));
                    reduceDamage = GetEffectValue(eSkillEffectType.Gigantic);
                    damage = Util.ToLong(damage - (damage * reduceDamage));
                    damage = Util.ToLong(damage - (damage * GetStatFloatValue(eStatType.DamageReduce)));

                    // Damage never drops below 5% of the raw amount; for example, raw 1000 against
                    // defence 980 still deals 50.
                    if (damage < Util.ToLong(rawDamage * 0.05f))
                    {
                        damage = Util.ToLong(rawDamage * 0.05f);
                    }

                    // Crit chance is the attacker's Critical plus Rage of Blood minus the target's
                    // Tough, never negative, capped at 0.9. No crits happen during the prologue.
                    var rageOfBloodCriticalRate = attacker.GetEffectValue(eSkillEffectType.RageOfBlood);
                    var criticalRate = attacker.GetStatFloatValue(eStatType.Critical) + rageOfBloodCriticalRate;
                    criticalRate = Mathf.Clamp(criticalRate - GetStatFloatValue(eStatType.Tough), 0, criticalRate);
                    if (Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
                    {
                        criticalRate = Mathf.Clamp(criticalRate, 0, 0.9f);
                        if (criticalRate > UnityEngine.Random.Range(0f, 1f))
                        {
                            combatTextType = eCombatTextType.CriticalDamage;
                            // CriticalDamage is a multiplier; for non-heroes a stored 150 reads
                            // back as 1.5 through the 0.01 scaling.
                            var criticalDamageRate = attacker.GetStatFloatValue(eStatType.CriticalDamage);
                            damage = Util.ToLong(damage * criticalDamageRate);
                        }
                    }

                    if (damage < 1)
                    {
                        damage = 1;
                    }


                    // Last Hit doubles damage when the target's HP ratio is below the skill value;
                    // for example, at 20% HP with a value of 0.3.
                    if (skillEffectType == eSkillEffectType.LastHit)
                    {
                        if (GetHPRatio() < skillEffectValue)
                        {
                            damage = damage * 2;
                        }
                    }

                    reduceDamage = attacker.GetEffectValue(eSkillEffectType.Gigantic);
                    damage = Util.ToLong(damage - (damage * reduceDamage));

                    if (damage < 1)
                    {
                        damage = 1;
                    }

                    // Damage is capped at current HP; zero only remains when the target already
                    // had no HP, and then nothing happens.
                    if ((curHP - damage) < 1)
                    {
                        damage = curHP;
                    }

                    if (damage == 0)
                    {
                        return;
                    }

                    // The prologue boss takes only 1% of the computed damage, but the 5% raw floor
                    // below still applies and can raise it again.
                    if (unitID == SingletonMono_Destroyable<UnitManager>.Instance.GetProlougeBoss())
                    {
                        damage = Util.ToLong(damage * 0.01f);
                    }

                    if (damage < Util.ToLong(rawDamage * 0.05f))
                    {
                        damage = Util.ToLong(rawDamage * 0.05f);
                    }

                    // The cap is re-applied because the 5% floor can exceed the remaining HP.
                    if ((curHP - damage) < 1)
                    {
                        damage = curHP;
                    }                    
                    curHP = Util.ToLong(Mathf.Clamp(curHP - damage, 0, GetMaxHP()));
                    if (damageType == eDamageType.PhysicsDamage)
                    {
                        // Reflection sends a fraction back to the attacker as magic damage with
                        // this unit as the source. HP is already reduced, so only the reported
                        // amount shrinks; for example, 100 damage with 0.2 reflects 20 and records
                        // 80.
                        var damageReflect = GetEffectValue(eSkillEffectType.DamageReflect);
                        if (damageReflect > 0)
                        {
                            attacker.SetDamage(this, eDamageType.MagicDamage, Util.ToLong(damageReflect * damage));
                            damage = Util.ToLong(damage - (damage * damageReflect));
                            if (damage == 0)
                            {
                                return;
                            }
                        }
                    }
                    if(damageType == eDamageType.PhysicsDamage)
                    {
                        // Rage of Blood heals the attacker for 10% of the damage, capped at 10% of
                        // this unit's Stamina. For example, 500 damage against 2000 Stamina heals
                        // 50.
                        if (rageOfBloodCriticalRate > 0)
                        {                            
                            var lifeStealForRageOfBlood = Util.ToLong( damage * 0.1f);
                            if(lifeStealForRageOfBlood < 0)
                            {
                                lifeStealForRageOfBlood = 1;
                            }
                            var maxLifSteal = Util.ToLong( GetStatLongValue(eStatType.Stamina) * 0.1f );
                            if(lifeStealForRageOfBlood > maxLifSteal)
                            {
                                lifeStealForRageOfBlood = maxLifSteal;
                            }
                            attacker.SetDamage(attacker, eDamageType.Heal, lifeStealForRageOfBlood);
                        }
                    }

                    if(attacker.IsMine())
                    {
                        SingletonMono_Destroyable<DPSManager>.Instance.AddDamage(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType(), attacker.characterInfo, damageType, damage);
                    }
                    SetDamagedEffect(eColor.Red);
                    hpBar.UpdateHPBar();
                    hpBar.ShowHPBar(true);
                }
                else
                {
                    combatTextType = eCombatTextType.Evade;
                }
            }
		}
		else if(damageType == eDamageType.Heal)
        {
            // Heals are blocked during prologue step 2; otherwise they are at least 1 and clamped
            // to max HP.
            if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
            {
                if (SingletonMono_Destroyable<GameManager>.Instance.GetProlougeStep() == 2)
                {
                    return;
                }
            }

            combatTextType = eCombatTextType.Heal;
            
            if (damage < 1)
            {
                damage = 1;
            }
            curHP = Util.ToLong(Mathf.Clamp(curHP + damage, 0, GetMaxHP()));
            hpBar.UpdateHPBar();
            hpBar.ShowHPBar(true);
        }

        // In world-map dungeons, numbers from allied attackers are shown only when they belong to
        // the local player; enemy hits are always shown. Other game types show every number.
        if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.WorldMapDungeon)
        {
            if (attacker.IsAlly())
            {
                if(attacker.IsMine())
                {
                    SingletonMono_Destroyable<CombatTextManager>.Instance.Show(combatTextType, damageType, this, damage);
                }
            }
            else
            {
                SingletonMono_Destroyable<CombatTextManager>.Instance.Show(combatTextType, damageType, this, damage);
            }
        }
        else
        {            
            SingletonMono_Destroyable<CombatTextManager>.Instance.Show(combatTextType, damageType, this, damage);
        }
    }
    public bool IsMine()
    {        
        if(characterInfo == null)
        {
            return false;
        }

        return characterInfo.IsMine();
    }
    /// <summary>
    /// Effective evasion is Evade minus the attacker's Hit, never below 0; for example, 0.3 and 0.1
    /// give a 20% miss chance.
    /// </summary>
    public bool CanEvade(Unit attacker)
    {
        var evasion = Mathf.Clamp(GetStatFloatValue(eStatType.Evade) - attacker.GetStatFloatValue(eStatType.Hit), 0, GetStatFloatValue(eStatType.Evade));
        if (evasion > UnityEngine.Random.Range(0f, 1f))
        {
            return true;
        }
        
        return false;
    }
    /// <summary>
    /// Adds HP and clamps only at the top, so a value that would pass max HP leaves exactly max HP.
    /// </summary>
    public void UpdateHp(long increaseHp)
    {
        if (curHP + increaseHp > GetMaxHP())
        {
            curHP = GetMaxHP();
        }
        else
        {
            curHP += increaseHp;
        }
        hpBar.UpdateHPBar();
    }
    #region [Animation Event]
    /// <summary>
    /// Only frames whose event info is "attack" matter; the current casting state picks the normal
    /// attack or the skill handler.
    /// </summary>
    private void AnimationEventDelegate(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int frameNum)
    {
        var curFrame = clip.GetFrame(frameNum);
        if (curFrame.eventInfo == "attack")
        {
            switch (GetCurState())
            {
                case eUnitState.ATTACKING:
                    ProcessAttack();
                    break;
                case eUnitState.CASTING_SKILL1:
                    ProcessSkill1();
                    break;
                case eUnitState.CASTING_SKILL2:
                    ProcessSkill2();
                    break;
                case eUnitState.CASTING_SKILL3:
                    ProcessSkill3();
                    break;
            }
        }
    }
    /// <summary>
    /// Any attack or cast clip ending closes the action; other clips finishing, such as Idle,
    /// change nothing.
    /// </summary>
    private void AnimationCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        if (GetCurState() == eUnitState.ATTACKING || GetCurState() == eUnitState.CASTING_SKILL1 || GetCurState() == eUnitState.CASTING_SKILL2 || GetCurState() == eUnitState.CASTING_SKILL3)
        {
            OnFinishAttack();
        }
    }
    /// <summary>
    /// The timer restarts again, so the next normal attack's cooldown counts from the end of the
    /// animation.
    /// </summary>
    protected virtual void OnFinishAttack()
    {
        sumTimeForAttack = 0;
        SetCurState(eUnitState.IDLE);
    }
    #endregion
    #region [Damaged Effect]
    /// <summary>
    /// Picks the flash color and starts the countdown at damageEffectTime1 + damageEffectTime2
    /// (0.08 s by default).
    /// </summary>
    private void SetDamagedEffect(eColor damageColor)
    {
        switch (damageColor)
        {
            case eColor.White:
                {
                    this.damageColor = new Color(1f, 1f, 1f, 1f);
                }
                break;
            case eColor.Red:
                {
                    this.damageColor = new Color(1f, 0, 0, 1f);
                }
                break;
            case eColor.Green:
                {
                    this.damageColor = new Color(0, 1f, 0f, 1f);
                }
                break;
        }
        damageEffectTime = damageEffectTime1 + damageEffectTime2;
    }
    /// <summary>
    /// Writes the sprite color every tick while alive. For the first 0.05 s it is solid
    /// damageColor, then it fades toward black over 0.03 s, then it returns to the base color (the
    /// Chilling tint when chilled).
    /// </summary>
    private void DamagedEffect()
    {
        if (IsDead())
        {
            return;
        }
        if (damageEffectTime > damageEffectTime2)
        {
            color = damageColor;
        }
        else if (damageEffectTime > 0)
        {
            color = Color.Lerp(Color.black, damageColor, damageEffectTime / damageEffectTime2);
        }
        else
        {
            color = GetOrgColor();
        }
        damageEffectTime -= SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime();
        SetColor(color);
    }
    private void SetColor(Color color)
    {
        sprite.color = color;
    }
    private Color GetOrgColor()
    {
        if(IsExistEffect(eSkillEffectType.Chilling))
        {
            return chillingColor;
        }
        return orgColor;
    }
    #endregion
    #region [Skill Setting]
    /// <summary>
    /// In Stage games below stage 500, an enemy may have at most one skill per 100 stages (1 below
    /// 100, 2 below 200, and so on); later calls are dropped. The list index is passed to SkillData
    /// as its slot.
    /// </summary>
    private void AddSkill(Server20.eSkillID skillID, int level = 0)
    {
        if(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() == eGameType.Stage)
        {
            if(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() < 100)
            {
                if(skillList.Count == 1)
                {
                    return;
                }
            }
            else if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() < 200)
            {
                if (skillList.Count == 2)
                {
                    return;
                }
            }
            else if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() < 300)
            {
                if (skillList.Count == 3)
                {
                    return;
                }
            }
            else if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() < 400)
            {
                if (skillList.Count == 4)
                {
                    return;
                }
            }
            else if (SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() < 500)
            {
                if (skillList.Count == 5)
                {
                    return;
                }
            }
        }

        // Each new skill reports readiness through skillReadyEvent, which queues it via
        // Skill_skillReadyEvent.
        var skill = new SkillData(skillID, this, skillList.Count);
        skill.SetLevel(level);
        skill.skillReadyEvent += Skill_skillReadyEvent;
        skillList.Add(skill);
    }
    #endregion    
    private void SetInitFlip()
    {
        // Allies face the default direction and all other units are flipped; GetFirePos reads the
        // same flip.
        SetFlip(!IsAlly());
    }
    private void SetFlip(bool flip)
    {
        sprite.FlipX = flip;
    }
    public bool IsAlly()
    {
        return unitTeam == eUnitTeam.Ally;
    }
    public bool IsEnemy()
    {
        return !IsAlly();
    }
    public eUnitState GetCurState()
    {
        return unitState;
    }
    public void SetCurState(eUnitState unitState)
    {
        this.unitState = unitState;
    }
    /// <summary>
    /// Fixes z at -8 so every unit sits on the same depth plane, and caches the position for use
    /// after destruction.
    /// </summary>
    public void SetCurPos(Vector3 pos)
    {
        pos.z = -8;
        lastPos = pos;
        transform.position = pos;
    }
    public Vector2 GetCurPos()
    {
        // Unity's overloaded null check is true once the object is destroyed, so the cached
        // lastPos is returned instead.
        if (this == null)
        {
            return lastPos;
        }
        return transform.position;
    }
    public Vector2 GetHeadPos()
    {
        if (this == null)
        {
            return lastPos;
        }
        return headEffectContainer.position;
    }
    public Vector2 GetHpBarPosWorldPos()
    {
        return hpBarPos.transform.position;
    }
    /// <summary>
    /// Applies one scale to the model and the body effect container, and moves the HP bar
    /// accordingly.
    /// </summary>
    public void SetOrgScale(float scale)
    {
        orgScale = scale;
        SetEffectScale(scale);
        SetScale(orgScale);
    }
    /// <summary>
    /// The HP bar offset grows with scale above ORG_SCALE: factor = 1 + (scale - 1.2). For example,
    /// scale 1.5 gives 1.3, lifting the default 0.5 offset to 0.65.
    /// </summary>
    public void SetEffectScale(float scale)
    {
        var tempScale = bodyEffectContainer.transform.localScale;
        bodyEffectContainer.transform.localScale = new Vector3(scale, scale, scale);
        if (orgHpBarPos == Vector3.zero)
        {
            orgHpBarPos = new Vector3(0, 0.5f, 0);
        }

        Vector3 tempPos = orgHpBarPos;
        var tempScaleA = 1 + (bodyEffectContainer.localScale.y - ORG_SCALE);
        tempPos.y = tempPos.y * tempScaleA;
        hpBarPos.transform.localPosition = tempPos;
        hpBar.SetScale(tempScaleA);
    }
    private void SetScale(float scale)
    {
        model.localScale = new Vector3(scale, scale, scale);
    }
    public eUnitTeam GetTeam()
    {
        return unitTeam;
    }
    public eUnitTeam GetEnemyTeam()
    {
        if (unitTeam == eUnitTeam.Ally)
        {
            return eUnitTeam.Enemy;
        }
        return eUnitTeam.Ally;
    }
    public Unit GetTarget()
    {
        return target;
    }
    public Unit GetRandomTarget()
    {
        return SingletonMono_Destroyable<UnitManager>.Instance.GetRandomEnemy(this);
    }
    public void SetTarget(Unit target)
    {
        this.target = target;
    }
    public bool IsAlive()
    {
        return curHP > 0;
    }
    public bool IsDead()
    {
        return IsAlive() == false;
    }
    public bool IsCompletedDead()
    {
        return unitState == eUnitState.DEAD;
    }
    public long GetCurHP()
    {
        return curHP;
    }
    /// <summary>
    /// True only when current HP equals the Stamina stat exactly.
    /// </summary>
    public bool IsMaxHp()
    {
        return curHP == GetStatLongValue(eStatType.Stamina);
    }
    public long GetMaxHP()
    {
        return GetStatLongValue(eStatType.Stamina);
    }
    public float GetHPRatio()
    {
        return (float)(((double)GetCurHP() / (double)GetMaxHP()));
    }
    /// <summary>
    /// Sets HP directly, clamped to the range 0 to max HP, and refreshes the bar.
    /// </summary>
    public void SetHP(long hp)
    {
        curHP = Util.Clamp(hp, 0, GetMaxHP());
        hpBar.UpdateHPBar();
    }
    public void SetDepth(int depth)
    {
        sprite.SortingOrder = depth;
    }
    public float GetPosX()
    {
        return GetCurPos().x;
    }
    public Vector3 GetScale()
    {
        return model.transform.localScale;
    }
    /// <summary>
    /// The unit kind comes from its subclass type, which is what switches melee, ranged and mage
    /// behaviour throughout this class.
    /// </summary>
    public bool IsMelee()
    {
        if(this is Melee)
        {
            return true;
        }

        return false;
    }
    public bool IsMage()
    {
        if (this is Mage)
        {
            return true;
        }

        return false;
    }
    public bool IsRange()
    {
        if (this is Range)
        {
            return true;
        }

        return false;
    }

	public void ResetAttackSumTime()
    {
        sumTimeForAttack = 0;
    }

    private void SetStatLongValue(eStatType statType, long value)
    {
        statLongValue[(int)statType] = value;
    }
    /// <summary>
    /// Float stats are stored after the long stats; a stat whose enum value is LongValueMaxCount +
    /// 2 goes to slot 2.
    /// </summary>
    private void SetStatFloatValue(eStatType statType, float value)
    {
        var index = (int)statType - (int)eStatType.LongValueMaxCount;
        statFloatValue[index] = value;
    }
    /// <summary>
    /// Heroes read totals from characterInfo. Others multiply the base by the buff factor. A
    /// negative result is treated as overflow and returned as long.MaxValue.
    /// </summary>
    public long GetStatLongValue(eStatType statType)
    {
        long value = 0;
        if (IsHero())
        {
            if (characterInfo == null)
            {
                return 0;
            }
            value = characterInfo.GetTotalStatLongValue(statType);
            
            if(value < 0)
            {// more than long max
                return long.MaxValue;
            }

            return value;
        }

        value = Util.ToLong(statLongValue[(int)statType] * GetStatBuffFactor(statType));
        if (value < 0)
        {// more than long max
            return long.MaxValue;
        }
        return value;
    }
    /// <summary>
    /// Returns the stored percent value without the 0.01 scaling used by GetStatFloatValue.
    /// </summary>
    public float GetStatFloatValuePercent(eStatType statType)
    {
        if (IsHero())
        {
            if (characterInfo == null)
            {
                return 0;
            }
            return characterInfo.GetTotalStatFloatValuePercent(statType);
        }

        var index = (int)statType - (int)eStatType.LongValueMaxCount;
        return statFloatValue[index];
    }
    public float GetStatFloatValue(eStatType statType)
    {
        if (IsHero())
        {
            if (characterInfo == null)
            {
                return 0;
            }
            return characterInfo.GetTotalStatFloatValue(statType);
        }

        var index = (int)statType - (int)eStatType.LongValueMaxCount;
        return (statFloatValue[index] * 0.01f);
    }
    /// <summary>
    /// Long stats use 1 + factor, so an empty slot means x1 and 0.25 means x1.25. Float stats
    /// return the raw factor, or 0 when empty.
    /// </summary>
    public float GetStatBuffFactor(eStatType statType)
    {
        if(buffFactorValue[(int)statType] == 0)
        {            
            if(Util.IsLongValueType(statType))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        if(Util.IsLongValueType(statType))
        {
            return (float)(buffFactorValue[(int)statType] + 1);
        }
        
        return (float)(buffFactorValue[(int)statType]);
    }
    public bool IsHero()
    {
        return unitLevelType == eUnitLevelType.Hero;
    }
    /// <summary>
    /// Returns the attack interval. Chilling lengthens it, for example base 2 with 0.5 becomes 3,
    /// and ignores haste buffs. Otherwise AttackSpeedUp plus BloodLust, capped by the skill limit,
    /// shortens it, for example 2 with 0.3 becomes 1.4. Both results are clamped between the haste
    /// limit and 10.
    /// </summary>
    public float GetAttackSpeed()
    {//계산된 스텟 그대로 나옴.
        currentAttackSpeed = GetBaseAttackSpeed();

        if (IsExistEffect(eSkillEffectType.Chilling))
        {
            var chillSpeedRate = GetEffectValue(eSkillEffectType.Chilling);
            return Mathf.Clamp(currentAttackSpeed + (chillSpeedRate * currentAttackSpeed), Singleton<DataManager>.Instance.GetLimitValue(eStatType.Haste), 10);
        }

        var skillHasteRate = Mathf.Clamp(GetEffectValue(eSkillEffectType.AttackSpeedUp) + GetEffectValue(eSkillEffectType.BloodLust), 0, Singleton<DataManager>.Instance.GetLimitSkillValue(eStatType.Haste));
        currentAttackSpeed = Mathf.Clamp(currentAttackSpeed - (skillHasteRate * currentAttackSpeed), Singleton<DataManager>.Instance.GetLimitValue(eStatType.Haste), 10);
        return currentAttackSpeed;
    }
    /// <summary>
    /// Default interval reduced by the Haste stat and kept between the haste limit and the default;
    /// for example, a default of 3 with 0.2 haste gives 2.4.
    /// </summary>
    public float GetBaseAttackSpeed()
    {
        float baseHaste = 1;

        var originHaste = Singleton<DataManager>.Instance.GetDefaultValue(eStatType.Haste) * baseHaste;
        return Mathf.Clamp(originHaste - (originHaste *  GetStatFloatValue(eStatType.Haste)), Singleton<DataManager>.Instance.GetLimitValue(eStatType.Haste), originHaste);
    }
    public Vector2 GetHitPos()
    {
        return GetCurPos();
    }
    /// <summary>
    /// The projectile origin is 0.3 units in front of the unit, mirrored when flipped, with extra
    /// offsets for the two large bosses.
    /// </summary>
    public Vector2 GetFirePos(eUnitState state)
    {
        var overPos = Vector2.zero;
        var addPos = Vector2.zero;
        var directionValue = 1;
        if (IsFlip())
        {
            directionValue = -1;
        }
        overPos = new Vector2(0.3f * directionValue, 0);

        switch (unitID)
        {
            case eUnitID.SeaserpentBoss:
                addPos = new Vector2(0.8f * directionValue, -0.2f);
                break;
            case eUnitID.DragonBoss:
                addPos = new Vector2(1.2f * directionValue, 0.2f);
                break;
        }

        return GetCurPos() + overPos + addPos;
    }
    private bool IsFlip()
    {
        return sprite.FlipX;
    }
    /// <summary>
    /// Picks up the skill most recently appended to characterInfo's list and wires it like the
    /// others.
    /// </summary>
    public void AddNewSkill()
    {
        var skill = (SkillData)((characterInfo.GetSkillList())[characterInfo.GetSkillList().Count - 1]);
        skill.SetCaster(this);
        skill.ResetSkill();
        skill.skillReadyEvent += Skill_skillReadyEvent;
        skillList.Add(skill);
    }
    #region [Unit Setting]
    /// <summary>
    /// Heroes reuse the SkillData objects held by characterInfo, re-binding the caster and
    /// resetting them. Enemies get a fixed five-skill set per job, trimmed by AddSkill's stage
    /// caps. Bosses get their own set. The prologue boss and world bosses get none.
    /// </summary>
    private void SetSkillList()
    {
        if(IsHero())
        {
            for (int i = 0; i < characterInfo.GetSkillList().Count; i++)
            {
                var skill = (SkillData)((characterInfo.GetSkillList())[i]);
                skill.SetCaster(this);
                skill.ResetSkill();
                skill.skillReadyEvent += Skill_skillReadyEvent;
                skillList.Add(skill);
            }
        }
        else
        {
            if (unitID == SingletonMono_Destroyable<UnitManager>.Instance.GetProlougeBoss())
            {
                return;
            }
            if(unitLevelType == eUnitLevelType.Normal ||
                unitLevelType == eUnitLevelType.Elite ||
                unitLevelType == eUnitLevelType.WorldMapDungeonBoss)
            {
                switch (Util.GetUnitJob(unitID))
                {
                    case eUnitJob.Assassin:
                        AddSkill(eSkillID.LastHit, GetEnemySkillLevel());
                        AddSkill(eSkillID.HPSteel, GetEnemySkillLevel());
                        AddSkill(eSkillID.Slaughter, GetEnemySkillLevel());
                        AddSkill(eSkillID.Smoke, GetEnemySkillLevel());
                        AddSkill(eSkillID.PoisonCloud, GetEnemySkillLevel());
                        break;
                    case eUnitJob.WarriorDelaer:
                        AddSkill(eSkillID.Blow, GetEnemySkillLevel());
                        AddSkill(eSkillID.HeroSmash, GetEnemySkillLevel());
                        AddSkill(eSkillID.RageOfBlood, GetEnemySkillLevel());
                        AddSkill(eSkillID.GroundRockHit, GetEnemySkillLevel());
                        AddSkill(eSkillID.EarthQuake, GetEnemySkillLevel());
                        break;
                    case eUnitJob.WarriorTanker:
                        AddSkill(eSkillID.Blow, GetEnemySkillLevel());
                        AddSkill(eSkillID.ShieldHit, GetEnemySkillLevel());
                        AddSkill(eSkillID.Gigantic, GetEnemySkillLevel());
                        AddSkill(eSkillID.GroundRockHit, GetEnemySkillLevel());
                        AddSkill(eSkillID.SpikyAura, GetEnemySkillLevel());
                        break;
                    case eUnitJob.Knight:
                        AddSkill(eSkillID.Blow, GetEnemySkillLevel());
                        AddSkill(eSkillID.HeroSmash, GetEnemySkillLevel());
                        AddSkill(eSkillID.GroundRockHit, GetEnemySkillLevel());
                        AddSkill(eSkillID.EarthQuake, GetEnemySkillLevel());
                        AddSkill(eSkillID.FireHorse, GetEnemySkillLevel());
                        break;
                    case eUnitJob.Range:
                        AddSkill(eSkillID.MagicArrow, GetEnemySkillLevel());
                        AddSkill(eSkillID.MultiShot, GetEnemySkillLevel());
                        AddSkill(eSkillID.AttackSpeedBuff, GetEnemySkillLevel());
                        AddSkill(eSkillID.RapidShot, GetEnemySkillLevel());
                        AddSkill(eSkillID.ArrowRain, GetEnemySkillLevel());
                        break;
                    case eUnitJob.Mage:
                        AddSkill(eSkillID.IceExplosion, GetEnemySkillLevel());
                        AddSkill(eSkillID.ElectricExplosion, GetEnemySkillLevel());
                        AddSkill(eSkillID.BigFireBall, GetEnemySkillLevel());
                        AddSkill(eSkillID.LightningBolt, GetEnemySkillLevel());
                        AddSkill(eSkillID.Meteo, GetEnemySkillLevel());
                        break;
                    case eUnitJob.DarkMage:
                        AddSkill(eSkillID.DarknessArrow, GetEnemySkillLevel());
                        AddSkill(eSkillID.BlackHole, GetEnemySkillLevel());
                        AddSkill(eSkillID.Blind, GetEnemySkillLevel());
                        AddSkill(eSkillID.DeathExplosion, GetEnemySkillLevel());
                        AddSkill(eSkillID.SkullMissile, GetEnemySkillLevel());
                        break;
                    case eUnitJob.Healer:
                        AddSkill(eSkillID.GodShield, GetEnemySkillLevel());
                        AddSkill(eSkillID.MinorHeal, GetEnemySkillLevel());
                        AddSkill(eSkillID.HolyDefense, GetEnemySkillLevel());
                        AddSkill(eSkillID.LightExplosion, GetEnemySkillLevel());
                        AddSkill(eSkillID.Blessing, GetEnemySkillLevel());
                        break;
                    case eUnitJob.Buffer:
                        AddSkill(eSkillID.Clean, GetEnemySkillLevel());
                        AddSkill(eSkillID.Sleep, GetEnemySkillLevel());
                        AddSkill(eSkillID.BloodLust, GetEnemySkillLevel());
                        AddSkill(eSkillID.DotHeal, GetEnemySkillLevel());
                        AddSkill(eSkillID.WaterHorse, GetEnemySkillLevel());
                        break;
                }
            }
            else if (unitLevelType == eUnitLevelType.Boss)
            {
                // Dungeon boss skill level grows as 1.07^dungeonLevel rounded up, kept between 1
                // and 2000; for example, level 10 gives 2.
                var skillLevel = Mathf.Clamp(Mathf.CeilToInt(Mathf.Pow(1.07f, SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel())), 1, 2000);
                switch (unitID)
                {
                    case eUnitID.SeaserpentBoss:
                        AddSkill(eSkillID.MultiPoisonMissile, skillLevel);
                        AddSkill(eSkillID.PoisonCloud, skillLevel);
                        AddSkill(eSkillID.MagicShield, skillLevel);
                        AddSkill(eSkillID.Blessing, skillLevel);
                        break;
                    case eUnitID.DragonBoss:
                        AddSkill(eSkillID.BigFireBall, skillLevel);
                        AddSkill(eSkillID.Meteo, skillLevel);
                        AddSkill(eSkillID.MagicShield, skillLevel);
                        AddSkill(eSkillID.Blessing, skillLevel);
                        break;
                    case eUnitID.Flameheart:
                        AddSkill(eSkillID.PhysicsShield, skillLevel);
                        AddSkill(eSkillID.EarthQuake, skillLevel);
                        break;
                }
            }
            else if (unitLevelType == eUnitLevelType.WorldBoss)
            {

            }
        }
    }
    /// <summary>
    /// Normal enemies get stage / 100 rounded down, kept between 1 and 700 (stage 250 gives 2);
    /// world-map dungeon bosses use diffLevel / 4 instead.
    /// </summary>
    private int GetEnemySkillLevel()
    {
        if(unitLevelType == eUnitLevelType.WorldMapDungeonBoss)
        {
            var value = Mathf.Clamp(Mathf.FloorToInt(diffLevel / 4f), 1, 700);
            return value;
        }
        var skillLevel = Mathf.Clamp(Mathf.FloorToInt(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() / 100f), 1, 700);
        return skillLevel;
    }
    /// <summary>
    /// Heroes auto-queue only skills flagged as auto; every other unit queues each ready skill.
    /// </summary>
    private void Skill_skillReadyEvent(SkillData skill)
    {
        if( IsHero() && !skill.IsAuto() )
        {
            return;
        }

        CastSkill(skill);
    }
    /// <summary>
    /// True when a skill is queued or one is already in progress.
    /// </summary>
    private bool CanUseSkill()
    {
        if (skillQueue.Count == 0)
        {
            if (currentSkill == null)
            {
                return false;
            }
            return true;
        }

        return true;
    }
    /// <summary>
    /// Ends the current cast, removing it from the hero UI list, so the next idle tick can take
    /// another queued skill.
    /// </summary>
    public void SetUseSkill()
    {        
        RemoveReadySkill(currentSkill);
        currentSkill = null;
    }
    private void AddReadySkill(SkillData skill)
    {
        readySkillList.Add(skill);
        UpdateReadySkillList();
    }
    private void RemoveReadySkill(SkillData skill)
    {
        readySkillList.Remove(skill);
        UpdateReadySkillList();
    }
    public void ClearReadySkill()
    {
        if (IsAlly() && IsHero())
        {
            readySkillList.Clear();
            UpdateReadySkillList();
        }
    }
    private void UpdateReadySkillList()
    {
        SingletonMono_Destroyable<HeroUI>.Instance.skillUI.UpdateReadySkillList(this);
    }
    /// <summary>
    /// Queues a ready skill once: dead units, skills not ready, and skills already in the queue are
    /// rejected. Heroes also show it in the ready list.
    /// </summary>
    public void CastSkill(SkillData skill)
    {
        if (IsDead())
        {
			return;
        }
        if(skill.IsReady() == false)
        {
            return;
        }
        if (skillQueue.Contains(skill))
        {
            return;
        }
        skill.SetQueueingSkillToUse(true);        
        skillQueue.Enqueue(skill);
        if (IsHero())
        {
            AddReadySkill(skill);
        }
    }
    public Transform GetEffectContainer(eEffectContainerType effect)
    {
        if (effect == eEffectContainerType.Head)
        {
            return headEffectContainer;
        }
        else
        {
            return bodyEffectContainer;
        }
    }
    public int GetUnitHashCode()
    {
        return hashCode;
    }
    /// <summary>
    /// Shortens a debuff by the Resist stat and keeps it between 1 and 99 seconds; for example, 5 s
    /// with 0.4 resist lasts 3 s.
    /// </summary>
    public float GetDebuffDuration(float time)
    {
        return Mathf.Clamp(time - (GetStatFloatValue(eStatType.Resist) * time), 1, 99);
    }
    #endregion
    /// <summary>
    /// Only presence matters here; several effects of the same type count once.
    /// </summary>
    private bool IsExistEffect(eSkillEffectType skillEffectType)
    {

        for(int i = 0; i < bulletList.Count; i++)
        {
            var bullet = bulletList[i];
            if(bullet.skillEffectType == skillEffectType)
            {
                return true;
            }
        }

        return false;
    }    
    /// <summary>
    /// Returns the value of the first matching effect only; stacked effects of one type are not
    /// summed.
    /// </summary>
    public float GetEffectValue(eSkillEffectType skillEffectType)
    {
        for (int i = 0; i < bulletList.Count; i++)
        {
            var bullet = bulletList[i];
            if (bullet.skillEffectType == skillEffectType)
            {
                return bullet.skillEffectValue;
            }
        }

        return 0;
    }
    public void ShowSelected(bool selected)
    {
        selectRing.gameObject.SetActive(selected);
    }
    /// <summary>
    /// Tapping selects an allied hero only in Stage games and only while neither the team
    /// management UI nor the character inventory is open.
    /// </summary>
    public void Picking()
    {
        if(SingletonMono_Destroyable<GameManager>.Instance.GetCurrentGameType() != eGameType.Stage)
        {
            return;
        }
        if(SingletonMono_Destroyable<HeroUI>.Instance.IsShowTeamManagementUI())
        {
            return;
        }
        if(SingletonMono_Destroyable<CharacterInventoryUI>.Instance.IsShow())
        {
            return;
        }
        if (IsAlly())
        {
            SoundManager.PlayButtonClick();
            SingletonMono_Destroyable<HeroUI>.Instance.SetSelect(characterInfo);
        }
    }
    public void AddBullet(BulletInfo bullet)
    {
        bulletList.Add(bullet);
    }
    public void RemoveBullet(BulletInfo bullet)
    {
        bulletList.Remove(bullet);
    }
    /// <summary>
    /// Builds non-hero stats from difficulty. diffLevel starts at stage * 2, diff01 scales every
    /// stat, and diff02 further multiplies Stamina. Both depend on level type, prologue step, the
    /// optional crowd bonus and unit kind. Stamina is then quadrupled for elites and multiplied by
    /// 8 for dungeon bosses, other long stats by 2 and 6.
    /// </summary>
    public void SetStat(bool applyStorng = false)
    {
        diffLevel = SingletonMono_Destroyable<GameManager>.Instance.GetCurrentStage() * 2;


        #region [Diff&Strong]
        var diff01 = 0.6f;
        var diff02 = 1f;
        switch (unitLevelType)
        {
            case eUnitLevelType.Elite:
                diff01 = 0.605f;
                diff02 = 1.2f;
                break;
            case eUnitLevelType.StageBoss:
                diff01 = 1.4f;
                diff02 = 45;
                break;
            // Dungeon bosses replace diffLevel by tier: the level itself at level 1, level * 5
            // below 3, level * 6 below 6, and level * 8 after.
            case eUnitLevelType.Boss:
                if(SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel() == 1)
                {
                    diffLevel = SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel();
                    diff01 = 2;
                    diff02 = 30;
                }
                else if(SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel() < 3)
                {
                    diffLevel = SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel() * 5;
                    diff01 = 4 + SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel();
                    diff02 = 30;
                }else if(SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel() < 6)
                {
                    diffLevel = SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel() * 6;
                    diff01 = 5 + SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel();
                    diff02 = 30;
                }
                else
                {
                    diffLevel = SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel() * 8;
                    diff01 = 6 + SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel();
                    diff02 = 30;
                }
                break;
            case eUnitLevelType.WorldMapDungeonBoss:
                // World-map dungeon bosses start at diffLevel 300 and add 300 per dungeon level;
                // above level 4, melee bosses get double the Stamina multiplier.
                diffLevel = 300 + (SingletonMono_Destroyable<GameManager>.Instance.GetWorldMapDungeonUnit().GetDungeonInfo().level - 1) * 300;
                if(SingletonMono_Destroyable<GameManager>.Instance.GetWorldMapDungeonUnit().GetDungeonInfo().level <= 4)
                {
                    diff02 = 700;
                    diff01 = SingletonMono_Destroyable<GameManager>.Instance.GetWorldMapDungeonUnit().GetDungeonInfo().level * 1.15f;
                }
                else
                {
                    diff02 = 1000;
                    diff01 = SingletonMono_Destroyable<GameManager>.Instance.GetWorldMapDungeonUnit().GetDungeonInfo().level * 2f;
                    if(IsMelee())
                    {
                        diff02 = diff02 * 2;
                    }
                }
                break;
            case eUnitLevelType.WorldBoss:
                break;
        }
        // The prologue overrides the Stamina multiplier: 200 in step 1, 2000000 in later steps.
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
        {
            if (SingletonMono_Destroyable<GameManager>.Instance.GetProlougeStep() == 1)
            {
                diff02 = 200;
            }
            else
            {
                diff02 = 2000000;
            }            
        }

        // Optional crowd bonus: +0.2 times the enemy-to-ally ratio; for example, 6 enemies against
        // 3 allies adds 0.4.
        if (applyStorng)
        {
            var ally = SingletonMono_Destroyable<UnitManager>.Instance.GetAliveUnitCount(eUnitTeam.Ally);
            var enemy = SingletonMono_Destroyable<UnitManager>.Instance.GetAliveUnitCount(eUnitTeam.Enemy);
            diff01 += ((enemy / ((float)ally)) * 0.2f);
        }


        if (IsMelee())
        {
            diff01 += 0.2f;
        }
        else if (IsRange())
        {
            diff01 += 0.1f;
        }
        
        float salt = 1.12f;
        var myBaseRateByDiffculty = (((float)(diffLevel)) / 500);
        var baseValue2 = (((float)(diffLevel)) / 500) * 3;

        // Example at stage 50 (diffLevel 100) for a normal melee unit (diff01 0.8): attack is
        // about 1.212 * 104.7 * 0.8 ≈ 101, and Stamina is about 3.6 * 173.8 * 0.8 ≈ 500.
        SetStatLongValue(eStatType.Attack, Util.ToLong(((1.012f + myBaseRateByDiffculty) * Mathf.Pow(diffLevel, 1.01f)) * diff01));
        SetStatLongValue(eStatType.Stamina, Util.ToLong((baseValue2 + 3) * Mathf.Pow((float)diffLevel, salt) * diff01 * diff02));
        // Melee units get more physical defence (diffLevel / 3) than magic defence (diffLevel /
        // 6); other units get the reverse.
        if (IsMelee())
        {
            SetStatLongValue(eStatType.Defence, Util.ToLong(((1.02f + myBaseRateByDiffculty) * Mathf.Pow(diffLevel / 3f, salt) * diff01)));
            SetStatLongValue(eStatType.MagicDefence, Util.ToLong(((1.02f + myBaseRateByDiffculty) * Mathf.Pow(diffLevel / 6f, salt) * diff01)));
        }
        else
        {
            SetStatLongValue(eStatType.Defence, Util.ToLong(((1.02f + myBaseRateByDiffculty) * Mathf.Pow(diffLevel / 6f, salt) * diff01)));
            SetStatLongValue(eStatType.MagicDefence, Util.ToLong(((1.02f + myBaseRateByDiffculty) * Mathf.Pow(diffLevel / 3f, salt) * diff01)));
        }

        // The variable is reused as the percentage divisor for the haste and cooldown values
        // below.
        salt = 100f; //나누는 값 기준

        // Float stats are stored as percentages with caps, such as Resist at most 80 and
        // CriticalDamage at most 350.
        SetStatFloatValue(eStatType.Resist, Mathf.Clamp(Mathf.Pow(diffLevel, 1.1f) / 200, 0, 80));
        SetStatFloatValue(eStatType.CriticalDamage, Mathf.Clamp(Mathf.Pow(diffLevel, 1.13f) / 200, 0, 350));
        SetStatFloatValue(eStatType.Critical, Mathf.Clamp(Mathf.Pow(diffLevel, 1.115f) / 200, 0, 150));
        SetStatFloatValue(eStatType.Hit, Mathf.Clamp(Mathf.Pow(diffLevel, 1.122f) / 200, 0, 150));
        SetStatFloatValue(eStatType.Evade, Mathf.Clamp(Mathf.Pow(diffLevel, 1.115f) / 200, 0, 150));
        SetStatFloatValue(eStatType.Tough, Mathf.Clamp(Mathf.Pow(diffLevel, 1.112f) / 200, 0, 150));
        // Dungeon bosses set Cooltime, Haste and Resist to 1.3^dungeonLevel, capped at 80; this
        // overwrites the Resist value above.
        if (unitLevelType == eUnitLevelType.Boss)
        {
            var boostValue = Mathf.Clamp(Mathf.Pow(1.3f, SingletonMono_Destroyable<GameManager>.Instance.GetDungeonLevel()), 0, 80);
            SetStatFloatValue(eStatType.Cooltime, boostValue);
            SetStatFloatValue(eStatType.Haste, boostValue);
            SetStatFloatValue(eStatType.Resist, boostValue);
        } else if(unitLevelType == eUnitLevelType.WorldMapDungeonBoss)
        {
            if(GetJob() == eUnitJob.Range)
            {
                var boostValue = Mathf.Pow(diffLevel, 1.3f) / salt;
                SetStatFloatValue(eStatType.Haste, boostValue);
            }
            else
            {
                var boostValue = Mathf.Pow(diffLevel, 1.1f) / salt;
                SetStatFloatValue(eStatType.Haste, boostValue);
            }
            var boostValue1 = Mathf.Pow(diffLevel, 1.1f) / salt;
            SetStatFloatValue(eStatType.Cooltime, Mathf.Clamp(boostValue1, 0, 70));
        }
        else
        {
            var boostValue = Mathf.Pow(diffLevel, 1.05f) / salt;
            SetStatFloatValue(eStatType.Haste, boostValue);
            boostValue = Mathf.Pow(diffLevel, 1.08f) / salt;            
            SetStatFloatValue(eStatType.Cooltime, Mathf.Clamp(boostValue, 0, 70));
        }
		// The tier multipliers run last, so they apply on top of every formula above.
		for (int i = 0; i < (int)eStatType.LongValueMaxCount; i++)
        {
			if (i == (int)eStatType.Stamina)
			{
				switch (unitLevelType)
				{
					case eUnitLevelType.Elite:
                        SetStatLongValue((eStatType)i, Util.ToLong(GetStatLongValue((eStatType)i) * 4));
                        break;
					case eUnitLevelType.Boss:
                        SetStatLongValue((eStatType)i, Util.ToLong(GetStatLongValue((eStatType)i) * 8));
                        break;
				}
			}
			else
			{
				switch (unitLevelType)
				{
					case eUnitLevelType.Elite:
                        SetStatLongValue((eStatType)i, Util.ToLong(GetStatLongValue((eStatType)i) * 2));
                        break;
					case eUnitLevelType.Boss:
                        SetStatLongValue((eStatType)i, Util.ToLong(GetStatLongValue((eStatType)i) * 6));
                        break;
				}
			}
        }
        #endregion
    }
    #region [Effect]
    public bool IsReadyToBattle()
    {
        return readyToBattle;
    }
    public void StartUpScale(float duration, float toScale)
    {
        StartCoroutine(coUpdateScale(duration, toScale));
    }
    /// <summary>
    /// Grows the model from orgScale by toScale along the curve over 0.8 s and holds that size
    /// until `duration` has passed. It then reverses from the current scale over another 0.8 s and
    /// finally snaps back to orgScale.
    /// </summary>
    private IEnumerator coUpdateScale(float duration, float toScale)
    {
        var scaleUp = true;
        var curScale = orgScale;
        while (true)
        {
            if (!scaleUp)
            {
                curScale = GetScale().x;
                // The shrink pass reuses the same curve with the change negated; for example, 1.5
                // with 0.3 returns toward 1.2.
                toScale *= -1;
            }

            var aniTime = 0.8f;
            var sumTimeForFinish = 0f;
            var sumTime = 0f;
            while (true)
            {
                if (SingletonMono_Destroyable<GameManager>.Instance.IsPause())
                {
                    yield return null;
                    continue;
                }

                sumTime = Mathf.Clamp(sumTime + SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(), 0, aniTime);
                if (scaleUp)
                {
                    sumTimeForFinish = Mathf.Clamp(sumTimeForFinish + SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(), 0, duration);
                }

                SetScale(curScale + (toScale * SingletonMono_Destroyable<UnitManager>.Instance.curveForScale.Evaluate(sumTime / aniTime)));
                if (scaleUp)
                {
                    if (sumTimeForFinish == duration)
                    {
                        break;
                    }
                }
                else
                {
                    if (sumTime == aniTime)
                    {
                        sumTime = aniTime;
                        break;
                    }
                }
                yield return null;
            }
            if (!scaleUp)
            {
                break;
            }
            scaleUp = false;
            yield return null;
        }
        SetScale(orgScale);
    }
    public void StartDotHeal(Unit caster, float healPercent, int duration)
    {
        StartCoroutine(coStartDotHeal(caster, healPercent, duration));
    }
    /// <summary>
    /// Heals once per second of game time, starting on the first frame because sumTime begins at 1.
    /// Each tick heals max HP * healPercent / duration; for example, 1000, 0.3 and 3 heal 100 three
    /// times. A duration of 0 heals nothing.
    /// </summary>
    private IEnumerator coStartDotHeal(Unit caster, float healPercent, int duration)
    {
        var sumTime = 1f;
        var cnt = 0;

        while(cnt != duration)
        {
            sumTime = Mathf.Clamp(sumTime + SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(), 0, 1);
            if(sumTime == 1)
            {
                sumTime = 0;
                cnt++;
                // Heals go through SetDamage, so they stop having effect once the caster is dead.
                SetDamage(caster, eDamageType.Heal, Util.ToLong(GetMaxHP() * healPercent / duration));
            }

            if(cnt == duration)
            {
                break;
            }
            yield return null;
        }
    }
    public void RemoveDebuff()
    {
        SingletonMono_Destroyable<BulletManager>.Instance.RemoveBullet(this, eSkillType.Debuff);
    }
    #endregion
    public eUnitJob GetJob()
    {
        return Util.GetUnitJob(unitID);
    }
    /// <summary>
    /// Runs the full Remove teardown, then stops any coroutines and invokes left on this component.
    /// </summary>
    public void StopProcess()
    {
        Remove();
        StopAllCoroutines();
        CancelInvoke();
    }
}
