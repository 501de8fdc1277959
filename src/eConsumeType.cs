/// <summary>
/// Consumable kinds; its single member, Portion, has the value 0.
/// </summary>
public enum eConsumeType
{
    Portion = 0,
}
