/// <summary>
/// Operating system enumeration with a single member, Android, at value 0.
/// </summary>
public enum eSystemOS
{
    Android = 0,
}
