/*
 * Buff table ids that a hero's hit puts on a monster (the same as Define.BuffBurning/BuffSlow).
 */
public enum BufferId
{
    SLOW = Define.BuffSlow,
    BURNING = Define.BuffBurning,
}
