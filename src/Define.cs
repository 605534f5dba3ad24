/*
 * Gathers game-wide tuning numbers, resource paths, sound paths, buff and skill ids, unlock times
 * and store product keys in one class. Most are const, so their values are compiled into every
 * place that reads them. A few, such as the combine minimums, DeadBody paths, sounds, PuppetID and
 * CutHeadRate, are static fields, so code can reassign them at runtime and readers see the current
 * value. The class holds data only and has no methods.
 */
using UnityEngine;

public class Define {
    /// <summary>
    /// Static rather than const, so these minimums can be changed while the game runs.
    /// </summary>
    public static int CombineStoneMinNum = 3;
    public static int CombineRubbishMinNum = 3;


    /// <summary>
    /// In-app purchase keys for the gold packs and per-class weapons.
    /// </summary>
    public const string Gold20000               = "Gold20000IAP";
    public const string Gold5000                = "Gold5000IAP";
    public const string WarriorWeapon           = "WarriorWeaponIAP";
    public const string SummonerWeapon          = "SummonerWeaponIAP";
    public const string WizardWeapon            = "WizardWeaponIAP";

    /// <summary>
    /// Store product identifiers for the same five purchases.
    /// </summary>
    public const string GooglePlayGold20000     = "cn.pritavio.thesaints.20000gold";
    public const string GooglePlayGold5000      = "cn.pritavio.thesaints.5000gold";
    public const string GooglePlayWarriorWeapon = "cn.pritavio.thesaints.weapon_zs01";
    public const string GooglePlaySummonerWeapon= "cn.pritavio.thesaints.weapon_zhs01";
    public const string GooglePlayWizardWeapon  = "cn.pritavio.thesaints.weapon_fs01";


    #region Preview
    
    public const float PuppetBornRange = 1f;
    public const float PuppetFollowRange = 9f;
    public const int PuppetNum = 1;
    public const float PuppetAttackRange = 5f;
    public const float PuppetIdleTime = 0.5f;
    public const float RandomMoveRange = 5f;
    public const float NotHitFlyMass = 100f;
    public const float HitFlyTime = 5;
    public const float StunTime = 5;
    public const float FearTime = 5;
    public const float DeathFlyTime = 5;
    /// <summary>
    /// Stored in radians: 120 degrees times Mathf.Deg2Rad is about 2.094.
    /// </summary>
    public const float LockAttackAngle = 120f * Mathf.Deg2Rad;
    public const int MaxLevel = 10;
    public const int MinCombineNum = 5;
    public const int MaxPlayerType = 4;
    public const int MaxItemType = 4;
    public const int MaxQualityType = 4;
    public const int MinLoadSceneTime = 10;
    public const int DoubleHitKeepTime = 5;
    public const float BulletTimeMaxEnergy = 15f;
    public const float BulletDamage = 1.3f;
    public const float MaxBulletTimeAnim = 2f;
    public const int MaxSlotNum = 5;
    public const int MaxStoneType = 10;
    public const int MaxGuideTips = 100;
    public const int MaxSceneNum = 100;
    public const float GameEndCountDown = 10;

    /// <summary>
    /// Integer ids for specific buffs: slow, burning, stun and fear sit at 2001 to 2004, invincible
    /// at 5.
    /// </summary>
    public const int BuffBurning = 2002;
    public const int BuffSlow = 2001;
    public const int BuffStun = 2003;
    public const int BuffFear = 2004;
    public const int BuffInvincible = 5;


    #endregion

    #region Particle

    /// <summary>
    /// Resource path strings; the ones containing a slash name a subfolder.
    /// </summary>
    public const string Particle_Yun = "Particles/xuanyun";
    public const string Particle_CallPuppet = "zhs_zhao_huan_KuiLei";
    public const string Particle_BulletTime = "UI/BTime";
    public const string Particle_LevelUp = "Particles/LevelUp";
    public const string Particle_DeadBlood1 = "DeadBlood1";
    public const string Particle_DeadBlood2 = "DeadBlood2";
    public const string Particle_DeadBats = "DeadBodyBats";
    public const string Particle_ParryFight = "ParryFight";
    public const string Particle_PreWarninig = "PreWarning";
    public const string Particle_BetrayEffect = "zhs_Ce_Fan_Tag";
    public const string Particle_BloodNeck = "BloodNeck";
    public const string Particle_BloodLArm = "BloodLArm";
    public const string Particle_BloodRArm = "BloodRArm";
    public const string Particle_CombineSuccess = "UI/CombinedStoneSuccess";
    public const string Particle_DirTag = "States/DirectionGuide"; 
    public const string Particle_RoleBorn = "States/juesechuchang";
    public const string Particle_TagJingYing = "Tag_JingYing";
    public const string Particle_TagBoss = "Tag_Boss";

    
    #endregion

    #region
    /// <summary>
    /// Static, so it can be reassigned at runtime, unlike the const paths above.
    /// </summary>
    public static string Particle_DeadBody = "M/DeadBody";
    // 碎体时需要转换到这个模型
    public static string DeadBodyModel = "DeadBody/CommonDeadBody";
    #endregion


    #region Go

        public const string Go_PreLoadMonster = "Others/PreLoadMonster";
        public const string Go_PreLoad = "Others/PreLoad";
    
    #endregion

    #region Sound_States

    /// <summary>
    /// UI, heal, hero-change and body-break sound paths, kept as static fields.
    /// </summary>
    public static string Sound_UI_BG = "UI/BackGround";
    public static string Sound_UI_CombineStone = "UI/Baoshihecheng";
    public static string Sound_UI_Sell = "UI/Goumai";
    public static string Sound_UI_Buy = "UI/Goumai";
    public static string Sound_UI_AddStone = "UI/Xiangqian";
    public static string Sound_UI_RubbishBox = "UI/LaJiHe";
    public static string Sound_UI_XuanZhuan = "UI/XuanZhuan";
    public static string Sound_UI_HeartBeat = "UI/HeartBeat";
    public static string Sound_UI_Success = "UI/shengli";
    public static string Sound_UI_Fail = "UI/shibai";

    public static string Sound_UI_HpBottle = "Common/Heal";
    public static string Sound_UI_MpBottle = "Common/Heal2";
    public static string Sound_UI_ChangeHero = "Common/changehero";

    public static string Sound_BrokenAllBody = "Monster/Explo_Small_10";
    public static string Sound_BrokenBody = "Monster/Zombie02_Growl06";

    #endregion

    #region States

    public static string BoxHitWood = "States/BoxWoodHit";
    public static string BoxHitOther = "States/BoxOtherHit";
    public static int PuppetID = 26;

    public static float CutHeadRate = 0.01f;
    
    #endregion
    /// <summary>
    /// This numbering of hit behaviours is separate from DBC_SKILL_CFG.hitBehavior, where 1 means
    /// hit back and 4 means hit down, so values must not be passed between the two.
    /// </summary>
    public const int BehaviorHitFly = 0;
    public const int BehaviorHitDown= 1;
    public const int BehaviorHitBroken = 2;

    /// <summary>
    /// Id of the parry skill.
    /// </summary>
    public const int Skill_ParryFight = 32;
    /// <summary>
    /// Lock durations in seconds, per equipment quality, read by EquipManager.GetLockTimeByQuality:
    /// 10 s, 60 s, 600 s, one hour (60*60) and two hours (2*60*60).
    /// </summary>
    public const int LockTime_White= 10;
    public const int LockTime_Blue = 60;
    public const int LockTime_Yellow = 600;
    public const int LockTime_DarkGold = 60*60;
    public const int LockTime_Purple = 2*60*60;

    /// <summary>
    /// Store product identifiers for shop gift and revive purchases.
    /// </summary>
    public const string Shop_NewGift = "cn.pritavio.thesaints2.shop_newgift";
    public const string Shop_MoneyGift1 = "cn.pritavio.thesaints2.shop_moneygift1";
    public const string Shop_MoneyGift2 = "cn.pritavio.thesaints2.shop_moneygift2";
    public const string Shop_MoneyGift3 = "cn.pritavio.thesaints2.shop_moneygift3";
    public const string Shop_StoneGift1 = "cn.pritavio.thesaints2.shop_stonegift1";
    public const string Shop_StoneGift2 = "cn.pritavio.thesaints2.shop_stonegift2";
    public const string Shop_StoneGift3 = "cn.pritavio.thesaints2.shop_stonegift3";
    public const string Shop_ReLive = "cn.pritavio.thesaints2.shop_relive";

    /// <summary>
    /// Shop keys for twelve equipment items.
    /// </summary>
    public const string Shop_Equip001 = "Shop_Equip000";
    public const string Shop_Equip002 = "Shop_Equip001";
    public const string Shop_Equip003 = "Shop_Equip002";
    public const string Shop_Equip004 = "Shop_Equip003";
    public const string Shop_Equip005 = "Shop_Equip004";
    public const string Shop_Equip006 = "Shop_Equip005";
    public const string Shop_Equip007 = "Shop_Equip006";
    public const string Shop_Equip008 = "Shop_Equip007";
    public const string Shop_Equip009 = "Shop_Equip008";
    public const string Shop_Equip010 = "Shop_Equip009";
    public const string Shop_Equip011 = "Shop_Equip010";
    public const string Shop_Equip012 = "Shop_Equip011";

}
