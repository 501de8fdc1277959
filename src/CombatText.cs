/*
 * Shows one floating combat number or label over a unit. Show takes a pooled instance, anchors it
 * to the target's head in UI space and starts a coroutine picked by the text type. That coroutine
 * ends in DoDestroy, which unregisters the instance from CombatTextManager and returns it to the
 * pool. While the instance is alive, BattleUpdate re-applies the stacking offset on the child
 * label and re-anchors the root until the target is null or dead; after that, lastPos is used.
 * Normal, evade and heal texts pop, pause, then rise and fade, while critical texts pop larger and
 * vanish.
 */
using UnityEngine;
using System.Collections;

public enum eCombatTextType
{
	NormalDamage,
	CriticalDamage,
	Evade,
    Heal,
    Xp
}

public class CombatText : MonoBehaviour {

    /// <summary>
    /// Pool handle given back to PoolingManager in DoDestroy; instances are reused, so Show resets
    /// every per-use field.
    /// </summary>
    public PoolingObjectInfo poi;
	public UILabel					text;

	private Unit					target;
	private long					amount;
	private eCombatTextType 		combatTextType 	= eCombatTextType.CriticalDamage;
	private int						targetHashCode;
	private float					offsetY;
	private eDamageType				damageType;
	/// <summary>
	/// UI-space anchor last written by SetCurPos; the rise animation falls back to it once the
	/// target is null or dead.
	/// </summary>
	private Vector2					lastPos			= Vector2.zero;
    

    #region [Public, Internal Functions]
    public void Show(eCombatTextType combatTextType, eDamageType damageType, Unit target, long amount)
	{
		gameObject.SetActive(true);
		text.trueTypeFont = SingletonMono_Destroyable<UIManager>.Instance.combatTextFont;
		this.combatTextType = combatTextType;
		this.damageType = damageType;
		this.target = target;
		this.amount = amount;

		targetHashCode = target.GetUnitHashCode();

		// Must be reset before GetOffSetY, because that method only ever raises offsetY and would
		// keep a value left over from a previous use.
		offsetY = 0.0f;

		text.transform.localPosition = new Vector3(0f, GetOffSetY(), 0f);

		SetCurPos();

		text.text = string.Empty;
		text.color = Color.white;

		switch (combatTextType)
		{
			case eCombatTextType.NormalDamage:
			case eCombatTextType.Evade:
            case eCombatTextType.Heal:
                NormalEffect();
				break;

			case eCombatTextType.CriticalDamage:
				CriticalEffect();
				break;
		}
	}

	public void BattleUpdate()
	{
		// The stacking offset is refreshed before the dead check, so the label still moves up when
		// newer texts stack; only the root stops following the head.
		text.transform.localPosition = new Vector3(0f, GetOffSetY(), 0f);
		if (IsTargetIsNullOrDead() == true)
			return;

		SetCurPos();
	}
	#endregion
	
	#region [NomalEffect, Functions]
	private void NormalEffect()
	{
		StartCoroutine(coNormalEffect());
	}

	private IEnumerator coNormalEffect()
	{
		var defaultFontSize = 28;
        // Base size is 28, or 18 before the prologue is finished or when the CombatTextSize option
        // is 1; evade subtracts 5, giving 23 or 13.
        if (Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false || GameOption.GetOptionValue(eOptionType.CombatTextSize) == 1)
        {
            defaultFontSize = 18;
        }

        // Depth is 2 plus the manager's count; critical texts start from 1000, which puts them in
        // a higher band.
        text.depth = 2 + SingletonMono_Destroyable<CombatTextManager>.Instance.GetCount(this);
		text.fontSize = defaultFontSize;

		switch (combatTextType)
		{
			case eCombatTextType.NormalDamage:
				{
					if (damageType == eDamageType.PhysicsDamage)
					{
						text.gradientTop = Color.white;
						text.gradientBottom = Util.ToColor(216, 216, 216);
					}
					else
					{
						text.gradientTop = Color.white;
						text.gradientBottom = Color.white;
						text.color = Util.ToColor(135, 146, 255);
					}

					text.text = GetDamageText(amount);
				}
				break;

			case eCombatTextType.Evade:
                if(Singleton<DataManager>.Instance.IsMultiLanguage())
                {
                    text.trueTypeFont = SingletonMono_Destroyable<UIManager>.Instance.defaultBoldFont;
                }
				text.gradientTop = Color.white;
				text.gradientBottom = Util.ToColor(255, 227, 0);
				text.text = Locale.Text("회피");
				text.fontSize = defaultFontSize - 5;
				break;
            
            case eCombatTextType.Heal:
                text.gradientTop = Color.white;
                text.gradientBottom = Color.white;
                text.color = Util.ToColor(0, 255, 23);
                text.text = string.Format("+{0}", GetDamageText(amount));                
                break;
		}

		float sumTime 			= 0.0f;
		float duration 			= 0.3f;

		Vector3 scale = transform.localScale;
		while (true)
		{
			sumTime += SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(true);

			// Pop-in: the captured scale is multiplied by normalCurve at sumTime/duration over 0.3
			// s; the loop exits on the first frame where sumTime reaches duration.
			transform.localScale = new Vector3(scale.x * SingletonMono_Destroyable<CombatTextManager>.Instance.normalCurve.Evaluate(sumTime / duration), scale.y * SingletonMono_Destroyable<CombatTextManager>.Instance.normalCurve.Evaluate(sumTime / duration), 1);

			if (sumTime >= duration)
				break;

			yield return null;
		}

		yield return new WaitForSeconds(0.2f);

		sumTime 			= 0f;
		duration 			= 0.6f;

		float		destPosY	= 0.09f;
		Color		color		= text.color;
		Vector3		pos			= transform.position;
		while (true)
		{
			// While the target lives, the base is the current position, which BattleUpdate keeps
			// on the head; otherwise the saved lastPos stops the text from following a removed
			// unit.
			if (IsTargetIsNullOrDead() == true)
				pos = lastPos;
			else
				pos = transform.position;


			sumTime	+= SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(true);

			var ratio	= sumTime / duration;
			var v		= SingletonMono_Destroyable<CombatTextManager>.Instance.positionCurve.Evaluate(ratio);
			var yPos	= pos.y + destPosY * v;



			transform.position			= new Vector2(pos.x, yPos);

			// Alpha is 2 minus the curve value, so it drops below full opacity only once the curve
			// passes 1.
			color.a						= 2f - (1.0f * SingletonMono_Destroyable<CombatTextManager>.Instance.positionCurve.Evaluate(ratio));
			text.color					= color;

			// Scale shrinks with the same curve: v = 1 gives 1 - 0.3 = 0.7.
			v							*= 0.3f;
			transform.localScale		= new Vector3(1 - v, 1 - v, 1 - v);

			if (sumTime >= duration)
				break;

			yield return null;
		}

		yield return null;

		DoDestroy();
	}
	#endregion

	#region [CriticalEffect, Functions]
	private void CriticalEffect()
	{
		StartCoroutine(coCriticalEffect());
	}

	private IEnumerator coCriticalEffect()
	{
		text.depth				= 1000 + SingletonMono_Destroyable<CombatTextManager>.Instance.GetDepth();
		text.gradientTop		= Color.white;
		text.gradientBottom		= Color.white;
		text.color				= Util.ToColor(255, 47, 47);
		text.fontSize			= 32;
        // Size is 32, or 20 when the CombatTextSize option is 1; this path does not check the
        // prologue state.
        if (GameOption.GetOptionValue(eOptionType.CombatTextSize) == 1)
        {
            text.fontSize = 20;            
        }
		text.text			= GetDamageText(amount);

		float sumTime 		= 0f;
		float duration 		= 0.6f;

		var 		localScale	= transform.localScale;
		var 		factor 		= 1.3f;
		while (true)
		{
			sumTime += SingletonMono_Destroyable<GameManager>.Instance.GetDeltaTime(true);
			// The captured local scale times criticalCurve times 1.3 over 0.6 s; this path has no
			// rise or fade before DoDestroy.
			transform.localScale = new Vector3(localScale.x * SingletonMono_Destroyable<CombatTextManager>.Instance.criticalCurve.Evaluate(sumTime / duration) * factor, localScale.y * SingletonMono_Destroyable<CombatTextManager>.Instance.criticalCurve.Evaluate(sumTime / duration) * factor, 1);

			if (sumTime >= duration)
				break;

			yield return null;
		}

		yield return new WaitForSeconds(0.2f);

		DoDestroy();
	}
	#endregion

		#region [Private Functions]
	private void SetCurPos()
	{
		var pos 	= GetTargetPos().ToUIPosFromWorldPos();
		lastPos 	= pos;
        
        transform.position	= pos;
    }

	private float GetOffSetY()
	{
		if (combatTextType == eCombatTextType.CriticalDamage)
			return 0f;

		// Critical texts return 0 and never stack. Otherwise the manager's 1-based offset becomes
		// steps of 14.025: an offset of 3 gives index 2 and a target of 28.05. offsetY only rises
		// toward that target, so a label never drops back down.
		var offsetIndex 	= SingletonMono_Destroyable<CombatTextManager>.Instance.GetOffset(this) - 1;
		var destOffsetY 	= offsetIndex * 14.025f;

		if (offsetY < destOffsetY)
			offsetY = destOffsetY;
        

        return offsetY;
	}

	private Vector2 GetTargetPos()
	{
		return (target.GetHeadPos());
	}

	public void DoDestroy()
	{
		// Cleared before pooling, so a reused instance shows nothing until Show fills it.
		text.text = string.Empty;
        SingletonMono_Destroyable<CombatTextManager>.Instance.Remove(this);
        SingletonMono<PoolingManager>.Instance.ReturnInPooling(poi);        
    }

	private string GetDamageText(long value)
	{
		return value.ToAbbFormat(true);
	}
	#endregion

	#region [Interface Functions]
	public Unit GetTarget()
	{
		return (target);
	}
	public int GetTargetHashCode()
	{
		return (targetHashCode);
	}
	
	public eCombatTextType GetCombatTextType()
	{
		return combatTextType;
	}

	public bool IsTargetIsNullOrDead()
	{
		if (target == null)
			return true;
		if (target.IsDead() == true)
			return true;

		return false;
	}
	#endregion
}
