/// <summary>
/// Loading states: in progress (0), done or error.
/// </summary>
public enum eLoadingDataResult
{
    InProgress = 0,
    Done,
    Error,
}
