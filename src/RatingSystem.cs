/*
 * Collects per-level performance and turns it into star ratings. StartRating clears the stats and
 * stamps the start time, and AddBeHitDamage and ChangeMaxDoubleHit update them during play. At
 * level end, CalcStarNum rates time, combo and damage from 1 to 3 stars each. Elapsed time is only
 * computed inside CalcStarNum, so the time getters report the last calculated value.
 */
using UnityEngine;


public class RatingSystem
{
    public static readonly RatingSystem Instance = new RatingSystem();

    private uint starNum;

    // --------------------- 玩家表现统计数据 ------------------------

    // 最大连击数
    public uint maxDoubleHit;
    // 累计受到的伤害
    public uint totalBehitDamage;
    // 玩家完成关卡的时间
    public float costTime;
    // 每个关卡开始前都要重置这个变量，以此作为关卡的起始时间
    private float startTime;

    // ------------------ 关卡完成，战斗结算需要的数据 -----------------------
    // 伤害结算星级
    private uint behitDamage3Star = 500;
    private uint behitDamage2Star = 800;
    private uint behitDamage1Star = 1000;
    // 连击数结算星级
    private uint doubleHit3Star = 50;
    private uint doubleHit2Star = 20;
    private uint doubleHit1Star = 10;
    // 时间结算星级
    private uint time3Star = 180;
    private uint time2Star = 300;
    private uint time1Star = 420;

    // 时间结算星
    public int TimeStar {get;set;}
    // 连击结算星
    public int DoubleHitStar { get; set; }
    // 伤害结算星
    public int BeHitDamageStar { get; set; }

    // 关卡结算总星
    public int LevelStar { get; set; }
    // 是否打破最高记录
    public bool IsNewRecord { get; set; }
    // ------------------ end 关卡完成，战斗结算需要的数据 -----------------------

    public void StartRating()
    {
        Reset();
        // realtimeSinceStartup ignores Time.timeScale, so slow motion and pauses still count
        // toward the level time.
        startTime = Time.realtimeSinceStartup;
    }

    public void Reset()
    {
        starNum = 0;
        startTime = 0;
        maxDoubleHit = 0;
        totalBehitDamage = 0;

        TimeStar = 0;
        DoubleHitStar = 0;
        BeHitDamageStar = 0;
        IsNewRecord = false;
    }

    public void AddBeHitDamage(uint damage)
    {
        totalBehitDamage += damage;
    }

    public void ChangeMaxDoubleHit(uint num)
    {
        // Keeps the highest combo seen, so a combo reset to 0 never lowers it.
        if (maxDoubleHit < num)
            maxDoubleHit = num;
    }


    public void CalcStarNum()
    {

        TimeStar = (int)CalcTimeStar();
        DoubleHitStar = (int)CalcDoubleHitStar();
        BeHitDamageStar = (int)CalcDamageStar();

        // Only the time star becomes the level total; the combo and damage stars are stored but do
        // not change it.
        LevelStar = TimeStar;
    }

    //-----------------

    uint CalcDamageStar()
    {
        // Below 500 damage gives 3 stars, below 800 gives 2, and anything else gives 1.
        if (totalBehitDamage < behitDamage3Star)
            return 3;
        else if (totalBehitDamage < behitDamage2Star)
            return 2;
        else 
            return 1;
    }

    uint CalcDoubleHitStar()
    {
        // E.g. a best combo of 25 reaches 20 but not 50, giving 2 stars.
        if (maxDoubleHit >= doubleHit3Star)
            return 3;
        else if (maxDoubleHit >= doubleHit2Star)
            return 2;
        else
            return 1;
    }

    uint CalcTimeStar()
    {
        // E.g. 250 seconds is not under 180 but is under 300, giving 2 stars.
        costTime = Time.realtimeSinceStartup - startTime;
        if (costTime < time3Star)
            return 3;
        else if (costTime < time2Star)
            return 2;
        else
            return 1;
    }

    //--------------获取属性值

    // 获取关卡耗时
    public int GetCostTimeSec()
    {
        return (int)costTime;
    }

    // 获取关卡耗时
    public int GetCostTimeMin()
    {
        // The cast comes before the division, so 125.7 seconds becomes 125 and then 2 minutes.
        return (int)costTime / 60;
    }

    // 获取连击数
    public uint GetDoubleHitNum()
    {
        return maxDoubleHit;
    }

    // 获取累计受到的伤害
    public uint GetHitDamage()
    {
        return totalBehitDamage;
    }

    internal string GetCostTimeDesc()
    {
        
        // 超过一分钟
        if (costTime >= 60)
        {
            return GetCostTimeMin() + Utility.I18NText("UI_006");
        }

        return GetCostTimeSec() + Utility.I18NText("UI_007");
    }
}
