// Success/Ok: callers test for WWWManager's OK
public enum eServerResult
{
    OK = 0,
    ERROR = 1,
    NotFound = 2,
    Success = OK,
    Ok = OK,
}
