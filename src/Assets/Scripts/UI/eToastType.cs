/// <summary>
/// Toast message kinds in declaration order, NormalMessage being zero.
/// </summary>
public enum eToastType
{
    NormalMessage = 0,
    CenterMessage,
    EventMessage,
    WorldMapMessage,
}
