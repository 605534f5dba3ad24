/*
 * How a killing blow throws the body; HIT_FLY is a skill's hitBehavior 0 (DBC_SKILL_CFG.IsHitFly).
 */
public enum HitBehaviorEnum
{
    HIT_FLY = Define.BehaviorHitFly,
}
