/// <summary>
/// Two effect container kinds: Body is 0 and Head is 1.
/// </summary>
public enum eEffectContainerType
{
    Body = 0,
    Head,
}
