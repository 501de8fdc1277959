/// <summary>
/// FadeInOut calls OnComplete when a fade reaches its target alpha.
/// </summary>
public interface iFadeInOut
{
    void OnComplete(eFadeType fadeType, eFadeEffectType fadeEffectType);
}
