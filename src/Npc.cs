// 월드맵에서 일을 받을 수 있는 NPC (WorldMap.GetIdleNpc가 찾은 WorldMapNPC가 있을 때만 만든다. 없으면 null)
public class Npc
{
    /// <summary>
    /// Lets a WorldMapNPC be assigned to an Npc. Null stays null, and otherwise a new Npc is made
    /// with no data copied.
    /// </summary>
    public static implicit operator Npc(WorldMapNPC worldMapNPC)
    {
        if (worldMapNPC == null)
        {
            return null;
        }

        return new Npc();
    }
}
