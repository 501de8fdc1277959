/// <summary>
/// Enumeration declaring no named members, so any value has to come from a cast.
/// </summary>
public enum eMarketType
{
}
