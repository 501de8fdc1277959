/*
 * Turns character, unit and item stat values into display strings. Each public GetStatString uses
 * Util.IsLongValueType to choose between the long and float reading of a stat, fetches that value
 * from the given source and passes it to a GetStatValueToString overload. The float overload runs
 * the value through GetStatValue, which clamps or shifts the raw value for each stat before it is
 * formatted as a percentage. The result can be wrapped in a green color tag closed by [-].
 */
using UnityEngine;
using Server20;

public class StatData : Singleton<StatData>
{
    /// <summary>
    /// Chooses which part of the character's stat to show: the total, the hero base value,
    /// equipment only or the remaining sources. Only the All branch uses increaseLevel and factor.
    /// </summary>
    public string GetStatString(eStatType statType, UserCharacterInfo character, eCharacterStatType characterStatType, int increaseLevel = 0, float factor = -1f, bool applyColor = true)
    {
        string str = string.Empty;
        switch (characterStatType)
        {
            case eCharacterStatType.All:
                if (Util.IsLongValueType(statType))
                {
                    // A factor of -1 means none was given; the long path then uses 1 and the float
                    // path uses 0, so a caller passing its own factor must pass a value other than
                    // -1.
                    if (factor == -1f)
                    {
                        factor = 1;
                    }
                    str = GetStatValueToString(statType, character.GetTotalStatLongValue(statType, increaseLevel, factor), applyColor);
                }
                else
                {
                    if (factor == -1f)
                    {
                        factor = 0;
                    }
                    str = GetStatValueToString(statType, character.GetTotalStatFloatValuePercent(statType, increaseLevel, factor), applyColor);
                }
                break;
            case eCharacterStatType.HeroAbility:
                if (Util.IsLongValueType(statType))
                {
                    str = GetStatValueToString(statType, character.GetDefaultStatLongValue(statType), applyColor);
                }
                else
                {
                    str = GetStatValueToString(statType, character.GetDefaultStatFloatValue(statType), applyColor);
                }
                break;
            case eCharacterStatType.Equipment:
                if (Util.IsLongValueType(statType))
                {
                    str = GetStatValueToString(statType, character.GetEquipItemStatLongValue(statType), applyColor);
                }
                else
                {
                    str = GetStatValueToString(statType, character.GetEquipItemStatFloatValue(statType), applyColor);
                }
                break;
            case eCharacterStatType.Etc:
                if (Util.IsLongValueType(statType))
                {
                    str = GetStatValueToString(statType, character.GetEtcStatLongValue(statType), applyColor);
                }
                else
                {
                    str = GetStatValueToString(statType, character.GetEtcStatFloatValue(statType), applyColor);
                }
                break;
        }
        return str;
    }

    /// <summary>
    /// Uses the same long/float split as above on the unit's current value; float stats come from
    /// the percent getter.
    /// </summary>
    public string GetStatString(eStatType statType, Unit unit, bool applyColor = true)
    {
        string str = string.Empty;

        if (Util.IsLongValueType(statType))
        {
            str = GetStatValueToString(statType, unit.GetStatLongValue(statType), applyColor);
        }
        else
        {
            str = GetStatValueToString(statType, unit.GetStatFloatValuePercent(statType), applyColor);
        }

        return str;
    }

    /// <summary>
    /// The calc type goes only to the long getter; float stats ignore it.
    /// </summary>
    public string GetStatString(eStatType statType, ItemInfo item, eStatValueCalcType statValueCalcType, bool applyColor = true)
    {
        string str = string.Empty;

        if (Util.IsLongValueType(statType))
        {
            str = GetStatValueToString(statType, item.GetStatLongValue(statType, statValueCalcType), applyColor);
        }
        else
        {
            str = GetStatValueToString(statType, item.GetStatFloatValue(statType), applyColor);
        }
        return str;
    }

    /// <summary>
    /// Long stats have no per-stat handling: every type is number formatted, with or without the
    /// color tag.
    /// </summary>
    private string GetStatValueToString(eStatType statType, long statValue, bool applyColor)
    {
        string str = string.Empty;

        switch (statType)
        {
            default:
                if (applyColor)
                {
                    str = string.Format("[00FF00]{0}[-]", statValue.ToNumberFormat());
                }
                else
                {
                    str = string.Format("{0}", statValue.ToNumberFormat());
                }
                break;
        }
        return str;
    }

    private string GetEquipStatValueToString(eStatType statType, long statValue, bool applyColor)
    {
        string str = string.Empty;

        switch (statType)
        {
            default:
                if (applyColor)
                {
                    str = string.Format("[00FF00]{0}[-]", statValue.ToNumberFormat());
                }
                else
                {
                    str = string.Format("{0}", statValue.ToNumberFormat());
                }
                break;
        }
        return str;
    }

    private string GetStatValueToString(eStatType statType, float statValue, bool applyColor)
    {
        string str = string.Empty;
        // The number of decimal places depends on size. Zero and anything below 0.009, negatives
        // included, show none, values under 10 show two, and 10 or more show one. For example, 5.5
        // gets two places and 12.3 gets one.
        int decimalPoint = 1;

        if (statValue == 0)
        {
            decimalPoint = 0;
        }
        else if (statValue < 0.009f)
        {
            decimalPoint = 0;
        }
        else if (statValue < 10)
        {
            decimalPoint = 2;
        }

        switch (statType)
        {
            // Cooldown is shown as a reduction, so a minus sign goes before the clamped
            // percentage.
            case eStatType.Cooltime:
                if (applyColor)
                {
                    str = string.Format("[00FF00]-{0}%[-]", GetStatValue(statType, statValue).ToDecimalPointFormat(decimalPoint));
                }
                else
                {
                    str = string.Format("-{0}%", GetStatValue(statType, statValue).ToDecimalPointFormat(decimalPoint));
                }
                break;
            // Haste shows the raw percent as a reduction, plus the time from GetStatValue with the
            // localized unit text; without color, only that time and the unit are shown.
            case eStatType.Haste:
                if (applyColor)
                {
                    str = string.Format("[00FF00]-{0}%({1}{2})[-]", statValue.ToFormat(2), GetStatValue(statType, statValue).ToDecimalPointFormat(decimalPoint), Locale.Text("초"));
                }
                else
                {
                    str = string.Format("{0}{1}", GetStatValue(statType, statValue).ToFormat(2), Locale.Text("초"));
                }
                break;
            // Critical damage always uses zero decimals; a raw 35 becomes 235 in GetStatValue and
            // is shown as 235%.
            case eStatType.CriticalDamage:
                if (applyColor)
                {
                    str = string.Format("[00FF00]{0}%[-]", GetStatValue(statType, statValue).ToDecimalPointFormat(0));
                }
                else
                {
                    str = string.Format("{0}%", GetStatValue(statType, statValue).ToDecimalPointFormat(0));
                }
                break;
            default:
                if (applyColor)
                {
                    str = string.Format("[00FF00]{0}%[-]", GetStatValue(statType, statValue).ToDecimalPointFormat(decimalPoint));
                }
                else
                {
                    str = string.Format("{0}%", GetStatValue(statType, statValue).ToDecimalPointFormat(decimalPoint));
                }
                break;
        }

        return str;
    }

    /// <summary>
    /// Maps a raw float stat to the value shown. Rate stats are clamped to fixed ranges, critical
    /// damage gets 200 added and haste is turned into a time. Types not listed here pass through
    /// unchanged.
    /// </summary>
    public float GetStatValue(eStatType statType, float statValue)
    {
        // This is read on every call, even for stats other than haste.
        float defaultHaste = Singleton<DataManager>.Instance.GetDefaultValue(eStatType.Haste);

        switch (statType)
        {
            case eStatType.Evade:
            case eStatType.Critical:
                return Mathf.Clamp(statValue, 0f, 130f);
            case eStatType.Cooltime:
            case eStatType.DamageReduce:
                return Mathf.Clamp(statValue, 0f, 90f);
            case eStatType.Haste:
                // The raw value lowers the default haste time by that percent, and the result is
                // kept between the data limit and the default. With a default of 2 and a raw 20, 2
                // - 2*20*0.01 gives 1.6.
                return Mathf.Clamp(defaultHaste - (defaultHaste * statValue * 0.01f), Singleton<DataManager>.Instance.GetLimitValue(eStatType.Haste), defaultHaste);
            case eStatType.CriticalDamage:
                return 200 + statValue;
            case eStatType.Resist:
                return Mathf.Clamp(statValue, 0f, 100f);
            default:
                break;
        }

        return statValue;
    }
}
