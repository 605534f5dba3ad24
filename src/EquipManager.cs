/*
 * Builds random equipment from two config tables and serves it through the static Instance.
 * Initial must run first: it files every equipment row by role and item type and every quality row
 * by item type and quality. Without it every cell stays null, so NewEquip logs an error and
 * returns null. NewEquip calls BaseEquip to pick a random config and name, then GenEquipAttr to
 * roll stats from the quality row, which ends with Equipment.UpdateAllAttr. GetLockTimeByQuality
 * maps an item's quality to seconds from Define.
 */
using UnityEngine;
using DBSystem;
using DBC;
using System.Collections.Generic;
using System;

public class EquipManager {

    /// <summary>
    /// Array bounds: role and item types index 0 to 3 and quality 0 to 4, so any config row outside
    /// these ranges throws IndexOutOfRangeException in Initial.
    /// </summary>
    private const int MaxRoleType = 4;
    private const int MaxEquipType = 4;
    private const int MaxQualityType = 5;

    /// <summary>
    /// Localized middle-name parts, split once on first use by RandomMidName and then reused.
    /// </summary>
    private string[] allMidNames = null;

    public static readonly EquipManager Instance = new EquipManager();

    /// <summary>
    /// Lists indexed [roleType, itemType]. A cell stays null until some row lands there, and
    /// BaseEquip treats a null cell as no equipment for that pair.
    /// </summary>
    private List<DBC_EQUIP>[,] AllEquipCfg = new List<DBC_EQUIP>[MaxRoleType,MaxEquipType];
    /// <summary>
    /// One quality row per [itemType, qualityType]; if two rows share a pair, the later one read
    /// replaces the earlier.
    /// </summary>
    private DBC_EQUIP_QUALITY[,] AllQualityCfg = new DBC_EQUIP_QUALITY[MaxEquipType, MaxQualityType];

    /// <summary>
    /// Appends without clearing, so calling Initial a second time would list each equipment config
    /// twice and double its chance of being picked.
    /// </summary>
    public void Initial()
    {
        var equipTable = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP);
        foreach (var item in equipTable.Dicts.Values)
        {
            DBC_EQUIP equip = item as DBC_EQUIP;
            // A roleType of -1 marks a shared item, which is copied into the list of every role
            // from 0 to 3.
            if (equip.roleType == -1)
            {
                for (int i = 0; i < MaxRoleType; i++)
                {
                    AddCfg(i, equip.itemType, equip);
                }
            }
            else
            {
                AddCfg(equip.roleType, equip.itemType, equip);
            }
        }

        var qualityTable = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP_QUALITH);
        foreach (var item in qualityTable.Dicts.Values)
        {
            DBC_EQUIP_QUALITY quality = item as DBC_EQUIP_QUALITY;

            AllQualityCfg[quality.itemType, quality.qualityType] = quality;
        }
    }

    private void AddCfg(int roleType, int itemType, DBC_EQUIP equip)
    {
        if (AllEquipCfg[roleType, itemType] == null)
        {
            AllEquipCfg[roleType, itemType] = new List<DBC_EQUIP>();
        }
        AllEquipCfg[roleType, itemType].Add(equip);
    }

    /// <summary>
    /// Uses EquipAttrType.Normal for the rolls. Returns null when BaseEquip finds no config, and
    /// then no attributes are generated.
    /// </summary>
    public Equipment NewEquip(PlayerType pType, ItemType iType, EquipQuality quality)
    {
        Equipment equip = null;
        bool isSuccess = BaseEquip(pType, iType, quality, out equip);
        if (isSuccess)
            GenEquipAttr(ref equip, iType, quality, EquipAttrType.Normal);
        return equip;
    }

    public Equipment NewEquip(PlayerType pType, ItemType iType, EquipQuality quality, EquipAttrType aType)
    {
        Equipment equip = null;
        bool isSuccess = BaseEquip(pType, iType, quality, out equip);
        if (isSuccess)
            GenEquipAttr(ref equip, iType, quality, aType);
        return equip;
    }

    /// <summary>
    /// Picks one config uniformly from the [role, item] list and builds the name. When the list is
    /// missing it logs the pair, leaves equip null and returns false.
    /// </summary>
    public bool BaseEquip(PlayerType pType, ItemType iType, EquipQuality quality, out Equipment equip)
    {
        equip = null;

        int intPType = Convert.ToInt32(pType);
        int intIType = Convert.ToInt32(iType);//0头部1体2腿3武
        if (AllEquipCfg[intPType, intIType] == null)
        {
            Debug.LogError(intPType + "|" + intIType + " 不存在该类型");
            return false;
        }
        int equipTotalNum = AllEquipCfg[intPType, intIType].Count;
        // The integer Random.Range excludes its upper bound, so with 3 configs equipID is 0, 1 or
        // 2.
        int equipID = UnityEngine.Random.Range(0, equipTotalNum);
        DBC_EQUIP cfg = AllEquipCfg[intPType, intIType][equipID];

        equip = new Equipment();
        equip.Name = RandomName(cfg.name, quality);
        equip.EquipCfg = cfg;
        equip.IType = iType;

        //饰品戴在自己身上
        if (iType == ItemType.Necklace || iType == ItemType.Ring)
        {
            // Necklaces and rings are not tied to the role they were rolled for and can be worn by
            // any role.
            equip.EnableRoleType = PlayerType.ANY_ONE;
        }
        else
        {
            equip.EnableRoleType = pType;
        }
        return true;
    }

    /// <summary>
    /// Both integer ranges exclude their upper bound, so role and item type each come out as 0 to
    /// 3.
    /// </summary>
    public Equipment NewEquip(EquipQuality quality)
    {
        PlayerType pType = (PlayerType)UnityEngine.Random.Range(0, MaxRoleType);
        ItemType iType = (ItemType)UnityEngine.Random.Range(0, MaxEquipType);
        return NewEquip(pType, iType, quality);
    }


    #region 根据策划配置装备属性
    /// <summary>
    /// Chooses how rolls use a min/max pair: Normal is a full random roll, HalfBase is a roll from
    /// half of max up to max, and OnlyHalf is a fixed half of max.
    /// </summary>
    public enum EquipAttrType
    {
        Normal,
        HalfBase,
        OnlyHalf,
    }


    /// <summary>
    /// Normal draws an integer from min to max inclusive, then halves it with integer division when
    /// Utility.Probability(0.8f) returns true, so 15 may become 7. HalfBase ignores min: with max
    /// 20 it draws 10 to 20. OnlyHalf always gives max/2, so 20 gives 10 and 7 gives 3.
    /// </summary>
    private int GetRandomValue(int min, int max, EquipAttrType aType)
    {
        int value = 0;
        switch (aType)
        {
            case EquipAttrType.Normal:
                value = UnityEngine.Random.Range(min, max + 1);
                value = Utility.Probability(0.8f) ? value / 2 : value;
                break;
            case EquipAttrType.HalfBase:
                value = UnityEngine.Random.Range(max / 2, max + 1);
                break;
            case EquipAttrType.OnlyHalf:
                value = max / 2;
                break;
            default:
                break;
        }

        return value;
    }

    /// <summary>
    /// Float version of the same rules. Unity's float Random.Range includes both ends, so max
    /// itself can be returned and no +1 is needed.
    /// </summary>
    private float GetRandomValue(float min, float max, EquipAttrType aType)
    {
        float value = 0.0f;
        switch (aType)
        {
            case EquipAttrType.Normal:
                value = UnityEngine.Random.Range(min, max);
                value = Utility.Probability(0.8f) ? value / 2 : value;
                break;
            case EquipAttrType.HalfBase:
                value = UnityEngine.Random.Range(max / 2f, max);
                break;
            case EquipAttrType.OnlyHalf:
                value = max / 2f;
                break;
            default:
                break;
        }

        return value;
    }

    /// <summary>
    /// Rolls every stat for an item from its quality row in a fixed order: a base-attribute count,
    /// guaranteed attack for weapons or defence for heads, random base attributes without repeats,
    /// extra status effects, body-break chance for weapons, and stone slots. It finishes with
    /// UpdateAllAttr so Score and Gold reflect the final values.
    /// </summary>
    private void GenEquipAttr(ref Equipment equip, ItemType iType, EquipQuality quality, EquipAttrType aType)
    {
        equip.Quality = quality;

        int intIType = Convert.ToInt32(iType);
        int intQ = Convert.ToInt32(quality);
        DBC_EQUIP_QUALITY quaCfg = AllQualityCfg[intIType, intQ];

        int numBaseAttr = GetRandomValue(quaCfg.baseNumMin, quaCfg.baseNumMax, aType);
        // At least one base attribute is rolled even when the roll comes out 0.
        numBaseAttr = numBaseAttr <= 0 ? 1 : numBaseAttr;
        List<int> baseTypeList = new List<int>();
        // Pool of base-attribute codes: 0 crit, 1 miss, 2 hp, 3 mp, 4 attack, 5 defence, 6 hit
        // rate. A code is added only when its max in the quality row is above 0.
        if (quaCfg.criHitMax > 0)
        {
            baseTypeList.Add(0);
        }
        if (quaCfg.missMax > 0)
        {
            baseTypeList.Add(1);
        }
        if (quaCfg.hpMax > 0)
        {
            baseTypeList.Add(2);
        }
        if (quaCfg.mpMax > 0)
        {
            baseTypeList.Add(3);
        }
        if (quaCfg.attackMax > 0)
        {
            baseTypeList.Add(4);
        }
        if (quaCfg.defenceMax > 0)
        {
            baseTypeList.Add(5);
        }
        if (quaCfg.hitRateMax > 0)
        {
            baseTypeList.Add(6);
        }
        // Weapons always get attack. With baseAttack 100 and attackMax 120, AttackMin is 70 and
        // AttackMax is min(130, 120) = 120. Attack then leaves the pool and the count grows by
        // one, so the random picks below keep their full number.
        if (equip.IType == ItemType.Weapon)
        {
            int baseAttack = GetRandomValue(quaCfg.attackMin, quaCfg.attackMax, aType);
            equip.AttackMin = Convert.ToInt32(baseAttack * 0.7f);
            equip.AttackMax = Mathf.Min(Convert.ToInt32(baseAttack * 1.3f), quaCfg.attackMax);
            baseTypeList.Remove(4);
            numBaseAttr = numBaseAttr + 1;
        }
        else if (equip.IType == ItemType.Head)
        {
            // Heads always get defence; it leaves the pool and the count grows by one, just as
            // attack does for weapons.
            equip.Defence = GetRandomValue(quaCfg.defenceMin, quaCfg.defenceMax, aType);
            baseTypeList.Remove(5);
            numBaseAttr = numBaseAttr + 1;
        }


        // Draws codes without replacement and stops early once the pool is empty, so an item never
        // gets more base attributes than the pool holds.
        for (int i = 0; i < numBaseAttr; i++)
        {
            if (baseTypeList.Count <= 0)
            {
                break;
            }
            // The index goes through GetRandomValue with the same aType, so it follows those
            // rules: with 7 codes, OnlyHalf always picks index 3, and Normal can halve the drawn
            // index.
            int index = GetRandomValue(0, baseTypeList.Count - 1,aType);
            int baseAttrType = baseTypeList[index];

            baseTypeList.Remove(baseAttrType);

            switch (baseAttrType)
            {
                case 0:
                    equip.CriHitRate = GetRandomValue(quaCfg.criHitMin, quaCfg.criHitMax, aType);
                    break;
                case 1:
                    equip.MissRate = GetRandomValue(quaCfg.missMin, quaCfg.missMax, aType);
                    break;
                case 2:
                    equip.Hp = GetRandomValue(quaCfg.hpMin, quaCfg.hpMax, aType);
                    break;
                case 3:
                    equip.Mp = GetRandomValue(quaCfg.mpMin, quaCfg.mpMax, aType);
                    break;
                case 4:
                    int baseAttack = GetRandomValue(quaCfg.attackMin, quaCfg.attackMax, aType);
                    equip.AttackMin = Convert.ToInt32(baseAttack * 0.7f);
                    equip.AttackMax = Mathf.Min(Convert.ToInt32(baseAttack * 1.3f), quaCfg.attackMax);
                    break;
                case 5:
                    equip.Defence = GetRandomValue(quaCfg.defenceMin, quaCfg.defenceMax, aType);
                    break;
                case 6:
                    equip.HitRate = GetRandomValue(quaCfg.hitRateMin, quaCfg.hitRateMax, aType);
                    break;
                default:
                    break;
            }
        }

        // The drawn count is overwritten on the next line, so the number of extra effects always
        // equals extraNumMax.
        int numExtraAttr = GetRandomValue(quaCfg.extraNumMin, quaCfg.extraNumMax + 1,aType);
        numExtraAttr = quaCfg.extraNumMax;
        List<int> extraTypeList = new List<int>()
        {
            0,1,2,3
        };
        // Each pass removes the chosen effect from the four-entry list, so no effect is set twice.
        for (int i = 0; i < numExtraAttr; i++)
        {
            int index = GetRandomValue(0, extraTypeList.Count - 1, aType);
            int extraAttrType = extraTypeList[index];
            extraTypeList.Remove(extraAttrType);
            switch (extraAttrType)
            {
                case 0:
                    equip.Stun = GetRandomValue(quaCfg.stunMin, quaCfg.stunMax, aType);
                    break;
                case 1:
                    equip.Fear = GetRandomValue(quaCfg.fearMin, quaCfg.fearMax, aType);
                    break;
                case 2:
                    equip.Burning = GetRandomValue(quaCfg.burningMin, quaCfg.burningMax, aType);
                    break;
                case 3:
                    equip.Slow = GetRandomValue(quaCfg.slowMin, quaCfg.slowMax, aType);
                    break;
                default:
                    break;
            }
        }
        if (equip.IType == ItemType.Weapon)
        {
            equip.BrokenBody = GetRandomValue(quaCfg.brokenBodyMin, quaCfg.brokenBodyMax, aType);
        }

        // The Stones array is sized once here, with every slot null until Equipment.AddStone fills
        // it.
        int slotNum = GetRandomValue(quaCfg.slotNumMin, quaCfg.slotNumMax, aType);
        equip.Stones = new Stone[slotNum];

        // Runs last so that Score and Gold are computed from the finished stats.
        equip.UpdateAllAttr();
    }


    #endregion

    /// <summary>
    /// 返回秒
    /// </summary>
    /// <param name="equip"></param>
    /// <returns></returns>
    public int GetLockTimeByQuality(Item equip)
    {
        // Returns 0 for anything that is not Equipment and for a quality outside the five cases;
        // otherwise returns the Define lock time, for example 600 seconds for Yellow.
        int time = 0;
        Equipment e = equip as Equipment;
        if (e == null)
        {
            return 0;
        }

        switch (e.Quality)
        {
            case EquipQuality.White:
                time = Define.LockTime_White;
                break;
            case EquipQuality.Blue:
                time = Define.LockTime_Blue;
                break;
            case EquipQuality.Yellow:
                time = Define.LockTime_Yellow;
                break;
            case EquipQuality.DarkGold:
                time = Define.LockTime_DarkGold;
                break;
            case EquipQuality.Purple:
                time = Define.LockTime_Purple;
                break;
            default:
                break;
        }
        return time;
    }

    /// <summary>
    /// The name is the localized quality prefix, then a random middle part, then the localized text
    /// for the config's name key.
    /// </summary>
    private string RandomName(string baseName, EquipQuality quality)
    {
        string prefix = PrefixByQuality(quality);
        string midName = RandomMidName();
        return prefix + midName + Utility.I18NText(baseName);
    }

    /// <summary>
    /// Picks uniformly from the cached parts; the integer Random.Range excludes Length, so the
    /// index stays in bounds.
    /// </summary>
    private string RandomMidName()
    {
        if (allMidNames == null)
        {
            allMidNames = Utility.I18NText("EquipNameRandomMid").Split(',');
        }
        return allMidNames[UnityEngine.Random.Range(0, allMidNames.Length)];
    }

    /// <summary>
    /// Maps each quality to a localization key and returns its localized text.
    /// </summary>
    private string PrefixByQuality(EquipQuality quality)
    {
        string prefixKey = string.Empty;
        switch (quality)
        {
            case EquipQuality.White:
                prefixKey = "EquipNameQualityWhite";
                break;
            case EquipQuality.Blue:
                prefixKey = "EquipNameQualityGreen";
                break;
            case EquipQuality.Yellow:
                prefixKey = "EquipNameQualityYellow";
                break;
            case EquipQuality.DarkGold:
                prefixKey = "EquipNameQualityDarkGold";
                break;
            case EquipQuality.Purple:
                prefixKey = "EquipNameQualityPurple";
                break;
            default:
                break;
        }
        return Utility.I18NText(prefixKey);
    }
}
