/*
 * Equipment is an Item carrying rolled stats, a quality and an array of stone slots. EquipManager
 * fills the stats and calls UpdateAllAttr, which derives Score and then Gold from them. Adding or
 * removing a stone changes this item's attack and defence in place. When IsEquiped is set, the
 * same change also goes to the PlayerAttribute in GameInfoManager that EquipedRoleType selects, so
 * both flags must be correct before stones change on a worn item. Stone changes do not recompute
 * Score or Gold.
 */
using UnityEngine;
using DBC;
using DBSystem;
using System;



public class Equipment : Item
{
    public DBC_EQUIP EquipCfg;
    public EquipQuality Quality;
    public int Score;
    public PlayerType EnableRoleType;
    public bool IsEquiped;
    public PlayerType EquipedRoleType;

    /// <summary>
    /// Stat values rolled by EquipManager. Stones add to AttackMin, AttackMax and Defence in place.
    /// </summary>
    public int Hp;
    public int Mp;
    public int AttackMin;
    public int AttackMax;
    public int Defence;
    public float HitRate;
    public float CriHitRate;
    public float MissRate;
    public int Stun;
    public int Fear;
    public int Burning;
    public int Slow;
    public int BrokenBody;

    public Stone[] Stones;

    /// <summary>
    /// Bracketed hex colour codes placed in front of text to tint it by quality.
    /// </summary>
    private const string Rgb_White = "[FFFFFF]";
    private const string Rgb_Blue = "[00FF7F]";
    private const string Rgb_Yellow = "[FFFF00]";
    private const string Rgb_DarkGold = "[FF9900]";
    private const string Rgb_Purple = "[FF3399]";

    /// <summary>
    /// Starts with UnLockTime at DateTime.MinValue, the earliest DateTime value.
    /// </summary>
    public Equipment()
    {
        UnLockTime = DateTime.MinValue;
    }

    /// <summary>
    /// Score/2 uses integer division before the random factor. With Score 16: 8 × 0.5 to 0.8 gives
    /// 4 to 6.4, which rounds to 4 to 6, plus 10 gives a Gold of 14 to 16. The result is random, so
    /// each call can give a different price.
    /// </summary>
    private void UpdateGold()
    {
        this.Gold = Convert.ToInt32(Score / 2 * UnityEngine.Random.Range(0.5f, 0.8f)) + 10;
    }

    /// <summary>
    /// The attack/defence term is integer math: Min 70, Max 120 and Defence 0 give 95/10 = 9. Hit
    /// 0.1 and crit 0.05 add 0.75, and the cast truncates 9.75 to 9. Stun 2 makes 11, and Hp 50
    /// adds 50/10 = 5, for a Score of 16.
    /// </summary>
    private void UpdateScore()
    {
        Score = (int)(((AttackMax+AttackMin)/2 + Defence) / 10+ (HitRate + CriHitRate) * 5f + MissRate * 10 ) + (Stun + Fear + Burning + Slow + BrokenBody) + (Hp + Mp) / 10;
    }

    /// <summary>
    /// Score must come first because UpdateGold reads it.
    /// </summary>
    public void UpdateAllAttr()
    {
        UpdateScore();
        UpdateGold();
    }

	public int GetPhyAttackMin()
	{
		return AttackMin;
	}

	public int GetPhyAttackMax()
	{
		return AttackMax;
	}

	/// <summary>
	/// Equipment keeps a single attack range and a single defence, so the physical and magic
	/// getters return the same numbers.
	/// </summary>
	public int GetMagAttackMin()
	{
		return AttackMin;
	}

	public int GetMagAttackMax()
	{
		return AttackMax;
	}

    public int GetPhyDefence()
    {
        return Defence;
    }

    public int GetMagDefence()
    {
        return Defence;
    }

    /// <summary>
    /// A quality outside the five cases returns the plain Name with no colour code.
    /// </summary>
    public override string ColorName()
    {
        string colorStr = string.Empty;
        switch (Quality)
        {
            case EquipQuality.White:
                colorStr = Rgb_White;
                break;
            case EquipQuality.Blue:
                colorStr = Rgb_Blue;
                break;
            case EquipQuality.Yellow:
                colorStr = Rgb_Yellow;
                break;
            case EquipQuality.DarkGold:
                colorStr = Rgb_DarkGold;
                break;
            case EquipQuality.Purple:
                colorStr = Rgb_Purple;
                break;
            default:
                break;
        }
        return colorStr + Name;
    }

    public string GetQualityName()
    {
        string colorStr = string.Empty;
        switch (Quality)
        {
            case EquipQuality.White:
                colorStr = Rgb_White + Localization.instance.Get("QualityDisplay_White");
                break;
            case EquipQuality.Blue:
                colorStr = Rgb_Blue + Localization.instance.Get("QualityDisplay_Blue");
                break;
            case EquipQuality.Yellow:
                colorStr = Rgb_Yellow + Localization.instance.Get("QualityDisplay_Yellow");
                break;
            case EquipQuality.DarkGold:
                colorStr = Rgb_DarkGold + Localization.instance.Get("QualityDisplay_DarkGold");
                break;
            case EquipQuality.Purple:
                colorStr = Rgb_Purple + Localization.instance.Get("QualityDisplay_Purple");
                break;
            default:
                break;
        }
        return colorStr;
    }


    internal int GetSlotNum()
    {
        if (Stones != null)
        {
            return Stones.Length;
        }
        else
        {
            return 0;
        }
        
    }

    /// <summary>
    /// Fails without change when the index is past the end or the slot is already filled. On
    /// success it adds the stone's attack and defence to this item.
    /// </summary>
    public bool AddStone(int index, Stone stone)
    {
        if (index >= Stones.Length)
        {
            return false;
        }
        if (Stones[index] != null)
        {
            return false;
        }
        Stones[index] = stone;

        AddStoneAttr(stone);

        return true;
    }

    /// <summary>
    /// Fails when the index is past the end or the slot is empty. Otherwise it subtracts the
    /// stone's values before clearing the slot.
    /// </summary>
    public bool RemoveStone(int index)
    {
        if (index >= Stones.Length)
        {
            return false;
        }
        if (Stones[index] == null)
        {
            return false;
        }

        DelStoneAttr(Stones[index]);

        Stones[index] = null;
        return true;
    }

    /// <summary>
    /// Subtracts exactly what AddStoneAttr added, so adding and then removing the same stone leaves
    /// every stat as it was.
    /// </summary>
    private void DelStoneAttr(Stone stone)
    {
        Defence -= stone.Defence;
        AttackMax -= stone.Attack;
        AttackMin -= stone.Attack;

        if (IsEquiped)
        {
            ReducePlayerAttrByStone(stone);
        }
    }

    private void AddStoneAttr(Stone stone)
    {
        Defence += stone.Defence;
        AttackMax += stone.Attack;
        AttackMin += stone.Attack;

        if (IsEquiped)
        {
            AddPlayerAttrByStone(stone);
        }
    }

    private void ReducePlayerAttrByStone(Stone stone)
    {
        UpdatePlayerAttrByStone(stone, false);
    }

    private void AddPlayerAttrByStone(Stone stone)
    {
        UpdatePlayerAttrByStone(stone,true);
    }

    /// <summary>
    /// A stone's attack goes to both physical and magic attack min and max, and its defence to both
    /// defences; sign is -1 on removal, which undoes an earlier add.
    /// </summary>
    private void UpdatePlayerAttrByStone(Stone stone,bool isAdd)
    {
        PlayerAttribute pAttr = null;
        switch (EquipedRoleType)
        {
            case PlayerType.WARRIOR:
                pAttr = GameInfoManager.Instance.Infos.W_Attribute;
                break;
            case PlayerType.WIZARD:
                pAttr = GameInfoManager.Instance.Infos.Wi_Attribute;
                break;
            case PlayerType.SUMMONER:
                pAttr = GameInfoManager.Instance.Infos.S_Attribute;
                break;
            case PlayerType.BOXER:
                pAttr = GameInfoManager.Instance.Infos.B_Attribute;
                break;
            default:
                break;
        }
        int sign = isAdd ? 1 : -1;
        pAttr.PhysicsDefence += sign * stone.Defence;
        pAttr.MagicDefence += sign * stone.Defence;
        pAttr.PhysicsAttackMin += sign * stone.Attack;
        pAttr.PhysicsAttackMax += sign * stone.Attack;
        pAttr.MagicAttackMin += sign * stone.Attack;
        pAttr.MagicAttackMax += sign * stone.Attack;
    }

    /// <summary>
    /// Counts filled slots and returns the count as text, for example "2" when two of three slots
    /// hold stones.
    /// </summary>
    internal string GetAddStoneCount()
    {
        int count = 0;
        for (int i = 0; i < Stones.Length; i++)
        {
            if (Stones[i] != null)
            {
                count += 1;
            }
        }
        return count.ToString();
    }
}
