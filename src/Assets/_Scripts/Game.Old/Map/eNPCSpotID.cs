/// <summary>
/// Spots an NPC can be at: None 0, WorkerBase 1, Forest 2.
/// </summary>
public enum eNPCSpotID
{
    None = 0,
    WorkerBase,
    Forest,
}
