/// <summary>
/// None is 0; Speed, AutoLevelUp and Pause follow as 1 to 3.
/// </summary>
public enum eBuffMenuType
{
    None = 0,
    Speed,
    AutoLevelUp,
    Pause,
}
