/*
 * Kind of a hit: plain (Null), critical (the spelling is the game's), or the status effect that a
 * hero's hit adds (Player.ExtraHitState).
 */
public enum DamageType
{
    Null,
    CirticalHit,
    Stun,
    Fear,
    Burning,
    Slow,
}
