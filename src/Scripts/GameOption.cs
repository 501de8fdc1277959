/*
 * Each option is stored as a string in PlayerPrefs under the prefix plus the enum member's name,
 * so renaming a member leaves its saved value behind. Init writes defaults only where nothing is
 * stored yet. The two volume options get a float, clamped to 0–1 and written in round-trip form;
 * every other option gets an int. Readers parse with the invariant culture and fall back to the
 * option's default when the string is missing or does not parse. A bad stored value is read as the
 * default but not rewritten, so reads work even before Init.
 */
using System;
using System.Globalization;
using UnityEngine;

// 게임 옵션: PlayerPrefs 에 "Option_<eOptionType>" 키로 저장한다.
// 버튼 옵션은 선택한 버튼의 순번(int), 슬라이더 옵션은 0~1 값(float, 문자열로 저장).
public static class GameOption
{
    const string KEY_PREFIX = "Option_";

    #region Init
    // 저장된 값이 없는 옵션에 기본값을 기록한다.
    public static void Init()
    {
        foreach (eOptionType optionType in Enum.GetValues(typeof(eOptionType)))
        {
            string key = GetKey(optionType);
            // PlayerPrefs.GetString gives an empty string for a missing key, so only never-saved
            // options are filled; a stored but unparseable value is left alone here.
            if (PlayerPrefs.GetString(key) != string.Empty)
                continue;

            if (IsSliderOption(optionType))
                SetOptionValue(optionType, GetDefaultSliderValue(optionType));
            else
                SetOptionValue(optionType, GetDefaultValue(optionType));
        }
    }
    #endregion

    #region Get
    public static int GetOptionValue(eOptionType optionType)
    {
        string value = PlayerPrefs.GetString(GetKey(optionType));
        int result;
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            return result;

        // Example: a stored "abc" fails TryParse, so BackgroundSoundOnOff reads as 1.
        return GetDefaultValue(optionType);
    }

    public static float GetOptionSliderValue(eOptionType optionType)
    {
        string value = PlayerPrefs.GetString(GetKey(optionType));
        float result;
        // Parsing with the invariant culture matches the write in the float setter, so "0.5" still
        // parses on devices whose locale uses a comma as the decimal separator.
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return result;

        // The parsed value is returned as is; clamping to 0–1 happens only on write.
        return GetDefaultSliderValue(optionType);
    }
    #endregion

    #region Set
    public static void SetOptionValue(eOptionType optionType, int value)
    {
        PlayerPrefs.SetString(GetKey(optionType), value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetOptionValue(eOptionType optionType, float value)
    {
        // Example: 1.3 is stored as "1". The "R" format keeps full float precision, so reading
        // back gives the same value.
        PlayerPrefs.SetString(GetKey(optionType), Mathf.Clamp(value, 0f, 1f).ToString("R", CultureInfo.InvariantCulture));
    }
    #endregion

    #region Default
    static string GetKey(eOptionType optionType)
    {
        // Example key: "Option_GameLanguage".
        return KEY_PREFIX + optionType.ToString();
    }

    static bool IsSliderOption(eOptionType optionType)
    {
        return optionType == eOptionType.BackgroundSoundVolume || optionType == eOptionType.EffectSoundVolume;
    }

    // 버튼 순번 기본값 (각 설정 화면의 버튼 순서 기준)
    static int GetDefaultValue(eOptionType optionType)
    {
        // Options not listed here, including both volume options, fall through to 0.
        switch (optionType)
        {
            case eOptionType.BackgroundSoundOnOff:  // 끄기, 켜기
            case eOptionType.EffectSoundOnOff:      // 끄기, 켜기
                return 1;
            case eOptionType.GamePerformance:       // 낮음, 보통, 높음
                return 2;
            case eOptionType.PushArlamOnOff:        // 켜기, 끄기
            case eOptionType.CombatShowText:        // 모두, 내 공격만, 적 공격만
            case eOptionType.CombatTextSize:        // 보통, 작게
            case eOptionType.GameLanguage:          // 자동(시스템 언어), 한국어, 영어, 일본어, 중국어(간체)
            default:
                return 0;
        }
    }

    static float GetDefaultSliderValue(eOptionType optionType)
    {
        // Every slider option starts at full, 1.
        return 1f;
    }
    #endregion
}
