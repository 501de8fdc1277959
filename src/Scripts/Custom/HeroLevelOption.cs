/*
 * Plain data pairing a level-up increase type with a maximum float value.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelUpIncreaseInfo
{
    public eLevelUpIncreaseType increaseType;
    public float maxValue;
}
