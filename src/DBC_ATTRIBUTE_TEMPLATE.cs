/*
 * Holds one player type's stat formulas as text and turns them into numbers for a given level.
 * Every getter hands its formula field to GetCalcValueFloat, which puts the level in place of each
 * capital X and evaluates the resulting string with MExpress.runExpress. GetLevelUpExp then passes
 * the float through GetCalcValueInt to get a whole number. No value is cached, so each call parses
 * the formula again.
 */
using System;
using UnityEngine;

public class DBC_ATTRIBUTE_TEMPLATE
{
    public int PlayerType;
    public string TypeName;
    public string levelUpExp;
    public string moveSpeed;
	public string hp;
	public string mp;
	public string hpRecoverRate;
	public string mpRecoverRate;
    public string phyAttack;
    public string phyDefence;
    public string magicAttack;
    public string magicDefence;
    public string  hitRate;
    public string criticalHitRate;
    public string criticalHitTimes;
    public string missRate;


    public int GetLevelUpExp(int level)
    {
        return GetCalcValueInt(level, levelUpExp);
    }

    internal float GetHp(int level)
    {
        return GetCalcValueFloat(level,hp);
    }

    internal float GetMp(int level)
    {
        return GetCalcValueFloat(level, mp);
    }

    internal float GetPhyAttack(int level)
    {
        return GetCalcValueFloat(level, phyAttack);
    }

    internal float GetPhyDefence(int level)
    {
        return GetCalcValueFloat(level, phyDefence);
    }

    internal float GetMagicAttack(int level)
    {
        return GetCalcValueFloat(level, magicAttack);
    }

    internal float GetMagicDefence(int level)
    {
        return GetCalcValueFloat(level, magicDefence);
    }

    internal float GetMoveSpeed(int level)
    {
        return GetCalcValueFloat(level, moveSpeed);
    }

    internal float GetHpRecoverRate(int level)
    {
        return GetCalcValueFloat(level, hpRecoverRate);
    }

    internal float GetMpRecoverRate(int level)
    {
        return GetCalcValueFloat(level, mpRecoverRate);
    }

    internal float GetHitRate(int level)
    {
        return GetCalcValueFloat(level, hitRate);
    }

    internal float GetCriticalHitRate(int level)
    {
        return GetCalcValueFloat(level, criticalHitRate);
    }

    internal float GetCriticalHitTimes(int level)
    {
        return GetCalcValueFloat(level, criticalHitTimes);
    }

    internal float GetMissRate(int level)
    {
        return GetCalcValueFloat(level, missRate);
    }

    /// <summary>
    /// Replace is case sensitive and swaps every "X" with the decimal level, so "100+X*20" at level
    /// 3 reaches runExpress as "100+3*20"; a lowercase x stays as it is, and a null formula field
    /// throws NullReferenceException here.
    /// </summary>
    private float GetCalcValueFloat(int level,string expre)
    {
        string newExpre = expre.Replace("X",level.ToString());
        return MExpress.runExpress(newExpre);
    }

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 becomes 2 and 3.5
    /// becomes 4, rather than cutting off the fraction.
    /// </summary>
    private int GetCalcValueInt(int level, string expre)
    {
        return Convert.ToInt32(GetCalcValueFloat(level, expre));
    }
}
