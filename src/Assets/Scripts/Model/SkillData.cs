/*
 * Models one skill slot of a unit. A single SetAndUseSkill path does two jobs: it sets the skill's
 * stats for its skillID (cooldown, damage factors, targets and level-scaling rules), and when
 * given a caster it fills BulletInfo objects and hands them to BulletManager to fire the effect.
 * BattleUpdate advances a timer against the cached effective cooldown and flips readySkill through
 * SetReadySkill, which raises skillReadyEvent; a cast then resets the timer through SetUseSkill.
 * Level-dependent values come from levelUpIncreaseInfoList, which each configuration branch
 * rebuilds, so any getter that scales with level needs a configuration call first. Upgrade costs,
 * refunds, the auto-cast flag stored in PlayerPrefs and the localized description text are all
 * derived from these same fields.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;

using Server20;

public class SkillData : SkillDataClass
{
	/// <summary>
	/// Sprite atlas and icon name for the skill button; each configuration branch assigns both.
	/// JsonIgnore keeps them out of JsonFx serialization.
	/// </summary>
	[JsonIgnore]
	public UIAtlas atlas;
	[JsonIgnore]
	public string icon = string.Empty;
	/// <summary>
	/// Category set by the configuration branch. CanUseSkill refuses Passive, Reset picks the
	/// starting level from it, and the description helpers choose labels and visible lines by it.
	/// </summary>
	private eSkillType skillType;
	/// <summary>
	/// Base cooldown in seconds for this skill; GetCoolTime derives the effective cooldown from it.
	/// </summary>
	private float coolTime;
	/// <summary>
	/// Cached effective cooldown, recomputed only when needToUpdateCoolTime is set.
	/// </summary>
	private float lastCoolTime;
	/// <summary>
	/// Multiplier inside GetCost, so it scales every upgrade price, total cost and refund.
	/// </summary>
	private float costFactor = 1;
	/// <summary>
	/// Damage or heal multiplier at level 1; GetDamageFactor adds the per-level part on top.
	/// </summary>
	private float baseDamageFactor = 1.5f;
	/// <summary>
	/// Splash radius copied into bullets; 0 means only the direct target is hit.
	/// </summary>
	private float affectRange;
	private float affectRangeDamageFactor;
	/// <summary>
	/// Base number of units hit; GetTargetCount adds level steps when a TargetCountIncrease entry
	/// exists.
	/// </summary>
	private int targetCount = 1;
	/// <summary>
	/// Extra multiplier in the damage formula: 0.8 for the two arrow skills and 1 for all others.
	/// </summary>
	private float damagePerTarget = 1;
	/// <summary>
	/// Per-level slope added to baseDamageFactor, used only when the skill has a DamageIncrease or
	/// HealAmountIncrease entry.
	/// </summary>
	private float increaseValueFactor = 0.005f;
	/// <summary>
	/// Base effect length in seconds; GetDurationTime scales it for skills with a
	/// SkillDurationTimeIncrease entry.
	/// </summary>
	private float durationTime;
	private eDamageType damageType = eDamageType.PhysicsDamage;
	private float penetrationDamageFactor;
	private eSkillEffectType skillEffectType;
	/// <summary>
	/// Base strength of the effect; GetSkillEffectValue applies the level rule for its type. Its
	/// unit depends on the skill: a fraction, a percent or seconds.
	/// </summary>
	private float skillEffectValue;
	private eBuffType buffType;
	private eTargetType targetType = eTargetType.Enemy;
	private int bulletCount = 0;
	/// <summary>
	/// Maximum level. A value of 0 means no limit in CanLevelUp and a cap of 600 in SetLevel; it is
	/// also the divisor in the limited level formulas.
	/// </summary>
	private int limitLevel = 0;
	/// <summary>
	/// Level-up rules for the current configuration. SetAndUseSkill clears and rebuilds it, and
	/// every level-dependent getter reads it.
	/// </summary>
	private List<LevelUpIncreaseInfo> levelUpIncreaseInfoList = new List<LevelUpIncreaseInfo>();
	private eConditionToUse conditionToUse;
	/// <summary>
	/// BulletInfo most recently built. It holds the template between configuration and casting, and
	/// some cases reassign it per target.
	/// </summary>
	private BulletInfo bi;
	/// <summary>
	/// Unit that owns this skill. It stays null after the hero constructor, which makes GetCoolTime
	/// return the base cooldown.
	/// </summary>
	private Unit caster;
	private eUnitID unitID;
	/// <summary>
	/// Seconds accumulated toward the cooldown; held at the full cooldown while the skill is ready.
	/// </summary>
	private float sumTime;
	/// <summary>
	/// True from SetReadySkill until SetUseSkill or ResetSkill.
	/// </summary>
	private bool readySkill;
	/// <summary>
	/// Slot index; it picks the animation state and is part of the PlayerPrefs key.
	/// </summary>
	private int skillIndex;
	private bool queueingSkillToUse;
	/// <summary>
	/// Battle time since the cooldown cache was last refreshed; BattleUpdate re-arms the refresh
	/// after 0.5 s.
	/// </summary>
	private float sumTimeForUpdateCoolTime;
	/// <summary>
	/// Starts true so the first GetCoolTime call computes the value instead of returning the seed.
	/// </summary>
	private bool needToUpdateCoolTime = true;
	/// <summary>
	/// Character data used by GetDamageString to choose wording by unit class; only the hero
	/// constructor sets it.
	/// </summary>
	private UserCharacterInfo hero;
	/// <summary>
	/// Scratch strings shared by the description helpers; any helper may overwrite them.
	/// </summary>
	private string str = string.Empty;
	private string str2 = string.Empty;
	/// <summary>
	/// Cached PlayerPrefs key built by GetKey.
	/// </summary>
	private string key = string.Empty;
	/// <summary>
	/// Raised by SetReadySkill each time the skill becomes ready.
	/// </summary>
	public event SkillReadyEventHandler skillReadyEvent;

	/// <summary>
	/// Leaves every field at its initializer. No configuration runs, so the level-rule list stays
	/// empty until SetAndUseSkill is called.
	/// </summary>
	public SkillData() {
	}

	/// <summary>
	/// Configuration-only constructor for a hero's skill list. Stats, icon and level rules are set
	/// without a caster, so no bullet is fired and GetCoolTime returns the base cooldown.
	/// </summary>
	public SkillData(UserCharacterInfo hero, eSkillID skillID, int skillIndex) {
		this.hero = hero;
		this.skillID = skillID;
		this.skillIndex = skillIndex;
		SetAndUseSkill ();
	}

	/// <summary>
	/// Constructor for a skill owned by a battle unit. SetCaster runs first so the PlayerPrefs key
	/// includes the unit. SetAndUseSkill is then called with no argument, so it only configures,
	/// even though the caster field is set.
	/// </summary>
	public SkillData(eSkillID skillID, Unit caster, int skillIndex) {
		this.skillID = skillID;
		this.skillIndex = skillIndex;
		SetCaster(caster);
		SetAndUseSkill ();
		// Seeds the cache with the base cooldown. needToUpdateCoolTime is still true, so the first
		// GetCoolTime call replaces this with the stat-adjusted value.
		lastCoolTime = coolTime;
	}

	// 스킬 게이지
	public void BattleUpdate() {
		if (readySkill) {
			return;
		}

		// After GetCoolTime caches a value it clears needToUpdateCoolTime. This block re-arms the
		// flag once 0.5 s of battle time has passed, so changes to the caster's stats or BloodLust
		// effect reach the cooldown within about half a second without a recompute on every tick.
		if (!needToUpdateCoolTime) {
			if (sumTimeForUpdateCoolTime < 0.5f) {
				sumTimeForUpdateCoolTime += SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime (true);
			} else {
				needToUpdateCoolTime = true;
				sumTimeForUpdateCoolTime = 0;
			}
		}

		// The comparison and the increment are separate branches, so readiness is set on the tick
		// after sumTime reaches the cooldown, not on the tick that crosses it.
		if (sumTime < GetCoolTime ()) {
			sumTime += SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime (true);
		} else {
			SetReadySkill ();
		}
	}

	/// <summary>
	/// Single entry point for both configuring and casting. With caster null, as in both
	/// constructors, only the per-skill fields, atlas, icon and a template BulletInfo are set. With
	/// a caster, the chosen builder also creates bullets; then the cooldown and the caster's skill
	/// state are reset and the sound plays. The parameter shadows the caster field: the builders
	/// read the parameter, while GetDamage reads the field.
	/// </summary>
	public void SetAndUseSkill(Unit caster = null) {
		// Every branch appends its level-up entries, so clearing first stops repeated casts from
		// stacking duplicates in the list that IsExistLevelUpIncreaseType and
		// GetLevelUpIncreaseTypeMaxValue scan.
		levelUpIncreaseInfoList.Clear();

		// If there is a caster but no usable target, the cast is abandoned before any builder
		// runs. The unit goes back to IDLE, and neither a bullet nor a timer reset happens.
		if (caster != null && caster.IsTargetIsNull(true)) {
			// 타켓이 없을때는 스킬이 없는 유닛처럼 대기 상태로 바꿔준다.
			caster.SetCurState(eUnitState.IDLE);
			return;
		}

		// GetSkillBulletType decides which builder handles skillID. Any id it does not list goes
		// to the Direct builder, and an id that no builder handles leaves the fields at their
		// previous or initializer values.
		switch(GetSkillBulletType()) {
		case eBulletType.Direct:
			SetAndUseSkillDirect(caster);
			break;
		case eBulletType.FlyToGoal:
			SetAndUseSkillFlyToGoal(caster);
			break;
		case eBulletType.FlyToDirection:
			SetAndUseSkillFlyToDirection(caster);
			break;
		case eBulletType.DelayDamage:
			SetAndUseSkillDelayDirect(caster);
			break;
		// CurveToGoal (RapidShot) and Bullet (MultiShot) share one builder, which creates its own
		// BulletInfo instead of taking one from EffectManager.
		case eBulletType.CurveToGoal:
		case eBulletType.Bullet:
			SetAndUseSkillBullet(caster);
			break;
		}

		// Runs only after the bullets exist. SetUseSkill zeroes sumTime and clears readySkill,
		// then the unit is told it used a skill.
		if (caster != null) {
			SetUseSkill();
			caster.SetUseSkill();
			PlaySkillSound();
		}
	}

	/// <summary>
	/// Handles every skill whose bullet type is Direct. Each case assigns the skill's stats, then
	/// takes an effect's BulletInfo from EffectManager as a template. With a caster, it fills
	/// attacker, target, position and damage and passes the template to BulletManager.CreateBullet.
	/// Multi-target cases refill the same BulletInfo before each CreateBullet call; only
	/// MagicShield and PhysicsShield fetch a new effect per target.
	/// </summary>
	private void SetAndUseSkillDirect(Unit caster = null) {
		Effect effect;

		// Six single-target melee skills share this case. Slaughter and ShieldHit create their own
		// bullet inside their branch, and the other four rely on the shared tail below.
		switch(skillID) {
		case eSkillID.Blow:
		case eSkillID.HPSteel:
		case eSkillID.LastHit:
		case eSkillID.HeroSmash:
		case eSkillID.Slaughter:
		case eSkillID.ShieldHit:
			if (skillID == eSkillID.Blow) {
				effect = EffectManager.GetEffect(eEffectType.BloodEffect1Flash);
				bi = effect.GetBulletInfo();

				skillType = eSkillType.Active;
				atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
				icon = "0045_swordstrike_64";
				coolTime = 17;
				costFactor = 1;
				baseDamageFactor = 1;
				targetCount = 1;
				damagePerTarget = 1;
				affectRangeDamageFactor = 0;
				affectRange = 0;
				increaseValueFactor = 0.01f;
				durationTime = 0;
				// A DamageIncrease entry with maxValue 0 marks the skill as level-scaled in
				// GetDamageFactor: 1 + 0.01 × (level − 1), so a level-51 Blow multiplies attack by
				// 1.5.
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });
			} else if (skillID == eSkillID.HPSteel) {
				skillType = eSkillType.Active;
				atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
				icon = "s_020";
				coolTime = 32;
				costFactor = 1;
				baseDamageFactor = 1;
				targetCount = 1;
				damagePerTarget = 1;
				affectRangeDamageFactor = 0;
				affectRange = 0;
				increaseValueFactor = 0.01f;
				durationTime = 0;
				skillEffectType = eSkillEffectType.HPSteel;
				skillEffectValue = 0.3f;
				// HPSteelRate goes through the default branch of GetLevelUpIncreaseTypeValue with
				// limitLevel 0 and maxValue 80, i.e. Clamp(0.3 + (level − 1) × 0.001, 0, 0.8).
				// Level 101 gives 0.4, and the 0.8 cap is reached at level 501.
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.HPSteelRate, maxValue = 80 });
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

				effect = EffectManager.GetEffect(eEffectType.BloodEffect1Flash);
				bi = effect.GetBulletInfo();
				bi.skillEffectType = skillEffectType;
				// This call comes after the Add calls on purpose: GetSkillEffectValue looks up the
				// maxValue in the list, and with an empty list it would take the unclamped path.
				bi.skillEffectValue = GetSkillEffectValue();
			} else if (skillID == eSkillID.LastHit) {
				skillType = eSkillType.Active;
				atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
				icon = "sk_n09";
				coolTime = 21;
				costFactor = 1;
				baseDamageFactor = 1;
				targetCount = 1;
				damagePerTarget = 1;
				affectRangeDamageFactor = 0;
				affectRange = 0;
				increaseValueFactor = 0.01f;
				durationTime = 0;
				skillEffectType = eSkillEffectType.LastHit;
				// LastHit passes its raw 0.5 to the bullet. No level rule scales it, because
				// GetSkillEffectValue has no LastHit case, so the description also shows 50%.
				skillEffectValue = 0.5f;
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 80 });

				effect = EffectManager.GetEffect(eEffectType.BloodEffect1Flash);
				bi = effect.GetBulletInfo();
				bi.skillEffectType = skillEffectType;
				bi.skillEffectValue = skillEffectValue;
			} else if (skillID == eSkillID.HeroSmash) {
				skillType = eSkillType.Active;
				atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
				icon = "icon_64x64_45";
				coolTime = 32;
				costFactor = 2;
				baseDamageFactor = 1;
				targetCount = 1;
				damagePerTarget = 1;
				// The shared tail copies these two values into the bullet. GetAffectRangeString
				// and GetDamageInRangeString show them as a 1 m radius and 30% of the damage.
				affectRange = 1;
				affectRangeDamageFactor = 0.3f;
				increaseValueFactor = 0.01f;
				durationTime = 0;
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

				effect = EffectManager.GetEffect(eEffectType.HitEffect1);
				bi = effect.GetBulletInfo();
			} else if (skillID == eSkillID.Slaughter) {
				skillType = eSkillType.Active;
				atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
				icon = "s_018";
				coolTime = 43;
				costFactor = 2;
				baseDamageFactor = 1;
				targetCount = 1;
				damagePerTarget = 1;
				affectRange = 1.5f;
				affectRangeDamageFactor = 0.5f;
				increaseValueFactor = 0.01f;
				// Slaughter is placed at the target's position and lasts durationTime (3 s). It
				// builds and creates its bullet here, which is why the shared tail skips it.
				durationTime = 3;
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

				effect = EffectManager.GetEffect(eEffectType.FX_Gore);
				bi = effect.GetBulletInfo();
				if (caster != null) {
					bi.finishTime = durationTime;
					bi.addLayerOrder = true;
					bi.attacker = caster;					
					bi.target = caster.GetTarget();
					bi.initPos = caster.GetTarget().GetCurPos();
					// GetDamage reads the caster field set by SetCaster, not this parameter, so
					// that field must be non-null when this runs.
					bi.damage = GetDamage();
					bi.damageType = damageType;
					bi.affectRange = affectRange;
					bi.affectRangeDamageFactor = affectRangeDamageFactor;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			} else if (skillID == eSkillID.ShieldHit) {
				skillType = eSkillType.Active;
				atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
				icon = "0056_shieldbash_64";
				coolTime = 24;
				costFactor = 1;
				baseDamageFactor = 1.5f;
				targetCount = 1;
				damagePerTarget = 1;
				affectRangeDamageFactor = 0;
				affectRange = 0;
				increaseValueFactor = 0.01f;
				skillEffectType = eSkillEffectType.Stun;
				buffType = eBuffType.Debuff;
				// 3 is the stun length in seconds. It becomes the stun sub-bullet's finishTime,
				// and GetSkillEffectDurationTimeString shows it through GetSkillEffectValue.
				skillEffectValue = 3;
				levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

				effect = EffectManager.GetEffect(eEffectType.HitEffect1);
				bi = effect.GetBulletInfo();
				// multiBulletInfo attaches a second, effect-only stun bullet to the hit. When a
				// caster exists, it gets the target's effect container and the target itself.
				bi.multiBulletInfo = EffectManager.GetEffect(eEffectType.StunEffect).GetBulletInfo();
				bi.multiBulletInfo.finishTime = skillEffectValue;
				bi.multiBulletInfo.buffType = buffType;
				bi.multiBulletInfo.skillEffectType = skillEffectType;
				bi.multiBulletInfo.justEffect = true;

				if (caster != null) {
					// Fixed 2 s lifetime for the hit effect; this branch does not set
					// durationTime.
					bi.finishTime = 2;
					bi.attacker = caster;
					bi.target = caster.GetTarget();
					bi.initPos = caster.GetTarget().GetCurPos();
					bi.damage = GetDamage();
					bi.multiBulletInfo.parentTranform = caster.GetTarget().GetEffectContainer(bi.multiBulletInfo.containerType);
					bi.multiBulletInfo.target = caster.GetTarget();
					bi.damageType = damageType;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}

			// Shared tail for Blow, HPSteel, LastHit and HeroSmash. The template from their branch
			// gets the caster's current target and damage, then is created once. HeroSmash is the
			// only one of the four with a nonzero splash radius.
			if (caster != null && skillID != eSkillID.Slaughter && skillID != eSkillID.ShieldHit) {
				bi.finishTime = 2;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.damage = GetDamage();
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Deals magic damage to up to nine nearest enemies; GetNearestEnemy decides how many come
		// back. The loop sends one ground-impact bullet per unit, each lasting 0.5 s. The
		// per-level slope here is 0.005, so level 201 gives 2.0× attack per target.
		case eSkillID.EarthQuake:
			skillType = eSkillType.Active;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Seismic Slam 01";
			coolTime = 55;
			costFactor = 3;
			targetCount = 9;
			baseDamageFactor = 1;
			increaseValueFactor = 0.005f;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.GroundImpact);
			bi = effect.GetBulletInfo();			
			if (caster != null) {
				// targetCount is used directly; EarthQuake has no TargetCountIncrease entry, so
				// GetTargetCount would also return 9.
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetNearestEnemy(caster, targetCount);
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.attacker = caster;
					bi.target = targetList[i];
					bi.damage = GetDamage();
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = 0.5f;
					bi.damageType = damageType;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		case eSkillID.GroundRockHit:
			skillType = eSkillType.Active;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_120";
			coolTime = 45;
			costFactor = 2;
			targetCount = 1;
			baseDamageFactor = 1;
			increaseValueFactor = 0.01f;
			damageType = eDamageType.MagicDamage;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.5f;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.GroundRockHit);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.finishTime = 2;
				bi.addLayerOrder = false;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.initPos = caster.GetTarget().GetCurPos();
				// Inline form of GetDamage that uses the parameter: attack × GetDamageFactor() ×
				// damagePerTarget, converted to long by Util.ToLong.
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Creates a stationary smoke effect at the caster's own position for 5 s. damageType and
		// targetType are None, so the description leaves out the target line.
		case eSkillID.Smoke:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "ff_02";
			coolTime = 45;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			// limitLevel 500 caps leveling in CanLevelUp and SetLevel, and it is the divisor in
			// the EnemyHitRateReduce formula.
			limitLevel = 500;
			damageType = eDamageType.None;
			durationTime = 5;
			skillEffectType = eSkillEffectType.AllDamageHitRateReduce;
			skillEffectValue = 30;
			buffType = eBuffType.Buff;
			targetType = eTargetType.None;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.EnemyHitRateReduce, maxValue = 80 });

			effect = EffectManager.GetEffect(eEffectType.Smoke);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			// The percent from GetSkillEffectValue is turned into a fraction for the bullet.
			// Clamp(30 + (level − 1)/500 × 50, 0, 80) gives 30 at level 1 and 55 at level 251,
			// which are sent as 0.30 and 0.55.
			bi.skillEffectValue = GetSkillEffectValue() * 0.01f;

			if (caster != null) {
				bi.finishTime = durationTime;
				bi.addLayerOrder = true;
				bi.attacker = caster;					
				bi.initPos = caster.GetCurPos();
				bi.damageType = damageType;
				bi.justEffect = true;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Places a poison area at the target's position for 3 s, with a 1 s damage tick and a 1.5
		// radius; HPReduceRate sets its strength.
		case eSkillID.PoisonCloud:
			skillType = eSkillType.ActiveDebuff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_016";
			coolTime = 70;
			costFactor = 3;
			baseDamageFactor = 1;
			targetCount = 1;
			limitLevel = 500;
			damageType = eDamageType.None;
			durationTime = 3;
			affectRange = 1.5f;
			skillEffectType = eSkillEffectType.PoisonCloud;
			skillEffectValue = 0.05f;
			buffType = eBuffType.Debuff;
			targetType = eTargetType.None;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.HPReduceRate, maxValue = 15 });

			effect = EffectManager.GetEffect(eEffectType.PoisonCloud);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			// HPReduceRate gives Clamp(0.05 + (level − 1)/500 × 0.1, 0, 15). Level 1 yields 0.05
			// and level 500 about 0.15, so the maxValue of 15 never limits it.
			bi.skillEffectValue = GetSkillEffectValue();
			bi.tickTimeToDamage = 1;
			bi.affectRange = affectRange;

			if (caster != null) {
				bi.finishTime = durationTime;
				bi.addLayerOrder = true;
				bi.attacker = caster;					
				bi.initPos = caster.GetTarget().GetCurPos();
				bi.damageType = damageType;
				bi.justEffect = true;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Self buff. Its duration grows 0.01 s per level from 5 s and is clamped at
		// GetMinCoolTime(), 10 s, which is reached at level 501. The speed bonus follows
		// AttackSpeedIncrease: Clamp(0.3 + (level − 1) × 0.001, 0, 0.8).
		case eSkillID.AttackSpeedBuff:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_87";
			coolTime = 35;
			costFactor = 1;
			baseDamageFactor = 1;
			durationTime = 5;
			skillEffectType = eSkillEffectType.AttackSpeedUp;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Self;
			skillEffectValue = 0.3f;
			// This maxValue comes from GetMinCoolTime, so changing that method also changes this
			// cap and the maximum shown in the level-up text.
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = GetMinCoolTime() });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.AttackSpeedIncrease, maxValue = 80 });

			effect = EffectManager.GetEffect(eEffectType.VisionBuff);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = GetSkillEffectValue();
			if (caster != null) {
				bi.finishTime = GetDurationTime();
				bi.attacker = caster;
				bi.target = caster;
				bi.justEffect = true;
				bi.parentTranform = caster.GetEffectContainer(bi.containerType);
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Debuff on up to three random enemies. AttackDamageReduce maps to DamageDecrease:
		// Clamp(0.2 + (level − 1)/500 × 0.6, 0, 80), so level 251 gives 0.5.
		case eSkillID.Blind:
			skillType = eSkillType.Debuff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "0043_purpledebuff_64";
			targetCount = 3;
			coolTime = 36;
			costFactor = 1;
			baseDamageFactor = 1;
			durationTime = 5;
			skillEffectType = eSkillEffectType.AttackDamageReduce;
			skillEffectValue = 0.2f;
			buffType = eBuffType.Debuff;
			limitLevel = 500;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = GetMinCoolTime() });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageDecrease, maxValue = 80 });

			effect = EffectManager.GetEffect(eEffectType.Blind);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = GetSkillEffectValue();
			
			if (caster != null) {
				// Uses targetCount directly; Blind has no TargetCountIncrease entry, so the count
				// stays 3 at every level.
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetRandomEnemy(caster, targetCount);
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetDurationTime();
					bi.attacker = caster;
					bi.target = target;
					bi.addLayerOrder = true;
					bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
					bi.damageType = damageType;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Self reflect buff for 8 s. limitLevel 700 sends DamageReflectRate through the limited
		// default form, Clamp(0.3 + (level − 1)/700, 0, 80): level 351 gives 0.8 and level 700
		// about 1.3.
		case eSkillID.SpikyAura:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "sk_f_09";
			coolTime = 39;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			skillEffectType = eSkillEffectType.DamageReflect;
			skillEffectValue = 0.3f;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Self;
			durationTime = 8;
			limitLevel = 700;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageReflectRate, maxValue = 80 });

			effect = EffectManager.GetEffect(eEffectType.CFX_SpikyAura_Character);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = GetSkillEffectValue();
			if (caster != null) {
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster;
				bi.justEffect = true;
				bi.parentTranform = caster.GetEffectContainer(bi.containerType);
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Self buff for 8 s whose value uses the DamageDecrease rule with limitLevel 500:
		// Clamp(0.3 + (level − 1)/500 × 0.6, 0, 80), e.g. 0.6 at level 251. The description prints
		// that same percentage on both of its lines.
		case eSkillID.Gigantic:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "1";
			coolTime = 34;
			costFactor = 1;
			baseDamageFactor = 1;
			limitLevel = 500;
			targetCount = 1;
			skillEffectType = eSkillEffectType.Gigantic;
			skillEffectValue = 0.3f;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Self;
			durationTime = 8;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageDecrease, maxValue = 80 });

			effect = EffectManager.GetEffect(eEffectType.Gigantic);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = GetSkillEffectValue();
			if (caster != null) {
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster;
				bi.justEffect = true;
				bi.parentTranform = caster.GetEffectContainer(bi.containerType);
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.addLayerOrder = false;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Self buff where only the duration scales: 5 s plus 0.01 s per level, capped at 10. The
		// bullet carries the raw 0.3, because GetSkillEffectValue has no RageOfBlood case.
		case eSkillID.RageOfBlood:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_061";
			coolTime = 28;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			skillEffectType = eSkillEffectType.RageOfBlood;
			skillEffectValue = 0.3f;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Self;
			durationTime = 5;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = GetMinCoolTime() });

			effect = EffectManager.GetEffect(eEffectType.RageOfBlood);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;
			if (caster != null) {
				bi.finishTime = GetDurationTime();
				bi.attacker = caster;
				bi.target = caster;
				bi.justEffect = true;
				bi.parentTranform = caster.GetEffectContainer(bi.containerType);
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.addLayerOrder = false;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Targets the lowest-HP allies of the caster's team, up to GetTargetCount(). Each target
		// gets its own BlueSparkleShield instance, because the effect is fetched inside the loop.
		case eSkillID.MagicShield:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_73";
			coolTime = 29;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 3;
			skillEffectType = eSkillEffectType.InvincibleMagic;
			skillEffectValue = 8;
			// durationTime copies skillEffectValue. That value also goes to each bullet unscaled,
			// since GetSkillEffectValue has no InvincibleMagic case.
			durationTime = skillEffectValue;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Ally;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 3 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = 7 });

			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					effect = EffectManager.GetEffect(eEffectType.BlueSparkleShield);
					bi = effect.GetBulletInfo();
					bi.buffType = buffType;
					bi.justEffect = true;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetDurationTime();
					bi.damageType = damageType;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = skillEffectValue;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Same shape as MagicShield with a different effect. TargetCountIncrease allows up to 9,
		// so the count is 3 + floor(level / 100): 4 at level 100 and 9 from level 600.
		case eSkillID.PhysicsShield:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Elemental Shield";
			coolTime = 28;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 3;
			skillEffectType = eSkillEffectType.InvinciblePhysics;
			skillEffectValue = 8;
			durationTime = skillEffectValue;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Ally;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 9 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = 7 });

			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					effect = EffectManager.GetEffect(eEffectType.RedSparkleShield);
					bi = effect.GetBulletInfo();
					bi.buffType = buffType;
					bi.justEffect = true;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetDurationTime();
					bi.damageType = damageType;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = skillEffectValue;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Makes the lowest-HP allies invincible. The count starts at 1 and gains one per 100
		// levels up to 6; the duration is 4 s plus 0.01 s per level, up to 10. The bullet's
		// skillEffectValue is set to this scaled duration, not to skillEffectValue.
		case eSkillID.GodShield:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Divine Aura 01";
			coolTime = 65;
			costFactor = 4;
			baseDamageFactor = 1;
			targetCount = 1;
			durationTime = 4;
			skillEffectType = eSkillEffectType.InvincibleAll;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Ally;
			limitLevel = 500;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 6 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = 10 });

			effect = EffectManager.GetEffect(eEffectType.GodShield);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.justEffect = true;
					bi.buffType = buffType;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetDurationTime();
					bi.damageType = damageType;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = GetDurationTime();
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Damage-reduction buff for the lowest-HP allies. The count rises from 1 by one per 100
		// levels up to 6, and the strength follows the DamageDecrease rule with limitLevel 500.
		case eSkillID.HolyDefense:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Holy Shield";
			coolTime = 55;
			costFactor = 4;
			baseDamageFactor = 1;
			targetCount = 1;
			durationTime = 8;
			skillEffectType = eSkillEffectType.ReduceDamage;
			skillEffectValue = 0.3f;
			buffType = eBuffType.Buff;
			targetType = eTargetType.Ally;
			limitLevel = 500;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 6 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageDecrease, maxValue = 80 });

			effect = EffectManager.GetEffect(eEffectType.HolyDefense);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = GetSkillEffectValue();
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.justEffect = true;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetDurationTime();
					bi.damageType = damageType;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = skillEffectValue;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Heals the lowest-HP allies. HealAmountIncrease makes GetDamageFactor 0.5 + 0.001 ×
		// (level − 1), so at level 101 the heal amount is 0.6 × attack, sent with damageType Heal.
		case eSkillID.MinorHeal:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "0044_holyhand_64";
			coolTime = 22;
			costFactor = 3;
			baseDamageFactor = 0.5f;
			increaseValueFactor = 0.001f;
			durationTime = 1;
			targetCount = 1;
			damageType = eDamageType.Heal;
			targetType = eTargetType.Ally;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.HealAmountIncrease, maxValue = 0 });
			// The target count grows by one per 100 levels from 1 and is capped at 9.
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 9 });

			effect = EffectManager.GetEffect(eEffectType.HealEffect1);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.attacker = caster;
					bi.target = target;
					bi.addLayerOrder = false;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = durationTime;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = skillEffectValue;
					bi.damageType = damageType;
					bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Single-target magic strike at the target's position, with 30% splash within radius 1 and
		// a 2 s bullet lifetime.
		case eSkillID.LightningBolt:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "sk_n05";
			coolTime = 39;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRange = 1;
			affectRangeDamageFactor = 0.3f;
			increaseValueFactor = 0.005f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.LightningBolt);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.initPos = caster.GetTarget().GetCurPos();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.finishTime = 2;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.DarkExplosion:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_81";
			coolTime = 28;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			increaseValueFactor = 0.005f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.DarkExplosion);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.parentTranform = caster.GetTarget().GetEffectContainer(bi.containerType);
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// The 1.2 s lifetime and the finish effect are set on the template before the caster
		// check. With a caster, finishTime is replaced by durationTime (2 s), while the
		// BlackHoleExplosion finish effect and hit sound stay attached.
		case eSkillID.BlackHole:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Force Push 02";
			coolTime = 32;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.3f;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.BlackHole);
			bi = effect.GetBulletInfo();
			bi.destroyAfterEffect = true;
			bi.finishTime = 1.2f;
			bi.hitSound = "boom_explosion";
			bi.finishEffect = EffectManager.GetEffect(eEffectType.BlackHoleExplosion);

			if (caster != null) {
				bi.parentTranform = caster.GetTarget().GetEffectContainer(bi.containerType);
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Chilling 0.5 is carried raw. Its text appears through GetAdditionEffectString, which is
		// why GetSkillEffectString returns empty for IceExplosion.
		case eSkillID.IceExplosion:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_2";
			coolTime = 21;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			increaseValueFactor = 0.01f;
			durationTime = 3;
			damageType = eDamageType.MagicDamage;
			skillEffectType = eSkillEffectType.Chilling;
			skillEffectValue = 0.5f;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.IceExplosion);
			bi = effect.GetBulletInfo();
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;
			bi.finishTime = durationTime;

			if (caster != null) {
				bi.parentTranform = caster.GetTarget().GetEffectContainer(bi.containerType);
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.DeathExplosion:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Raise Undead";
			coolTime = 39;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRangeDamageFactor = 0.3f;
			affectRange = 1;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.DeathExplosion);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.parentTranform = caster.GetTarget().GetEffectContainer(bi.containerType);
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.ElectricExplosion:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_025";
			coolTime = 8;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.ElectricExplosion);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.parentTranform = caster.GetTarget().GetEffectContainer(bi.containerType);
				bi.finishTime = durationTime;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.LightExplosion:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "10";
			coolTime = 18;
			costFactor = 1.5f;
			baseDamageFactor = 1;
			targetCount = 1;
			damagePerTarget = 1;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.3f;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			// Uses the MegaFire effect. Damage lands after delayDamageTime 0.6 s, and finishTime
			// is assigned twice, ending at 2.
			effect = EffectManager.GetEffect(eEffectType.MegaFire);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.finishTime = durationTime;
				bi.addLayerOrder = true;
				bi.attacker = caster;					
				bi.target = caster.GetTarget();
				bi.initPos = caster.GetTarget().GetCurPos();
				bi.damageType = damageType;
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.delayDamageTime = 0.6f;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.skillType = skillType;
				bi.finishTime = 2;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		// Stuns up to GetTargetCount() random enemies. StunDurationTimeIncrease uses the limited
		// default form Clamp(3 + (level − 1)/500, 0, 10), so level 251 stuns for 3.5 s.
		case eSkillID.Sleep:
			skillType = eSkillType.Debuff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "p_sk_06";
			coolTime = 45;
			costFactor = 3;
			baseDamageFactor = 1;
			targetCount = 3;
			damagePerTarget = 1;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			limitLevel = 500;
			increaseValueFactor = 0.05f;
			skillEffectType = eSkillEffectType.Stun;
			skillEffectValue = 3;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.StunDurationTimeIncrease, maxValue = GetMinCoolTime() });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 7 });
			// Computed after the entries are added, because GetSkillEffectValue looks up
			// StunDurationTimeIncrease. It is recomputed on every SetAndUseSkill call, so a cast
			// uses the level at that moment.
			durationTime = GetSkillEffectValue();

			effect = EffectManager.GetEffect(eEffectType.SleepyEffect);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetRandomEnemy(caster, GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					// Units whose job is Buffer are skipped. Fewer bullets than requested targets
					// may then be created, because the skipped unit still counted toward the
					// number asked of GetRandomEnemy.
					if (target.GetJob() == eUnitJob.Buffer) {
						continue;
					}

					bi.attacker = caster;
					bi.target = target;
					bi.damage = 0;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetSkillEffectValue();
					bi.damageType = damageType;
					// A new stun sub-bullet is fetched for each target. Its length goes through
					// the target's GetDebuffDuration, so each target can change it.
					bi.multiBulletInfo = EffectManager.GetEffect(eEffectType.StunEffect).GetBulletInfo();
					bi.multiBulletInfo.justEffect = true;
					bi.multiBulletInfo.skillType = skillType;
					bi.multiBulletInfo.target = target;
					bi.multiBulletInfo.parentTranform = target.GetEffectContainer(bi.multiBulletInfo.containerType);
					bi.multiBulletInfo.finishTime = target.GetDebuffDuration(GetDurationTime());
					bi.multiBulletInfo.skillEffectType = eSkillEffectType.Stun;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Cleanses the lowest-HP allies. Its count grows by one per 5 levels from 2 (see
		// GetTargetCount), reaching the cap of 9 at level 35; limitLevel 450 bounds leveling.
		case eSkillID.Clean:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_037";
			coolTime = 32;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 2;
			skillEffectType = eSkillEffectType.Clean;
			buffType = eBuffType.Buff;
			skillEffectValue = 1;
			targetType = eTargetType.Ally;
			limitLevel = 450;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 9 });

			effect = EffectManager.GetEffect(eEffectType.Clean);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.finishTime = skillEffectValue;
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.justEffect = true;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = durationTime;
					bi.damageType = damageType;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = skillEffectValue;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Ally buff for 3 to 9 targets; its 0.2 value is sent raw. GetCoolTime adds the caster's
		// BloodLust effect value to the cooldown-reduction stat.
		case eSkillID.BloodLust:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_135";
			coolTime = 22;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 3;
			skillEffectType = eSkillEffectType.BloodLust;
			buffType = eBuffType.Buff;
			skillEffectValue = 0.2f;
			durationTime = 5;
			limitLevel = 500;
			targetType = eTargetType.Ally;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = 12 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 9 });

			effect = EffectManager.GetEffect(eEffectType.BloodLust);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			bi.finishTime = skillEffectValue;
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.justEffect = true;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = GetDurationTime();
					bi.damageType = damageType;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = skillEffectValue;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// HealAmountPercentIncrease uses the limited default form Clamp(0.1 + (level − 1)/500, 0,
		// 50): level 251 gives 0.6, shown as 60%.
		case eSkillID.DotHeal:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_100";
			coolTime = 52;
			costFactor = 3;
			baseDamageFactor = 1;
			targetCount = 1;
			limitLevel = 500;
			skillEffectType = eSkillEffectType.DotHeal;
			buffType = eBuffType.Buff;
			skillEffectValue = 0.1f;
			durationTime = 3;
			damageType = eDamageType.Heal;
			targetType = eTargetType.Ally;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.HealAmountPercentIncrease, maxValue = 50 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 9 });

			effect = EffectManager.GetEffect(eEffectType.DotHeal);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			if (caster != null) {
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.justEffect = true;
					bi.attacker = caster;
					bi.target = target;
					bi.parentTranform = target.GetEffectContainer(bi.containerType);
					bi.finishTime = durationTime;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = GetSkillEffectValue();
					bi.damageType = damageType;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		// Places a healing area with radius 1.5 at each chosen ally's position. skillEffectValue
		// is taken from affectRangeDamageFactor (0.03) and is sent unscaled, since
		// GetSkillEffectValue has no Blessing case. GetDamageInRangeString hides it because here
		// it is a heal rate.
		case eSkillID.Blessing:
			skillType = eSkillType.Buff;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_071";
			coolTime = 62;
			costFactor = 3;
			baseDamageFactor = 1;
			targetCount = 1;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.03f;
			limitLevel = 500;
			skillEffectType = eSkillEffectType.Blessing;
			buffType = eBuffType.Buff;
			skillEffectValue = affectRangeDamageFactor;
			damageType = eDamageType.Heal;
			targetType = eTargetType.Ally;
			durationTime = 3;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.SkillDurationTimeIncrease, maxValue = 10 });

			effect = EffectManager.GetEffect(eEffectType.Blessing);
			bi = effect.GetBulletInfo();
			bi.justEffect = true;
			bi.buffType = buffType;
			bi.skillEffectType = skillEffectType;
			if (caster != null) {
				// Uses targetCount (1) directly; Blessing has no TargetCountIncrease entry, so
				// GetTargetCount would give the same 1.
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetSortyMinHPSameTeamUnitList(caster.GetTeam(), targetCount);
				for (int i = 0; i < targetList.Count; i++) {
					Unit target = targetList[i];
					bi.justEffect = true;
					bi.attacker = caster;
					bi.initPos = target.GetCurPos();
					bi.finishTime = GetDurationTime();
					bi.affectRange = affectRange;
					bi.skillEffectType = skillEffectType;
					bi.skillEffectValue = GetSkillEffectValue();
					bi.damageType = damageType;
					bi.skillType = skillType;
					bi.addLayerOrder = false;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Builds projectiles that travel to a goal point or unit: Meteo, BigFireBall, DarknessArrow,
	/// SkullMissile and MultiPoisonMissile, all with magic damage. These cases do not set
	/// increaseValueFactor, so the field keeps its 0.005 initializer and level 201 gives 2.0×
	/// attack.
	/// </summary>
	private void SetAndUseSkillFlyToGoal(Unit caster) {
		Effect effect;

		switch(skillID) {
		case eSkillID.Meteo:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_039";
			coolTime = 55;
			costFactor = 2;
			baseDamageFactor = 1;
			targetCount = 1;
			damageType = eDamageType.MagicDamage;
			durationTime = 5;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.2f;
			skillEffectType = eSkillEffectType.None;
			buffType = eBuffType.None;
			targetType = eTargetType.Enemy;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.Meteo);
			bi = effect.GetBulletInfo();
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;

			if (caster != null) {
				bi.attacker = caster;
				if (caster.IsAlly()) {
					// The meteor starts 5 units above the target's hit point and 1 unit to one
					// side, chosen by the caster's side, then moves to goalPos at velocity 9.
					bi.initPos = new Vector2(caster.GetTarget().GetHitPos().x + 1, caster.GetTarget().GetHitPos().y + 5);
				} else {
					bi.initPos = new Vector2(caster.GetTarget().GetHitPos().x - 1, caster.GetTarget().GetHitPos().y + 5);
				}
				bi.velocity = 9;
				bi.goalPos = caster.GetTarget().GetHitPos();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.hitSound = "boom_explosion";
				bi.finishEffect = EffectManager.GetEffect(eEffectType.MeteoExplosion);
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);

				// A second, effect-only magic-ring bullet appears at the impact point for 1 s;
				// after this, bi refers to the ring's info.
				effect = EffectManager.GetEffect(eEffectType.MagicRing);
				bi = effect.GetBulletInfo();
				bi.attacker = caster;
				bi.initPos = caster.GetTarget().GetHitPos();
				bi.justEffect = true;
				bi.finishTime = 1;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.BigFireBall:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_034";
			coolTime = 34;
			costFactor = 2;
			baseDamageFactor = 1;
			targetCount = 1;
			damageType = eDamageType.MagicDamage;
			durationTime = 5;
			affectRange = 1;
			affectRangeDamageFactor = 0.1f;
			skillEffectType = eSkillEffectType.None;
			buffType = eBuffType.None;
			targetType = eTargetType.Enemy;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.BigFireBall);
			bi = effect.GetBulletInfo();
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;
			if (caster != null) {
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.velocity = 7.5f;
				bi.target = caster.GetTarget();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.hitSound = "boom_explosion";
				bi.finishEffect = EffectManager.GetEffect(eEffectType.BigFireBallExplosion);
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.DarknessArrow:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_024";
			coolTime = 21;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			damageType = eDamageType.MagicDamage;
			durationTime = 5;
			affectRange = 0;
			affectRangeDamageFactor = 0;
			skillEffectType = eSkillEffectType.None;
			buffType = eBuffType.None;
			targetType = eTargetType.Enemy;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.DarknessArrow);
			bi = effect.GetBulletInfo();
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;
			if (caster != null) {
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.velocity = 7.5f;
				bi.target = caster.GetTarget();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.finishEffect = EffectManager.GetEffect(eEffectType.DarknessArrowExplosion);
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.SkullMissile:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "ff_07";
			coolTime = 40;
			costFactor = 2;
			baseDamageFactor = 1;
			targetCount = 1;
			damageType = eDamageType.MagicDamage;
			durationTime = 5;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.1f;
			skillEffectType = eSkillEffectType.None;
			buffType = eBuffType.None;
			targetType = eTargetType.Enemy;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.SkullMissile);
			bi = effect.GetBulletInfo();
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;
			if (caster != null) {
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.velocity = 7.5f;
				bi.target = caster.GetTarget();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				bi.finishEffect = EffectManager.GetEffect(eEffectType.SkullMissileExplosion);

				// The missile's starting rotation is mirrored according to the caster's side.
				if (caster.IsAlly()) {
					bi.initRotate = new Vector3(0, 90, 0);
				} else {
					bi.initRotate = new Vector3(0, -90, 0);
				}
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.MultiPoisonMissile:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_116";
			coolTime = 7;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 6;
			damageType = eDamageType.MagicDamage;
			durationTime = 0;
			affectRange = 0;
			affectRangeDamageFactor = 0;
			skillEffectType = eSkillEffectType.None;
			buffType = eBuffType.None;
			targetType = eTargetType.Enemy;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.PoisonMissile);
			bi = effect.GetBulletInfo();
			bi.skillType = skillType;
			bi.skillEffectType = skillEffectType;
			bi.skillEffectValue = skillEffectValue;
			if (caster != null) {
				// Each of up to six nearest enemies gets a poison missile. finishEffect is fetched
				// again inside the loop, so every missile has its own explosion effect.
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetNearestEnemy(caster, targetCount);
				for (int i = 0; i < targetList.Count; i++) {
					bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
					bi.attacker = caster;
					bi.velocity = 10;
					bi.target = targetList[i];
					bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
					bi.affectRange = affectRange;
					bi.affectRangeDamageFactor = affectRangeDamageFactor;
					bi.damageType = damageType;
					bi.skillType = skillType;
					bi.finishEffect = EffectManager.GetEffect(eEffectType.PoisonExplosion);
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Builds piercing projectiles that fly toward the target's hit position: MagicArrow,
	/// WaterHorse and FireHorse. IsPenetrationSkill treats exactly these as piercing, which changes
	/// the target and range text in descriptions. In this class, only GetPenetrationDamageString
	/// reads penetrationDamageFactor.
	/// </summary>
	private void SetAndUseSkillFlyToDirection(Unit caster) {
		Effect effect;

		switch(skillID) {
		case eSkillID.MagicArrow:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_63";
			coolTime = 19;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			affectRange = 0.5f;
			affectRangeDamageFactor = 0.3f;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			penetrationDamageFactor = 0.6f;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.MagicArrow);
			bi = effect.GetBulletInfo();
			bi.canRotate = true;
			bi.velocity = 9;
			bi.showTrail = true;
			bi.isPiercing = true;
			if (caster != null) {
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.targetPos = caster.GetTarget().GetHitPos();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.WaterHorse:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "sk_n10";
			coolTime = 32;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			affectRange = 0.5f;
			affectRangeDamageFactor = 0.3f;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			penetrationDamageFactor = 0.6f;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.WaterHorseMassive);
			bi = effect.GetBulletInfo();
			bi.canRotate = false;
			bi.velocity = 5;
			bi.showTrail = false;
			bi.isPiercing = true;
			if (caster != null) {
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.targetPos = caster.GetTarget().GetHitPos();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;

				if (caster.IsAlly()) {
					bi.initRotate = new Vector3(0, 0, 0);
				} else {
					bi.initRotate = new Vector3(61.30044f, 31.3f, -144.6901f);
				}
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.FireHorse:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_083";
			coolTime = 42;
			costFactor = 1;
			baseDamageFactor = 1;
			targetCount = 1;
			affectRange = 0.5f;
			affectRangeDamageFactor = 0.3f;
			increaseValueFactor = 0.01f;
			durationTime = 2;
			damageType = eDamageType.MagicDamage;
			penetrationDamageFactor = 0.6f;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.FireHorseMassive);
			bi = effect.GetBulletInfo();
			bi.canRotate = false;
			bi.velocity = 5;
			bi.showTrail = false;
			bi.isPiercing = true;
			if (caster != null) {
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.targetPos = caster.GetTarget().GetHitPos();
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;

				// As with WaterHorse, the starting rotation is chosen by the caster's side.
				if (caster.IsAlly()) {
					bi.initRotate = new Vector3(0, 0, 0);
				} else {
					bi.initRotate = new Vector3(61.30044f, 31.3f, -144.6901f);
				}
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		}
	}

	/// <summary>
	/// Builds the two arrow skills with a new BulletInfo instead of an effect template.
	/// damagePerTarget 0.8 scales each arrow: attack 1000 at level 1 gives 800 per arrow.
	/// </summary>
	private void SetAndUseSkillBullet(Unit caster) {
		switch(skillID) {
		case eSkillID.RapidShot:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon2;
			icon = "s_002";
			coolTime = 36;
			costFactor = 2;
			baseDamageFactor = 1;
			targetCount = 1;
			bulletCount = 5;
			damagePerTarget = 0.8f;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			increaseValueFactor = 0.01f;
			durationTime = 4;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			// RapidShot fires bulletCount (5) curved missiles at one target, 0.07 s apart, each
			// taking 0.5 s to arrive; the bullet scale follows the caster's x scale.
			bi = new BulletInfo();
			bi.bulletType = eBulletType.CurveToGoal;
			bi.bulletCount = bulletCount;
			bi.delayPerBullet = 0.07f;
			bi.timeToGoal = 0.5f;
			bi.ani = "MissileN";
			bi.canRotate = true;
			bi.showTrail = true;
			if (caster != null) {
				bi.finishTime = durationTime;
				bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.addLayerOrder = true;
				bi.bulletScale = caster.GetScale().x;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		case eSkillID.MultiShot:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "Multishot";
			coolTime = 22;
			costFactor = 2;
			baseDamageFactor = 1;
			targetCount = 3;
			damagePerTarget = 0.8f;
			affectRangeDamageFactor = 0;
			affectRange = 0;
			increaseValueFactor = 0.01f;
			durationTime = 4;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.TargetCountIncrease, maxValue = 6 });

			bi = new BulletInfo();
			bi.bulletType = eBulletType.FlyToGoal;
			bi.ani = "MissileFireN";
			bi.canRotate = true;
			bi.velocity = 10;
			// Inside the loop this PhysicsDamage is overwritten by the damageType field, which
			// MultiShot leaves at its PhysicsDamage initializer.
			bi.damageType = eDamageType.PhysicsDamage;
			bi.showTrail = true;
			if (caster != null) {
				// Targets up to GetTargetCount() nearest enemies: 3 plus one per 100 levels,
				// capped at 6.
				List<Unit> targetList = SingletonMono_Destroyable<UnitManager>.Instance.GetNearestEnemy(caster, GetTargetCount());
				for (int i = 0; i < targetList.Count; i++) {
					bi.initPos = caster.GetFirePos(eUnitState.ATTACK);
					bi.attacker = caster;
					bi.bulletScale = caster.GetScale().x;
					bi.target = targetList[i];
					bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
					bi.damageType = damageType;
					bi.skillType = skillType;
					SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
				}
			}
			break;
		}
	}

	/// <summary>
	/// ArrowRain places a FireRain effect at the target for 5 s. Its damage in radius 1.5 lands 0.6
	/// s after creation, with 10% for units in the radius.
	/// </summary>
	private void SetAndUseSkillDelayDirect(Unit caster) {
		Effect effect;
		switch(skillID) {
		case eSkillID.ArrowRain:
			skillType = eSkillType.ActiveStand;
			atlas = SingletonMono_Destroyable<UIManager>.Instance.spellIcon1;
			icon = "icon_64x64_62";
			coolTime = 55;
			costFactor = 2;
			baseDamageFactor = 1;
			targetCount = 1;
			affectRange = 1.5f;
			affectRangeDamageFactor = 0.1f;
			increaseValueFactor = 0.01f;
			damageType = eDamageType.PhysicsDamage;
			levelUpIncreaseInfoList.Add(new LevelUpIncreaseInfo() { increaseType = eLevelUpIncreaseType.DamageIncrease, maxValue = 0 });

			effect = EffectManager.GetEffect(eEffectType.FireRain);
			bi = effect.GetBulletInfo();
			if (caster != null) {
				bi.finishTime = 5;
				bi.addLayerOrder = false;
				bi.attacker = caster;
				bi.target = caster.GetTarget();
				bi.initPos = caster.GetTarget().GetCurPos();
				bi.affectRange = affectRange;
				bi.affectRangeDamageFactor = affectRangeDamageFactor;
				bi.delayDamageTime = 0.6f;
				bi.damage = Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
				bi.damageType = damageType;
				bi.skillType = skillType;
				SingletonMono_Destroyable<BulletManager>.Instance.CreateBullet(bi);
			}
			break;
		}
	}

	/// <summary>
	/// Must run before anything calls GetKey, because the key caches unitID on first use.
	/// PlayerPrefs.GetInt returns 0 for a missing key, so the first time a unit, skill and slot
	/// combination appears, auto-cast is turned on. A companion Set marker then keeps later calls
	/// from overriding the player's choice.
	/// </summary>
	public void SetCaster(Unit caster) {
		this.caster = caster;
		unitID = caster.unitID;

		if (PlayerPrefs.GetInt (GetKey () + "Set") == 0) {
			PlayerPrefs.SetInt (GetKey () + "Set", 1);
			PlayerPrefs.SetInt (GetKey (), 1);
		}
	}

	public Unit GetCaster() {
		return caster;
	}

	/// <summary>
	/// attack × GetDamageFactor() × damagePerTarget through Util.ToLong, using the caster field.
	/// Example: attack 500 with a level-51 Blow (factor 1.5) gives 750. If SetCaster never ran, the
	/// null field throws.
	/// </summary>
	private long GetDamage() {
		return Util.ToLong(caster.GetAttack() * GetDamageFactor() * damagePerTarget);
	}

	/// <summary>
	/// Plays a named sound only for the listed skills; the others play nothing here, though some of
	/// their bullets carry their own hitSound.
	/// </summary>
	private void PlaySkillSound() {
		switch(skillID) {
		case eSkillID.Blow:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("explosion");
			break;
		case eSkillID.HeroSmash:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("sword-ring");
			break;
		case eSkillID.Sleep:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("poison");
			break;
		case eSkillID.IceExplosion:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("frozen");
			break;
		case eSkillID.DeathExplosion:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("boom_explosion");
			break;
		case eSkillID.ShieldHit:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("ShieldHit");
			break;
		case eSkillID.LightningBolt:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("lightning");
			break;
		case eSkillID.ElectricExplosion:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("electric shock");
			break;
		case eSkillID.MinorHeal:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("magic-holy-2");
			break;
		case eSkillID.RapidShot:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("bow-puny-miss");
			break;
		case eSkillID.ArrowRain:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("crossbow-fire");
			break;
		case eSkillID.MultiShot:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("bow-puny-miss");
			break;
		case eSkillID.HolyDefense:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("magic-holy-1");
			break;
		case eSkillID.PhysicsShield:
		case eSkillID.MagicShield:
		case eSkillID.GodShield:
			SingletonMono_Destroyable<SoundManager>.Instance.PlaySound("magic-holy-3");
			break;
		}
	}

	/// <summary>
	/// Fill ratio for the cooldown gauge: sumTime divided by the effective cooldown while charging,
	/// and 1 once ready. Example: 8.5 s into a 17 s cooldown returns 0.5.
	/// </summary>
	public float GetCoolTimeRatio() {
		if (readySkill == false) {
			return Mathf.Clamp(sumTime / GetCoolTime(), 0, coolTime);
		}

		return 1;
	}

	/// <summary>
	/// Passive skills and units without a living target are refused before conditionToUse is
	/// checked. Both handled conditions return readySkill; any other condition value returns false.
	/// </summary>
	public bool CanUseSkill(Unit caster) {
		// 패시브 등 특수 스킬은 전투중에 사용하지 못한다.
		if (skillType == eSkillType.Passive) {
			return false;
		} else if (caster.GetTarget() == null) {
			return false;
		} else if (caster.GetTarget().IsDead()) {
			return false;
		} 

		// 발동 조건 체크
		switch(conditionToUse) {
		case eConditionToUse.None:
			return readySkill;
		case eConditionToUse.BelowValue:
			return readySkill;
		}

		return false;
	}
	
	/// <summary>
	/// Starts a new cooldown after a cast: the gauge empties and any queued request is dropped.
	/// ResetSkill performs the same three assignments.
	/// </summary>
	public void SetUseSkill() {
		sumTime = 0;
		readySkill = false;
		queueingSkillToUse = false;
	}
	
	/// <summary>
	/// Pins sumTime to the full cooldown so GetCoolTimeRatio reads full and GetRemainTime reads 0.
	/// It notifies subscribers once per transition, since BattleUpdate stops calling it while
	/// readySkill is true.
	/// </summary>
	public void SetReadySkill() 
	{
		sumTime = GetCoolTime();
		readySkill = true;
		if (skillReadyEvent != null) {
			skillReadyEvent(this);
		}
	}

	public bool IsReady() {
		return readySkill;
	}

	/// <summary>
	/// Whole seconds left, rounded up and clamped to 0..999: a cooldown of 17 with sumTime 15.2
	/// gives ceil(1.8) = 2.
	/// </summary>
	public int GetRemainTime()
	{
		return Mathf.Clamp(Mathf.CeilToInt(GetCoolTime() - sumTime), 0, 999);
	}

	/// <summary>
	/// Damage factor as a whole percent for descriptions; 1.5 becomes 150.
	/// </summary>
	private int GetDamagePercent(int increaseLevel = 0) {
		return (GetDamageFactor()*100).ToInt();
	}
	
	/// <summary>
	/// Level 0 means the skill is not learned and gives 0. Only skills with a DamageIncrease or
	/// HealAmountIncrease entry scale with level: base + increaseValueFactor × (level − 1).
	/// EarthQuake (1, 0.005) at level 201 gives 2.0; skills without those entries keep
	/// baseDamageFactor.
	/// </summary>
	public float GetDamageFactor() {
		// 스킬이 없는 상태는 0%임
		if (level == 0) {
			return 0;
		}

		if (IsExistLevelUpIncreaseType(eLevelUpIncreaseType.DamageIncrease) || IsExistLevelUpIncreaseType(eLevelUpIncreaseType.HealAmountIncrease)) {
			return baseDamageFactor + increaseValueFactor * (level - 1);
		} else {
			return baseDamageFactor;
		}
	}

	/// <summary>
	/// limitLevel 0 means no limit here. Otherwise the whole step must fit: at limit 500 and level
	/// 499, a step of 1 is allowed and a step of 2 is refused.
	/// </summary>
	public bool CanLevelUp(int increaseLevel = 1) {
		if (limitLevel == 0) {
			return true;
		} else if (level + increaseLevel > limitLevel) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// A requested level of 0 is ignored and keeps the current level. Other values are clamped to
	/// 0..600 when limitLevel is 0, and to 0..limitLevel otherwise. Unlike DoIncreaseLevel, this
	/// does not set the cooldown refresh flag.
	/// </summary>
	public void SetLevel(int level) {
		if (level == 0) {
			return;
		}

		if (limitLevel == 0) {
			this.level = Mathf.Clamp(level, 0, 600);
		} else {
			this.level = Mathf.Clamp(level, 0, limitLevel);
		}
	}
	
	/// <summary>
	/// All or nothing: a step that would pass limitLevel is dropped entirely. The refresh flag is
	/// set because the CoolTimeDecrease formula in GetCoolTime depends on level.
	/// </summary>
	public void DoIncreaseLevel(int increaseLevel = 1)
	{
		if (!CanLevelUp(increaseLevel)) {
			return;
		}

		level += increaseLevel;
		needToUpdateCoolTime = true;
	}
	
	/// <summary>
	/// Without a caster, the base cooldown is returned. Otherwise the value is cached in
	/// lastCoolTime and recomputed only when needToUpdateCoolTime is set (initially, by
	/// BattleUpdate every 0.5 s, or by DoIncreaseLevel) as base × (1 − (Cooltime stat + BloodLust
	/// effect)). Example: base 40 with 0.2 and 0.1 gives 28.
	/// </summary>
	public float GetCoolTime()
	{
		if (caster == null) {
			return coolTime;
		}

		if (needToUpdateCoolTime) {
			needToUpdateCoolTime = false;
			lastCoolTime = coolTime - (coolTime * (caster.GetStatFloatValue(eStatType.Cooltime) + caster.GetEffectValue(eSkillEffectType.BloodLust)));
			// With a CoolTimeDecrease entry, each level removes a further 0.1%, with a floor of 10
			// s. Otherwise the floor is the DataManager limit value for Haste. Both paths cap at
			// 999 s.
			if (IsExistLevelUpIncreaseType(eLevelUpIncreaseType.CoolTimeDecrease)) {
				lastCoolTime = Mathf.Clamp(lastCoolTime - lastCoolTime * level * 0.001f, 10f, 999);
			} else {
				lastCoolTime = Mathf.Clamp(lastCoolTime, Singleton<DataManager>.Instance.GetLimitValue(eStatType.Haste), 999);
			}
			return lastCoolTime;
		} else {
			return lastCoolTime;
		}
	}

	/// <summary>
	/// Cooldown for display: the same stat reduction as GetCoolTime, but without the BloodLust
	/// effect and without the Haste floor. It also writes lastCoolTime and clears the refresh flag,
	/// so after a description is built, GetCoolTime returns this value until BattleUpdate re-arms
	/// the flag.
	/// </summary>
	private float GetJustCoolTime()
	{
		if (caster == null) {
			return coolTime;
		}

		needToUpdateCoolTime = false;
		lastCoolTime = coolTime - (coolTime * caster.GetStatFloatValue(eStatType.Cooltime));
		if (IsExistLevelUpIncreaseType(eLevelUpIncreaseType.CoolTimeDecrease)) {
			lastCoolTime = Mathf.Clamp(lastCoolTime - lastCoolTime * level * 0.001f, 10f, 999);
		} 
		return lastCoolTime;
	}

	/// <summary>
	/// Linear scan over the current configuration's entries; the answer is meaningful only after
	/// SetAndUseSkill has filled the list.
	/// </summary>
	private bool IsExistLevelUpIncreaseType(eLevelUpIncreaseType increaseType) {
		for (int i = 0; i < levelUpIncreaseInfoList.Count; i++) {
			LevelUpIncreaseInfo info = levelUpIncreaseInfoList[i];
			if (info.increaseType == increaseType) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the maxValue of the first entry of that type, or 0 when there is none. In the
	/// default branch of GetLevelUpIncreaseTypeValue, 0 means no clamp.
	/// </summary>
	private float GetLevelUpIncreaseTypeMaxValue(eLevelUpIncreaseType increaseType) {
		for (int i = 0; i < levelUpIncreaseInfoList.Count; i++) {
			LevelUpIncreaseInfo info = levelUpIncreaseInfoList[i];

			if (info.increaseType == increaseType) {
				return info.maxValue;
			}
		}

		return 0;
	}

	/// <summary>
	/// Scales skillEffectValue by level. Three types use fixed slopes per limit, (level −
	/// 1)/limitLevel × 50, × 0.1 or × 0.6, clamped to their maxValue; every skill here that lists
	/// them sets limitLevel 500. All other types use the default branch.
	/// </summary>
	private float GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType increaseType) {
		switch(increaseType) {
		case eLevelUpIncreaseType.EnemyHitRateReduce:
			return Mathf.Clamp(skillEffectValue + (level-1)/(float)limitLevel * 50f, 0, GetLevelUpIncreaseTypeMaxValue(increaseType));
		case eLevelUpIncreaseType.HPReduceRate:
			return Mathf.Clamp(skillEffectValue + (level-1)/(float)limitLevel * 0.1f, 0, GetLevelUpIncreaseTypeMaxValue(increaseType));
		case eLevelUpIncreaseType.DamageDecrease:
			return Mathf.Clamp(skillEffectValue + (level-1)/(float)limitLevel * 0.6f, 0, GetLevelUpIncreaseTypeMaxValue(increaseType));
		default:
			// Skills without a level limit add 0.001 per level, and their maxValue is read as a
			// percent (80 becomes 0.8). Skills with a limit grow by (level − 1)/limitLevel and are
			// clamped to the raw maxValue.
			if (limitLevel == 0) {
				// maxValue 0 leaves the result unclamped, so it keeps growing with level.
				if (GetLevelUpIncreaseTypeMaxValue(increaseType) == 0) {
					return skillEffectValue + (level - 1) * 0.001f;
				} else {
					return Mathf.Clamp(skillEffectValue + (level - 1) * 0.001f, 0, GetLevelUpIncreaseTypeMaxValue(increaseType) * 0.01f);
				}
			} else {
				return Mathf.Clamp(skillEffectValue + (level-1)/(float)limitLevel, 0, GetLevelUpIncreaseTypeMaxValue(increaseType));
			}
		}
	}

	/// <summary>
	/// Chooses which level rule scales skillEffectValue for the current effect type. ReduceDamage
	/// and Gigantic share the DamageDecrease rule. Types without a case, such as LastHit, Chilling,
	/// BloodLust or RageOfBlood, return the raw value.
	/// </summary>
	private float GetSkillEffectValue() {
		switch(skillEffectType) {
		case eSkillEffectType.HPSteel:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.HPSteelRate);
		case eSkillEffectType.AllDamageHitRateReduce:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.EnemyHitRateReduce);
		case eSkillEffectType.PoisonCloud:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.HPReduceRate);
		case eSkillEffectType.AttackSpeedUp:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.AttackSpeedIncrease);
		case eSkillEffectType.AttackDamageReduce:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.DamageDecrease);
		case eSkillEffectType.DamageReflect:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.DamageReflectRate);
		case eSkillEffectType.DotHeal:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.HealAmountPercentIncrease);
		case eSkillEffectType.ReduceDamage:
		case eSkillEffectType.Gigantic:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.DamageDecrease);
		case eSkillEffectType.Stun:
			return GetLevelUpIncreaseTypeValue(eLevelUpIncreaseType.StunDurationTimeIncrease);
		}

		return skillEffectValue;
	}
	
	// 레벨업에 필요한 골드 계산
	public long GetLevelUpCost(int increaseLevel = 1) 
	{
		// Gold for the next increaseLevel levels: the sum of GetCost(level + 1) through
		// GetCost(level + increaseLevel). At level 1 with a step of 2, that is GetCost(2) +
		// GetCost(3); a step of 0 or less costs 0.
		long cost = 0;
		for (int i = 1; i <= increaseLevel; i++)
		{
			cost += GetCost(level + i);
		}
		return cost;
	}

	public void ResetSkill()
	{
		sumTime = 0;
		readySkill = false;
		queueingSkillToUse = false;
	}

	/// <summary>
	/// Returns the level to its starting point: passive skills go to 0, which GetDamageFactor
	/// treats as not learned, and all others go to 1.
	/// </summary>
	public void Reset()
	{
		if (skillType == eSkillType.Passive) {
			level = 0;
		} else {
			level = 1;
		}
	}
	
	public long GetTotalCost()
	{
		// Gold already spent to reach the current level from 1: GetCost(1) through GetCost(level −
		// 1). Level 3 gives GetCost(2) + GetCost(1); level 1 or below gives 0.
		long cost = 0;
		for (int i = level; i > 1; i--)
		{
			cost += GetCost(i-1);
		}
		return cost;
	}
	
	public long GetTotalCost(int increaseLevel)
	{
		// Sums GetCost(level) through GetCost(level + increaseLevel − 1): level 5 with 2 gives
		// GetCost(6) + GetCost(5). This range is one lower than the one GetLevelUpCost sums for
		// the same step.
		long cost = 0;
		for (int i = level + increaseLevel; i > level; i--)
		{
			cost += GetCost(i-1);
		}
		return cost;
	}
	
	/// <summary>
	/// Price of one level: (level × 10)^1.3 × costFactor × 2, converted by Util.ToLong. Example:
	/// level 10 with costFactor 1 gives 100^1.3 ≈ 398.1, so about 796; costFactor 3 triples it.
	/// </summary>
	private long GetCost(int level)
	{
		return Util.ToLong(Mathf.Pow((level * 10), 1.3f) * costFactor * 2);
	}

	public UIAtlas GetAtlas() {
		return atlas;
	}
	
	public string GetIcon() {
		return icon;
	}

	/// <summary>
	/// Maps the slot index to the unit's skill animation state. Indexes 0 and 1 map to the first
	/// two states, and every other value, negatives included, maps to SKILL3. GetCastingSkillState
	/// uses the same mapping.
	/// </summary>
	public eUnitState GetSkillState() {
		if (skillIndex == 0) {
			return eUnitState.SKILL1;
		} else if (skillIndex == 1) {
			return eUnitState.SKILL2;
		} else {
			return eUnitState.SKILL3;
		}
	}

	public eUnitState GetCastingSkillState() {
		if (skillIndex == 0) {
			return eUnitState.CASTING_SKILL1;
		} else if (skillIndex == 1) {
			return eUnitState.CASTING_SKILL2;
		} else {
			return eUnitState.CASTING_SKILL3;
		}
	}

	/// <summary>
	/// PlayerPrefs key built from unitID, skillID and skillIndex and cached on first call. The
	/// empty-string check is the only invalidation, so later changes to those fields do not change
	/// the key.
	/// </summary>
	private string GetKey() {
		if (key == string.Empty) {
			key = string.Format ("{0}{1}{2}", unitID, skillID, skillIndex);
		}
		return key;
	}

	/// <summary>
	/// Auto-cast flag read from PlayerPrefs; a key never written reads as 0 before ToBool converts
	/// it.
	/// </summary>
	public bool IsAuto() {
		return PlayerPrefs.GetInt (GetKey()).ToBool ();
	}

	/// <summary>
	/// Turning auto on while the skill is ready and the caster is alive casts right away instead of
	/// waiting for the next ready event. The flag is stored whether or not a caster exists.
	/// </summary>
	public void SetAuto(bool auto) {
		if (caster != null && auto && IsReady () && !caster.IsDead ()) {
			caster.CastSkill (this);
		}
		PlayerPrefs.SetInt (GetKey(), auto.ToInt ());
	}

	/// <summary>
	/// Set by callers that want the cast to happen later; SetUseSkill and ResetSkill clear it.
	/// </summary>
	public void SetQueueingSkillToUse(bool queueing) {
		queueingSkillToUse = queueing;
	}

	public bool GetQueueingSkillToUse() {
		return queueingSkillToUse;
	}

	public eSkillType GetSkillType() {
		return skillType;
	}

	/// <summary>
	/// One-line summary: the display cooldown, four spaces, then the target text, which is empty
	/// for targetType None. It goes through the shared str field.
	/// </summary>
	public string GetShortSkillDescription(){
		str = GetTargetString();

		return string.Format("{0}    {1}", GetCoolTimeString(), str);
	}

	/// <summary>
	/// Full multi-line description. A section helper may use str and str2 as scratch, so str is
	/// read right after each call. Empty sections are skipped, and the additional-effect and
	/// level-up blocks are preceded by a blank line. GetWhenLevelUpString always contains a line
	/// break, so the level-up block is never skipped.
	/// </summary>
	public string GetSkillDescription(int increaseLevel = 0){
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

		stringBuilder.Append(GetSkillTypeString());
		stringBuilder.Append("\r\n");

		stringBuilder.Append(GetLevelString());
		stringBuilder.Append("\r\n");

		stringBuilder.Append(GetCoolTimeString());
		stringBuilder.Append("\r\n");

		str = GetTargetString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetDamageString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetDurationTimeString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetPenetrationDamageString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetDamageTypeString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetMaxLevelString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetAffectRangeString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetDamageInRangeString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetSkillEffectString();
		if (str != string.Empty) {
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetAdditionEffectString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		str = GetWhenLevelUpString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
			stringBuilder.Append("\r\n");
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Compact tooltip variant. Each section starts with a line break instead of ending with one,
	/// so there is no trailing break. It uses GetSkillDurationTimeString instead of
	/// GetDurationTimeString, leaves out the range lines for piercing skills and has no level-up
	/// block.
	/// </summary>
	public string GetToolTipSkillDescription(int increaseLevel = 0){
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

		stringBuilder.Append(GetSkillTypeString());
		stringBuilder.Append("\r\n");

		stringBuilder.Append(GetLevelString());
		stringBuilder.Append("\r\n");

		stringBuilder.Append(GetCoolTimeString());

		str = GetTargetString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		str = GetDamageString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		str = GetPenetrationDamageString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		str = GetDamageTypeString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		str = GetMaxLevelString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		str = GetSkillDurationTimeString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		if (!IsPenetrationSkill()) {
			str = GetAffectRangeString();
			if (str != string.Empty) {
				stringBuilder.Append("\r\n");
				stringBuilder.Append(str);
			}

			str = GetDamageInRangeString();
			if (str != string.Empty) {
				stringBuilder.Append("\r\n");
				stringBuilder.Append(str);
			}
		}
		
		str = GetSkillEffectString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		str = GetAdditionEffectString();
		if (str != string.Empty) {
			stringBuilder.Append("\r\n");
			stringBuilder.Append(str);
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Label plus the localized type name. Active and ActiveStand share one name, as do
	/// ActiveDebuff and Debuff. A type without a case reuses whatever str2 held from an earlier
	/// helper.
	/// </summary>
	private string GetSkillTypeString() {
		str = Locale.Text("스킬 종류");
		switch(skillType) {
		case eSkillType.Active:
		case eSkillType.ActiveStand:
			str2 = Locale.Text("액티브");
			break;
		case eSkillType.Passive:
			str2 = Locale.Text("패시브");
			break;
		case eSkillType.Buff:
			str2 = Locale.Text("버프");
			break;
		case eSkillType.ActiveDebuff:
		case eSkillType.Debuff:
			str2 = Locale.Text("디버프");
			break;
		}
		return string.Format("{0}: {1}", str, str2);
	}

	private string GetLevelString() {
		return string.Format("{0}: {1} {2}", Locale.Text("레벨"), level, Locale.Text("레벨"));
	}

	private string GetTargetTypeString() {
		switch(targetType) {
		case eTargetType.Enemy:
			return Locale.Text("적");
		case eTargetType.Ally:
			return Locale.Text("아군");
		case eTargetType.Self:
			return Locale.Text("자신");
		}

		return string.Empty;
	}

	/// <summary>
	/// Base targetCount plus a step per level, clamped to 0..the TargetCountIncrease maxValue.
	/// Clean gains one per 5 levels and every other skill one per 100: Clean at level 12 gets 2 + 2
	/// = 4, and MultiShot at level 250 gets 3 + 2 = 5. Skills without the entry use targetCount
	/// unchanged.
	/// </summary>
	private int GetTargetCount() {
		if (IsExistLevelUpIncreaseType(eLevelUpIncreaseType.TargetCountIncrease)) {
			if (skillID == eSkillID.Sleep) {
				return Mathf.Clamp(targetCount + Mathf.FloorToInt(level / 100f), 0, (int)GetLevelUpIncreaseTypeMaxValue(eLevelUpIncreaseType.TargetCountIncrease));
			} else if (skillID == eSkillID.Clean) {
				return Mathf.Clamp(targetCount + Mathf.FloorToInt(level / 5f), 0, (int)GetLevelUpIncreaseTypeMaxValue(eLevelUpIncreaseType.TargetCountIncrease));
			} else {
				return Mathf.Clamp(targetCount + Mathf.FloorToInt(level / 100f), 0, (int)GetLevelUpIncreaseTypeMaxValue(eLevelUpIncreaseType.TargetCountIncrease));
			}
		} else {
			return targetCount;
		}
	}
	
	/// <summary>
	/// Empty for targetType None. Piercing skills get a piercing phrase instead of a count, Self
	/// shows only the type, and the rest append the count from GetTargetCount, so the shown number
	/// follows level.
	/// </summary>
	private string GetTargetString() {
		if (targetType == eTargetType.None) {
			return string.Empty;
		}

		if (IsPenetrationSkill()) {
			return string.Format("{0}: {0} {1}", Locale.Text("타켓"), Locale.Text("관통"));
		} else if (targetType == eTargetType.Self) {
			str = GetTargetTypeString();
		}
		else {
			str = string.Format("{0} {1}", GetTargetTypeString(), string.Format(Locale.Text("{0}인"), GetTargetCount()));
		}

		return string.Format("{0}: {1}", Locale.Text("타켓"), str);
	}
	
	/// <summary>
	/// Uses GetJustCoolTime, so descriptions leave out BloodLust and the Haste floor; formatted to
	/// one decimal.
	/// </summary>
	private string GetCoolTimeString() {
		return string.Format("{0}: {1}{2}", Locale.Text("쿨타임"), GetJustCoolTime ().ToDecimalPointFormat (1), Locale.Text("초"));
	}
	
	/// <summary>
	/// Shown for Active and ActiveStand skills whose buffType is None, and among buffs only for
	/// MinorHeal. ShieldHit is checked first because its Debuff buffType would otherwise hide its
	/// damage. Other actives choose wording by the hero's unit class, so hero must be set, which
	/// only the hero constructor does.
	/// </summary>
	private string GetDamageString() {
		if (skillType == eSkillType.Active || skillType == eSkillType.ActiveStand) {
			if (skillID == eSkillID.ShieldHit) {
				return string.Format("{0}: {1}", Locale.Text("데미지"), string.Format(Locale.Text("공격력의 {0}%"), GetDamagePercent()));
			} else if (buffType != eBuffType.None) {
				return string.Empty;
			} else if (Util.GetUnitClass(hero.unitID) == eUnitClass.Mage) {
				return string.Format("{0}: {1}", Locale.Text("데미지"), string.Format(Locale.Text("주문력의 {0}%"), GetDamagePercent()));
			} else {
				return string.Format("{0}: {1}", Locale.Text("데미지"), string.Format(Locale.Text("공격력의 {0}%"), GetDamagePercent()));
			}
		} else if (skillType == eSkillType.Buff) {
			if (skillID == eSkillID.MinorHeal) {
				return string.Format("{0}: {1}", Locale.Text("힐량"), string.Format(Locale.Text("주문력의 {0}%"), GetDamagePercent()));
			} else {
				return string.Empty;
			}
		} else {
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Only the three piercing skills set penetrationDamageFactor, so only they get this line; 0.6
	/// prints as 60.
	/// </summary>
	private string GetPenetrationDamageString() {
		if (penetrationDamageFactor == 0) {
			return string.Empty;
		}

		return string.Format("{0}: {1}", Locale.Text("관통 데미지"), string.Format(Locale.Text("데미지의 {0}%"), (penetrationDamageFactor*100).ToDecimalPointFormat (0)));
	}

	/// <summary>
	/// Returns text only when buffType is Buff with Heal damage, or is a value other than Buff,
	/// Debuff and None. In that case it rewrites str and str2, and a damage type without a case
	/// keeps the previous str2.
	/// </summary>
	private string GetDamageTypeString() {
		if (buffType == eBuffType.Buff && damageType != eDamageType.Heal) {
			return string.Empty;
		} else if (buffType == eBuffType.Debuff) {
			return string.Empty;
		} else if (buffType == eBuffType.None) {
			return string.Empty;
		} else {
			str = Locale.Text("데미지 종류");
			switch(damageType) {
			case eDamageType.PhysicsDamage:
				str2 = Locale.Text("물리 데미지");
				break;
			case eDamageType.MagicDamage:
				str2 = Locale.Text("마법 데미지");
				break;
			case eDamageType.Heal:
				str2 = Locale.Text("힐");
				break;
			}
			return string.Format("{0}: {1}", str, str2);
		}
	}

	/// <summary>
	/// limitLevel 0 prints the unlimited label; otherwise it prints the cap followed by the level
	/// unit.
	/// </summary>
	private string GetMaxLevelString() {
		if (limitLevel == 0) {
			return string.Format("{0}: {1}",  Locale.Text("최대 레벨"), Locale.Text("무제한"));
		} else {
			return string.Format("{0}: {1} {2}", Locale.Text("최대 레벨"), limitLevel, Locale.Text("레벨"));
		}
	}

	/// <summary>
	/// Hidden for non-heal buffs, for debuffs and for a zero radius. PoisonCloud, a Debuff,
	/// therefore shows its 1.5 radius only inside its effect text.
	/// </summary>
	private string GetAffectRangeString() {
		if (buffType == eBuffType.Buff && damageType != eDamageType.Heal) {
			return string.Empty;
		} else if (buffType == eBuffType.Debuff) {
			return string.Empty;
		} else if (affectRange == 0) {
			return string.Empty;
		} else {
			return string.Format("{0}: {1} {2}m", Locale.Text("데미지 반경"), Locale.Text("타겟 반경"), affectRange);
		}
	}

	/// <summary>
	/// Uses the same gates as GetAffectRangeString but checks the splash factor. Blessing is
	/// excluded because its affectRangeDamageFactor is the heal rate shown in its effect line; 0.3
	/// prints as 30.0.
	/// </summary>
	private string GetDamageInRangeString() {
		if (buffType == eBuffType.Buff && damageType != eDamageType.Heal) {
			return string.Empty;
		} else if (buffType == eBuffType.Debuff) {
			return string.Empty;
		} else if (affectRangeDamageFactor == 0) {
			return string.Empty;
		} else if (skillID == eSkillID.Blessing) {
			return string.Empty;
		} else {
			return string.Format("{0}: {1}", Locale.Text("반경 내 데미지"), string.Format(Locale.Text("데미지의 {0}%"), (affectRangeDamageFactor*100).ToDecimalPointFormat(1)));
		}
	}

	/// <summary>
	/// Effect heading plus GetSkillEffectTypeString. DotHeal, BloodLust, HolyDefense and GodShield
	/// get the buff heading, and ShieldHit gets an extra leading line break. IceExplosion returns
	/// empty because GetAdditionEffectString shows its effect.
	/// </summary>
	private string GetSkillEffectString() {
		if (skillEffectType == eSkillEffectType.None) {
			return string.Empty;
		} else if (skillID == eSkillID.IceExplosion) {
			return string.Empty;
		}

		if (skillID == eSkillID.DotHeal || skillID == eSkillID.BloodLust || skillID == eSkillID.HolyDefense || skillID == eSkillID.GodShield) {
			return string.Format("{0} {1}", Locale.Text("버프 효과"), GetSkillEffectTypeString());
		} else if (skillID == eSkillID.ShieldHit) {
			return string.Format("\r\n{0} {1}", Locale.Text("스킬 효과"), GetSkillEffectTypeString());
		} else {
			return string.Format("{0} {1}", Locale.Text("스킬 효과"), GetSkillEffectTypeString());
		}
	}

	/// <summary>
	/// Localized effect line per type, with values from GetSkillEffectValue or GetDurationTime,
	/// multiplied by 100 where the value is a fraction. Most lines start with a line break and a
	/// dash. Chilling does not, because GetAdditionEffectString puts it under its own dash. Smoke's
	/// value is already a percent and is printed without the × 100.
	/// </summary>
	private string GetSkillEffectTypeString() {
		if (skillEffectType == eSkillEffectType.None) {
			return string.Empty;
		}

		switch(skillEffectType) {
		case eSkillEffectType.Stun:
			// Stun appends its duration from GetSkillEffectDurationTimeString, which reads the
			// stun length through GetSkillEffectValue.
			return string.Format("{0} {1}", Locale.Text("\r\n - 스턴"), GetSkillEffectDurationTimeString());
		case eSkillEffectType.InvincibleAll:
			return Locale.Text("\r\n - 모든 데미지 무시");
		case eSkillEffectType.InvinciblePhysics:
			return Locale.Text("\r\n - 물리 데미지 무시");
		case eSkillEffectType.InvincibleMagic:
			return Locale.Text("\r\n - 마법 데미지 무시");
		case eSkillEffectType.ReduceDamage:
			return string.Format(Locale.Text("\r\n - 데미지 {0}% 감소"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.AttackSpeedUp:
			return string.Format(Locale.Text("\r\n - 공격 속도 {0}% 증가"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.AttackDamageReduce:
			return string.Format(Locale.Text("\r\n - 공격력 {0}% 감소"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.Chilling:
			return string.Format(Locale.Text("적 공격 속도 {0}% 감소"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.Clean:
			return Locale.Text("\r\n - 해로운 주문 제거");
		case eSkillEffectType.BloodLust:
			return string.Format(Locale.Text("\r\n - 공격 속도 {0}% 증가, 쿨타임 {0}% 감소"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.LastHit:
			return string.Format(Locale.Text("\r\n - 생명력 {0}% 이하인 적 공격 시 2배 데미지"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.HPSteel:
			return string.Format(Locale.Text("\r\n - 생명력 {0}% 착취"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.DotHeal:
			return string.Format(Locale.Text("\r\n - 3초에 걸쳐 체력의 {0}%를 회복"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.Blessing:
			return string.Format(Locale.Text("\r\n - {0} 반경 {1}m내 아군들을 {2}초에 걸쳐 \r\n    초당 체력의 {3}%를 회복"), GetSkillName(), affectRange, GetDurationTime().ToDecimalPointFormat(1), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.AllDamageHitRateReduce:
			return string.Format(Locale.Text("\r\n - {0}초 동안 연막 활성화\r\n - 연막 안 아군 공격 시 적 적중도 {1}% 감소"), GetDurationTime().ToDecimalPointFormat(1), GetSkillEffectValue().ToDecimalPointFormat(1));
		case eSkillEffectType.PoisonCloud:
			return string.Format(Locale.Text("\r\n - {0}초 동안 독구름 활성화\r\n - 독구름 효과 반경 {1}m내 \r\n    적 초당 최대 HP {2}% 감소"), GetDurationTime().ToDecimalPointFormat(1), affectRange, (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.DamageReflect:
			return string.Format(Locale.Text("\r\n - {0}초 동안 {1} 활성화\r\n - 물리 피해 {2}% 감소 및 \r\n    물리 데미지 {2}% 반사"), GetDurationTime().ToDecimalPointFormat(1), GetSkillName(), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.Gigantic:
			return string.Format("{0}\r\n - {1}: {2}%", string.Format(Locale.Text("\r\n - {0}초 동안 체력 {1}% 증가"), GetDurationTime().ToDecimalPointFormat(1), (GetSkillEffectValue()*100).ToDecimalPointFormat(1)), Locale.Text("데미지 감소"), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		case eSkillEffectType.RageOfBlood:
			return string.Format(Locale.Text("\r\n - {0}초 동안 체력 {1} 활성화\r\n - 크리티컬 확률 {2}% 증가\r\n - 단일 타켓 공격 시 데미지의 10%\r\n    생명력으로 회복"), GetDurationTime().ToDecimalPointFormat(1), GetSkillName(), (GetSkillEffectValue()*100).ToDecimalPointFormat(1));
		default: 
			return string.Empty;
		}
	}

	/// <summary>
	/// Tooltip duration line, shown only for Buff and Debuff skills with a nonzero GetDurationTime;
	/// MinorHeal's 1 s is hidden. Printed to one decimal.
	/// </summary>
	private string GetSkillDurationTimeString() {
		if (GetDurationTime() == 0) {
			return string.Empty;
		} else {
			if (GetSkillType() == eSkillType.Buff || GetSkillType() == eSkillType.Debuff) {
				if (skillID == eSkillID.MinorHeal) {
					return string.Empty;
				}
				return string.Format("{0}: {1}{2}", Locale.Text("지속 시간"), GetDurationTime().ToDecimalPointFormat(1), Locale.Text("초"));
			} else {
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Empty when there is no effect or the value is 0. AttackSpeedUp, Chilling and InvincibleAll
	/// take the duration from GetDurationTime; every other type prints GetSkillEffectValue itself
	/// as seconds, as with a stun length. For IceExplosion this prints 3.0 s.
	/// </summary>
	private string GetSkillEffectDurationTimeString() {
		if (skillEffectType == eSkillEffectType.None) {
			return string.Empty;
		}

		if (GetSkillEffectValue() == 0) {
			return string.Empty;
		}

		switch(skillEffectType) {
		case eSkillEffectType.AttackSpeedUp:
		case eSkillEffectType.Chilling:
		case eSkillEffectType.InvincibleAll:
			return string.Format("{0}: {1}{2}", Locale.Text("지속 시간"), GetDurationTime().ToDecimalPointFormat(1), Locale.Text("초"));
		default:
			return string.Format("{0}: {1}{2}", Locale.Text("지속 시간"), GetSkillEffectValue().ToDecimalPointFormat(1), Locale.Text("초"));
		}
	}

	/// <summary>
	/// Skills with SkillDurationTimeIncrease add 0.01 s per level above 1, clamped to its maxValue.
	/// BloodLust (5 s, max 12) lasts 7 s at level 201 and 12 s from level 701. Other skills return
	/// durationTime unchanged.
	/// </summary>
	public float GetDurationTime() {
		if (IsExistLevelUpIncreaseType(eLevelUpIncreaseType.SkillDurationTimeIncrease)) {
			return Mathf.Clamp(durationTime + (level - 1) * 0.01f, 0, GetLevelUpIncreaseTypeMaxValue(eLevelUpIncreaseType.SkillDurationTimeIncrease));
		} else {
			return durationTime;
		}
	}

	/// <summary>
	/// Duration line for the full description, with two decimals. It is shown only for the listed
	/// effect types and only when the duration is nonzero.
	/// </summary>
	private string GetDurationTimeString() {
		if (GetDurationTime() == 0) {
			return string.Empty;
		}

		switch(skillEffectType) {
		case eSkillEffectType.Stun:
		case eSkillEffectType.InvincibleAll:
		case eSkillEffectType.ReduceDamage:
		case eSkillEffectType.AttackSpeedUp:
		case eSkillEffectType.AttackDamageReduce:
		case eSkillEffectType.BloodLust:
		case eSkillEffectType.RageOfBlood:
			return string.Format("{0}: {1}{2}", Locale.Text("지속 시간"), GetDurationTime().ToDecimalPointFormat(2), Locale.Text("초"));
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Only IceExplosion has an additional-effect block: a title, then its Chilling line and its
	/// duration line, each indented under a dash.
	/// </summary>
	private string GetAdditionEffectString() {
		switch(skillID) {
		case eSkillID.IceExplosion: {
			string title = Locale.Text("추가 효과");
			str = string.Format("    - {0}", GetSkillEffectTypeString());
			str2 = string.Format("    - {0}", GetSkillEffectDurationTimeString());

			return string.Format("{0}\r\n{1}\r\n{2}", title, str, str2);
		}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// One dash line per entry in levelUpIncreaseInfoList, joined by line breaks with none after
	/// the last. The title and separator are always present, so the result is never empty.
	/// </summary>
	private string GetWhenLevelUpString() {
		string title = Locale.Text("레벨업 시");
		string valueStr = string.Empty;
		for (int i = 0; i < levelUpIncreaseInfoList.Count; i++) {
			LevelUpIncreaseInfo info = levelUpIncreaseInfoList[i];
			if (i < levelUpIncreaseInfoList.Count - 1) {
				valueStr += string.Format("- {0}\r\n", GetWhenLevelUpTypeString(info));
			} else {
				valueStr += string.Format("- {0}", GetWhenLevelUpTypeString(info));
			}
		}
		return string.Format("{0}\r\n{1}", title, valueStr);
	}

	/// <summary>
	/// Types with a cap show it as a maximum in seconds, percent or targets. DamageIncrease,
	/// HealAmountIncrease and MaxHPIncrease show only the label, and an unlisted type gives empty
	/// text after its dash.
	/// </summary>
	private string GetWhenLevelUpTypeString(LevelUpIncreaseInfo info) {
		switch(info.increaseType) {
		case eLevelUpIncreaseType.StunDurationTimeIncrease:
			return string.Format("{0}({1} {2}{3})", Locale.Text("스턴 지속 시간 증가"), Locale.Text("최대"), info.maxValue, Locale.Text("초"));
		case eLevelUpIncreaseType.DamageIncrease:
			return string.Format("{0}", Locale.Text("데미지 증가"));
		case eLevelUpIncreaseType.CoolTimeDecrease:
			return string.Format("{0}({1} {2}{3})", Locale.Text("쿨타임 감소"), Locale.Text("최대"), info.maxValue, Locale.Text("초"));
		case eLevelUpIncreaseType.TargetCountIncrease:
			return string.Format("{0}({1})", Locale.Text("타겟수 증가"), string.Format(Locale.Text("최대 {0}인"), info.maxValue));
		case eLevelUpIncreaseType.SkillDurationTimeIncrease:
			return string.Format("{0}({1} {2}{3})", Locale.Text("지속 시간 증가"), Locale.Text("최대"), info.maxValue, Locale.Text("초"));
		case eLevelUpIncreaseType.AttackSpeedIncrease:
			return string.Format("{0}({1} {2}%)", Locale.Text("공격 속도 증가"), Locale.Text("최대"), info.maxValue);
		case eLevelUpIncreaseType.EnemyHitRateReduce:
			return string.Format("{0}({1} {2}%)", Locale.Text("적 적중도 감소"), Locale.Text("최대"), info.maxValue);
		case eLevelUpIncreaseType.DamageDecrease:
			return string.Format("{0}({1} {2}%)", Locale.Text("데미지 감소"), Locale.Text("최대"), info.maxValue);
		case eLevelUpIncreaseType.HealAmountIncrease:
			return string.Format("{0}", Locale.Text("힐량 증가"));
		case eLevelUpIncreaseType.MaxHPIncrease:
			return string.Format("{0}", Locale.Text("최대 HP 증가"));
		case eLevelUpIncreaseType.HealAmountPercentIncrease:
			return string.Format("{0}({1} {2}%)", Locale.Text("힐량 증가"), Locale.Text("최대"), info.maxValue);
		case eLevelUpIncreaseType.HPReduceRate:
			return string.Format("{0}({1} {2}%)", Locale.Text("최대 HP 감소율"), Locale.Text("최대"), info.maxValue);
		case eLevelUpIncreaseType.HPSteelRate:
			return string.Format("{0}({1} {2}%)", Locale.Text("생명력 착취율"), Locale.Text("최대"), info.maxValue);
		case eLevelUpIncreaseType.DamageReflectRate:
			return string.Format("{0}({1} {2}%)", Locale.Text("데미지 감소 및 데미지 반사율"), Locale.Text("최대"), info.maxValue);
		}

		return string.Empty;
	}

	/// <summary>
	/// Localized display name per skill. An id without a case returns empty, which also blanks the
	/// name in effect lines that embed it.
	/// </summary>
	public string GetSkillName() {
		switch(skillID) {
		case eSkillID.Blow:
			return Locale.Text("강타");
		case eSkillID.HeroSmash:
			return Locale.Text("영웅의 일격");
		case eSkillID.ShieldHit:
			return Locale.Text("방패 가격");
		case eSkillID.EarthQuake:
			return Locale.Text("지진");
		case eSkillID.GroundRockHit:
			return Locale.Text("지면 강타");
		case eSkillID.FireHorse:
			return Locale.Text("화마 돌진");
		case eSkillID.WaterHorse:
			return Locale.Text("수마 돌진");
		case eSkillID.RapidShot:
			return Locale.Text("화살 다발");
		case eSkillID.MultiShot:
			return Locale.Text("멀티샷");
		case eSkillID.ArrowRain:
			return Locale.Text("화살 비");
		case eSkillID.AttackSpeedBuff:
			return Locale.Text("공속 버프");
		case eSkillID.MagicArrow:
			return Locale.Text("마법 화살");
		case eSkillID.PhysicsShield:
			return Locale.Text("물리 방패");
		case eSkillID.MagicShield:
			return Locale.Text("마법 방패");
		case eSkillID.GodShield:
			return Locale.Text("신의 방패");
		case eSkillID.MinorHeal:
			return Locale.Text("치유");
		case eSkillID.IceExplosion:
			return Locale.Text("냉기 폭발");
		case eSkillID.ElectricExplosion:
			return Locale.Text("전격 폭발");
		case eSkillID.LightningBolt:
			return Locale.Text("라이트닝");
		case eSkillID.DarkExplosion:
			return Locale.Text("암흑 폭발");
		case eSkillID.BlackHole:
			return Locale.Text("블랙홀");
		case eSkillID.DeathExplosion:
			return Locale.Text("죽음의 폭발");
		case eSkillID.Blind:
			return Locale.Text("블라인드");
		case eSkillID.Sleep:
			return Locale.Text("수면");
		case eSkillID.HolyDefense:
			return Locale.Text("신성한 방패");
		case eSkillID.Clean:
			return Locale.Text("정화");
		case eSkillID.BloodLust:
			return Locale.Text("블러드 러스트");
		case eSkillID.DotHeal:
			return Locale.Text("재생");
		case eSkillID.Smoke:
			return Locale.Text("연막");
		case eSkillID.PoisonCloud:
			return Locale.Text("독구름");
		case eSkillID.SpikyAura:
			return Locale.Text("스파이크 아우라");
		case eSkillID.LightExplosion:
			return Locale.Text("섬광");
		case eSkillID.Meteo:
			return Locale.Text("메테오");
		case eSkillID.BigFireBall:
			return Locale.Text("화염구");
		case eSkillID.SkullMissile:
			return Locale.Text("해골 미사일");
		case eSkillID.DarknessArrow:
			return Locale.Text("어둠의 화살");
		case eSkillID.Blessing:
			return Locale.Text("축복");
		case eSkillID.Slaughter:
			return Locale.Text("학살");
		case eSkillID.RageOfBlood:
			return Locale.Text("피의 분노");
		case eSkillID.Gigantic:
			return Locale.Text("거대화");
		case eSkillID.HPSteel:
			return Locale.Text("생명력 스틸");
		case eSkillID.LastHit:
			return Locale.Text("마지막 일격");
		case eSkillID.MultiPoisonMissile:
			return Locale.Text("독 발사");
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Routes each skill to its builder in SetAndUseSkill. Every id without a case, including all
	/// shields, buffs and melee skills, maps to Direct.
	/// </summary>
	private eBulletType GetSkillBulletType() {
		switch(skillID) {
		case eSkillID.MultiShot: 
			return eBulletType.Bullet;
		case eSkillID.RapidShot: 
			return eBulletType.CurveToGoal;
		case eSkillID.ArrowRain: 
			return eBulletType.DelayDamage;
		case eSkillID.MagicArrow: 
		case eSkillID.FireHorse: 
		case eSkillID.WaterHorse: 
			return eBulletType.FlyToDirection;
		case eSkillID.Meteo: 
		case eSkillID.BigFireBall: 
		case eSkillID.SkullMissile: 
		case eSkillID.DarknessArrow: 
		case eSkillID.MultiPoisonMissile: 
			return eBulletType.FlyToGoal;
		default:
			return eBulletType.Direct;
		}
	}

	/// <summary>
	/// True for the FlyToDirection skills (MagicArrow, FireHorse, WaterHorse). Descriptions then
	/// print a piercing target line, and the tooltip drops the range lines.
	/// </summary>
	private bool IsPenetrationSkill() {
		if (GetSkillBulletType() == eBulletType.FlyToDirection) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Fixed 10, used as the maxValue of the duration entries of AttackSpeedBuff, Blind and
	/// RageOfBlood and of Sleep's stun entry. The 10 s floor in GetCoolTime's CoolTimeDecrease path
	/// is a separate literal.
	/// </summary>
	public float GetMinCoolTime() {
		return 10;
	}

	public long GetRefundAmount()
	{
		// Sums GetCost(2) through GetCost(level): level 4 refunds GetCost(4) + GetCost(3) +
		// GetCost(2), and level 1 or below refunds 0. This range differs from GetTotalCost(),
		// which sums GetCost(1) through GetCost(level − 1).
		long refund = 0;
		for (int i = level - 1; i > 0; i--)
		{
			refund += GetCost(i + 1);
		}

		return refund;
	}
}
