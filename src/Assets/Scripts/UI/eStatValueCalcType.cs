// order: callers loop k < 2 over both
public enum eStatValueCalcType
{
    Value = 0,
    Percentage = 1,
}
