/*
 * Holds a clear count and a last-clear time string, which is empty by default.
 */
namespace Server20
{
    public class WorldMapDungeonInfoClass
    {
        public int clearedCount;
        public string lastClearedTime = string.Empty;

        public WorldMapDungeonInfoClass()
        {
        }
    }
}
