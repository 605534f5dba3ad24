/*
 * The buffs a player can buy and pick for a level, in the order of their upgrade levels in
 * GameBaseInfo: attack, defence, intelligence, resistance, life steal, mana steal.
 */
public enum BuffType
{
    ATN = 0,
    DEF = 1,
    INT = 2,
    RES = 3,
    SuckBlood = 4,
    SuckMana = 5,
}
