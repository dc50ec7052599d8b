/*
 * Pairs a target id with a damage amount.
 */
namespace VeldaVel.Skill
{
    public class SkillDamage
    {
        public uint uTarget;
        public int iDamage;
    }
}
