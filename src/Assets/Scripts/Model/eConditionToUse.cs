/// <summary>
/// Use condition kinds: None, which is zero, or BelowValue.
/// </summary>
public enum eConditionToUse
{
    None = 0,
    BelowValue,
}
