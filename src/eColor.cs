/// <summary>
/// Three colour choices, White as 0, others numbered after it.
/// </summary>
public enum eColor
{
    White = 0,
    Red,
    Green,
}
