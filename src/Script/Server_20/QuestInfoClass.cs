/*
 * Quest save record: level starting at 1, open and auto flags, and accumulated time.
 */
namespace Server20
{
    public class QuestInfoClass
    {
        public int level = 1;
        public bool isOpen = false;
        public float sumTime = 0f;
        public bool isAuto = false;
    }
}
