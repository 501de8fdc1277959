/// <summary>
/// FadeIn moves FadeInOut's alpha toward 0; FadeOut moves it toward 1.
/// </summary>
public enum eFadeType
{
    FadeIn = 0,
    FadeOut,
}
