/*
 * Holds an allocated NPC ID, with the spot index and level both starting at 1.
 */
namespace Server20
{
    public class WorldMapNPCInfoClass
    {
        public eNPCID allocatedNPC;
        public int spotIndex = 1;
        public int level = 1;

        public WorldMapNPCInfoClass()
        {
        }
    }
}
