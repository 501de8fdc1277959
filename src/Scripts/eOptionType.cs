/// <summary>
/// GameOption builds PlayerPrefs keys from these names; renaming one loses its saved value.
/// </summary>
public enum eOptionType
{
    EffectSoundOnOff = 0,
    EffectSoundVolume,
    BackgroundSoundOnOff,
    BackgroundSoundVolume,
    PushArlamOnOff,
    GamePerformance,
    GameLanguage,
    CombatShowText,
    CombatTextSize,
}
