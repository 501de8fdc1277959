/*
 * Record pairing an eSkillID with a level; an unset record holds LastHit at level 0.
 */
namespace Server20
{
    public class SkillDataClass
    {
        public eSkillID skillID;
        public int level;
    }
}
