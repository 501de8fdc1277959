/// <summary>
/// Emoticon kinds; Smile1 is the only value and is 0.
/// </summary>
public enum eEmoticonType
{
    Smile1 = 0,
}
