/// <summary>
/// Kinds passed to AlramManager.SetShowNew; ArchivementInfo passes Archivement.
/// </summary>
public enum eAlramType
{
    Mail = 0,
    Archivement,
}
