// order: dungeonbg1..3 in GameManager; EventManager casts eventValue
public enum eDungeonType
{
    Swamp = 0,
    DragonLair,
    Hell,
}
