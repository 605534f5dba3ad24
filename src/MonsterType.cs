/*
 * Monster kinds as Monster.M_Type holds them (the same numbers as Monster's own Type_ constants).
 */
public static class MonsterType
{
    public const int BOSS = 2;
}
