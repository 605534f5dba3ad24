/*
 * Skill ids with a meaning of their own: NoMove fills an empty skill slot of a monster.
 */
public enum SkillType
{
    NoMove = 0,
}
