/// <summary>
/// FadeInOut passes this unchanged to OnComplete; Mesh is the only value.
/// </summary>
public enum eFadeEffectType
{
    Mesh = 0,
}
