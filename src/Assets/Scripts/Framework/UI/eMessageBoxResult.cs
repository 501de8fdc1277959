// OK/Ok/Yes: callers test for MessageBoxManager's Confirm
public enum eMessageBoxResult
{
    Close = 0,
    Confirm,
    Cancel,
    OK = Confirm,
    Ok = Confirm,
    Yes = Confirm,
}
