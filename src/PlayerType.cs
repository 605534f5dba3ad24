/*
 * The four heroes, numbered as the hero arrays and the equipment table's roleType count them;
 * ANY_ONE marks jewellery that any hero may wear (the table's -1, "for all").
 */
public enum PlayerType
{
    ANY_ONE = -1,
    WARRIOR = 0,
    WIZARD = 1,
    SUMMONER = 2,
    BOXER = 3,
}
