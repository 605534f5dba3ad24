/*
 * Holds one save's progress: gold, potion counts, level unlocks and per-level records, guide
 * flags, a ten-entry Stones array, buff upgrade levels, and for each of four hero classes a
 * PlayerAttribute plus the numbers bound to its skill slots. StartNewGame has to run before
 * UpdateAttributes, since only it creates the four PlayerAttribute objects. It sets skill numbers
 * to fixed values, reads gold, potion and stone defaults from Localization strings, and sizes the
 * level, record and guide arrays to 100 entries.
 */
using UnityEngine;

public class GameBaseInfo
{
    //游戏指引
    public bool[] Guides;
    //游戏金钱
    private int _Gold;
    //血瓶数量
    public int BloodBottle;
    //法力瓶数量
    public int ManaBottle;
    //用来标记哪些关卡可用
    public int[] levelsEnable;
    //关卡的记录
    public int[] recordStar;
    /// <summary>
    /// These record arrays run parallel to recordStar, one entry per level index.
    /// </summary>
    public float[] recordCostTime;
    public int[] recordDoubleHit;
    public int[] recordBehit;
    public string[] recordTime;

    /// 锤子
    public PlayerAttribute W_Attribute;
    public int W_Skill_Crash;
    public int W_Skill_Rotation;
    public int W_Skill_Parry;
    public int W_Skill_Common01;
    public int W_Skill_Common02;
    public int W_Skill_Common03;
    public int W_Skill_Common04;
    public int W_Roll;

    /// 法师
    public PlayerAttribute Wi_Attribute;
    public int Wi_Skill_Common;
    public int Wi_Skill_Icicle;
    public int Wi_Skill_Laser;
    public int Wi_Skill_FireRain;
    public int Wi_Roll1;
    public int Wi_Roll2;

    /// 召唤师
    public PlayerAttribute S_Attribute;
    public int S_Skill_CallPuppet;
    public int S_Skill_Betray;
    public int S_Skill_Trap;
    public int S_Skill_Common01;
    public int S_Skill_Common02;
    public int S_Skill_Common03;
    public int S_Skill_Common04;
    public int S_Roll;

    /// 拳师
    public PlayerAttribute B_Attribute;
    public int B_Skill_HengSao;
    public int B_Skill_KuaiQuan;
    public int B_Skill_ZhenDi;
    public int B_Skill_Common01;
    public int B_Skill_Common02;
    public int B_Skill_Common03;
    public int B_Roll;

    /// BUFF 对应的升级等级
    public int BuffATNLevel;
    public int BuffDefLevel;
    public int BuffINTLevel;
    public int BuffRESLevel;
    public int BuffBLOODLevel;
    public int BuffMANALevel;

    /// <summary>
    /// Every assignment raises GE_UPDATE_GOLD with the new amount, even when it is unchanged,
    /// including the one StartNewGame makes.
    /// </summary>
    public int Gold
    {
        get { return _Gold; }

        set
        {
            _Gold = value;
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_GOLD, _Gold);
        }
    }

    // 镶嵌在装备上的宝石
    public int[] Stones = new int[Define.MaxStoneType];

    // 重置游戏状态
    public void StartNewGame()
    {
        /// 锤子技能
        W_Attribute = new PlayerAttribute();
        // Each hero gets a fresh PlayerAttribute, so nothing equipped in an earlier game carries
        // over, then its class-specific AsNew setup.
        W_Attribute.AsNewWarrior();
        W_Skill_Crash = 21;
        W_Skill_Rotation = 41;
        W_Skill_Parry = 31;
        W_Skill_Common01 = 11;
        W_Skill_Common02 = 12;
        W_Skill_Common03 = 13;
        W_Skill_Common04 = 14;
        W_Roll = 300;

        /// 法师技能
        Wi_Attribute = new PlayerAttribute();
        Wi_Attribute.AsNewWizard();
        Wi_Skill_Common = 51;
        Wi_Skill_Icicle = 61;
        Wi_Skill_Laser = 71;
        Wi_Skill_FireRain = 81;
        Wi_Roll1 = 303;
        Wi_Roll2 = 304;

        /// 召唤师技能
        S_Attribute = new PlayerAttribute();
        S_Attribute.AsNewSummoner();
        S_Skill_CallPuppet = 95;
        S_Skill_Betray = 100;
        S_Skill_Trap = 110;
        S_Skill_Common01 = 91;
        S_Skill_Common02 = 92;
        S_Skill_Common03 = 93;
        S_Skill_Common04 = 94;
        S_Roll = 301;

        /// 拳师技能
        B_Attribute = new PlayerAttribute();
        B_Attribute.AsNewBoxer();
        B_Skill_HengSao = 130;
        B_Skill_KuaiQuan = 131;
        B_Skill_ZhenDi = 132;
        B_Skill_Common01 = 120;
        B_Skill_Common02 = 121;
        B_Skill_Common03 = 122;
        B_Roll = 302;

        ///   Buff
        BuffATNLevel = 0;
        BuffDefLevel = 0;
        BuffINTLevel = 0;
        BuffRESLevel = 0;
        BuffBLOODLevel = 0;
        BuffMANALevel = 0;

        levelsEnable = new int[Define.MaxSceneNum];
        // Index 0 stays 0, so index 1 is the only entry unlocked by default.
        levelsEnable[1] = 1;

        //GM功能
        if (Localization.instance.Get("IsOpenAllScenes") == "1")
        {
            // When the IsOpenAllScenes string is "1", all 100 entries are unlocked, overriding the
            // single default.
            for (int i = 0; i < Define.MaxSceneNum; i++)
            {
                levelsEnable[i] = 1;
            }
        }

        // Convert.ToInt32 throws a FormatException if a default string is not a whole number, and
        // gives 0 for a null string.
        Gold = System.Convert.ToInt32(Localization.instance.Get("DefaultValue_Gold"));
        BloodBottle = System.Convert.ToInt32(Localization.instance.Get("DefaultValue_BloodBottle"));
        ManaBottle = System.Convert.ToInt32(Localization.instance.Get("DefaultValue_ManaBottle"));
        recordStar = new int[Define.MaxSceneNum];
        recordCostTime = new float[Define.MaxSceneNum];
        recordDoubleHit = new int[Define.MaxSceneNum];
        recordBehit = new int[Define.MaxSceneNum];
        recordTime = new string[Define.MaxSceneNum];
        // Stones is rebuilt, then slots 0 and 5 both get the same DefaultValue_Stone number while
        // the other eight stay 0.
        Stones = new int[Define.MaxStoneType];
        // 默认镶嵌两个宝石
        Stones[0] = System.Convert.ToInt32(Localization.instance.Get("DefaultValue_Stone"));
        Stones[5] = System.Convert.ToInt32(Localization.instance.Get("DefaultValue_Stone"));
        Guides = new bool[Define.MaxGuideTips];

        for (int i = 0; i < Define.MaxGuideTips; ++i)
        {
            Guides[i] = false;
        }
    }

    // 根据装备更新属性
    public void UpdateAttributes()
    {
        // Calls UpdateEquips on all four hero attribute sets in a fixed order; each must already
        // be assigned.
        W_Attribute.UpdateEquips();
        Wi_Attribute.UpdateEquips();
        S_Attribute.UpdateEquips();
        B_Attribute.UpdateEquips();
    }
}
