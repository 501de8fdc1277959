/// <summary>
/// Enumeration with no named members; every value of it must come from a cast.
/// </summary>
public enum ePurchaseResult
{
}
