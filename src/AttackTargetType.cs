/*
 * Whom a monster fights: the hero, other monsters (puppets and betrayed monsters) or the tower.
 */
public enum AttackTargetType
{
    PLAYER,
    MONSTER,
    TOWER,
}
