using UnityEngine;

//  NGUIEffect를 관리하기 위한 구조체
public class NGUIEffectInfo
{
    /// <summary>
    /// Plain data holder. Every field starts at its default zero or null.
    /// </summary>
    public eEffectType effectType;
    public float sumTime;
    public float playTime;
    public PoolingObjectInfo poi;
}
