/// <summary>
/// TimeManager sets None before a request, then Success or Fail.
/// </summary>
public enum eRequestResult
{
    None = 0,
    Success,
    Fail,
}
