// order: WorldMapObjectManaer casts the object position index
public enum eWorldMapObjectType
{
    None = -1,
    WorkerBase = 0,
    FlowerBox,
    LumberBox,
}
