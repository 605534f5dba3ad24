/*
 * One hero's stats and the four pieces of equipment he wears. The base values come from the
 * hero's row of the attribute template (keyed by his PlayerType) at his level; UpdateEquips adds
 * what the weapon, clothes, necklace and ring give, gems included, since a socketed gem raises its
 * equipment's attack and defence. Equipping marks the item as worn by this hero and takes the old
 * one of that slot off. Saved with GameBaseInfo, so all state is in public fields.
 */
using DBSystem;

/// <summary>
/// Stats are never adjusted in place: AsNew, ChangeEquip and UnLoadEquip each end in UpdateEquips,
/// which rebuilds every value from the template row at Level and then adds the worn pieces.
/// RoleType and Level must therefore be right before that call. CurrentHP and CurrentMP live apart
/// from their maxima; a recompute only lowers them, and only AsNew fills them.
/// </summary>
public class PlayerAttribute
{
    public PlayerType RoleType;
    public int Level;
    public int CurrentExp;
    public int MaxExp;

    public float HP;
    public float MP;
    public float CurrentHP;
    public float CurrentMP;
    public float PhysicsAttackMin;
    public float PhysicsAttackMax;
    public float MagicAttackMin;
    public float MagicAttackMax;
    public float PhysicsDefence;
    public float MagicDefence;
    public float HitRate;
    public float CriticalHitRate;
    public float CriticalHitTimes;
    public float MissRate;
    public float MoveSpeed;
    public float Stun;
    public float Fear;
    public float Burning;
    public float Slow;

    public Equipment Weapon;
    public Equipment Clothes;
    public Equipment Necklace;
    public Equipment Ring;

    public void AsNewWarrior()
    {
        AsNew(PlayerType.WARRIOR);
    }

    public void AsNewWizard()
    {
        AsNew(PlayerType.WIZARD);
    }

    public void AsNewSummoner()
    {
        AsNew(PlayerType.SUMMONER);
    }

    public void AsNewBoxer()
    {
        AsNew(PlayerType.BOXER);
    }

    private void AsNew(PlayerType type)
    {
        RoleType = type;
        Level = 1;
        // UpdateEquips fills HP and MP, so it must run before the current values copy them.
        UpdateEquips();
        CurrentHP = HP;
        CurrentMP = MP;
    }

    public void ChangeEquip(Equipment equip)
    {
        // An item of type Head matches no case, so no slot changes, yet it is still flagged as
        // worn by this hero.
        switch (equip.IType)
        {
            case ItemType.Weapon:
                TakeOff(Weapon);
                Weapon = equip;
                break;
            case ItemType.Clothes:
                TakeOff(Clothes);
                Clothes = equip;
                break;
            case ItemType.Necklace:
                TakeOff(Necklace);
                Necklace = equip;
                break;
            case ItemType.Ring:
                TakeOff(Ring);
                Ring = equip;
                break;
        }
        // The owner is the RoleType at this moment; TakeOff clears only the old item's worn flag,
        // not its EquipedRoleType.
        equip.IsEquiped = true;
        equip.EquipedRoleType = RoleType;
        UpdateEquips();
    }

    public void UnLoadEquip(Equipment equip)
    {
        // Slots are matched by reference; an item worn in no slot leaves its flags alone and skips
        // the recompute.
        if (Weapon == equip)
        {
            Weapon = null;
        }
        else if (Clothes == equip)
        {
            Clothes = null;
        }
        else if (Necklace == equip)
        {
            Necklace = null;
        }
        else if (Ring == equip)
        {
            Ring = null;
        }
        else
        {
            return;
        }
        equip.IsEquiped = false;
        UpdateEquips();
    }

    private void TakeOff(Equipment old)
    {
        if (old != null)
        {
            old.IsEquiped = false;
        }
    }

    public void UpdateEquips()
    {
        DBC_ATTRIBUTE_TEMPLATE cfg = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_ATTRIBUTE_TEMPLATE).Search_Index_EQU<DBC_ATTRIBUTE_TEMPLATE>((int)RoleType);
        MaxExp = cfg.GetLevelUpExp(Level);
        // HP and MP are kept as whole numbers even though the fields are floats.
        HP = System.Convert.ToInt32(cfg.GetHp(Level));
        MP = System.Convert.ToInt32(cfg.GetMp(Level));
        // The template gives one attack value per kind, so min and max start equal and only
        // equipment widens the range.
        PhysicsAttackMin = PhysicsAttackMax = cfg.GetPhyAttack(Level);
        MagicAttackMin = MagicAttackMax = cfg.GetMagicAttack(Level);
        PhysicsDefence = cfg.GetPhyDefence(Level);
        MagicDefence = cfg.GetMagicDefence(Level);
        HitRate = cfg.GetHitRate(Level);
        CriticalHitRate = cfg.GetCriticalHitRate(Level);
        CriticalHitTimes = cfg.GetCriticalHitTimes(Level);
        MissRate = cfg.GetMissRate(Level);
        MoveSpeed = cfg.GetMoveSpeed(Level);
        // Status chances come only from equipment, so they restart at zero before the pieces are
        // summed again.
        Stun = Fear = Burning = Slow = 0;

        AddEquip(Weapon);
        AddEquip(Clothes);
        AddEquip(Necklace);
        AddEquip(Ring);

        // Example: max HP 1200 with clothes giving 200 and current 1100; unloading the clothes
        // gives max 1000, so current drops to 1000. A raised maximum never raises the current
        // value.
        if (CurrentHP > HP)
        {
            CurrentHP = HP;
        }
        if (CurrentMP > MP)
        {
            CurrentMP = MP;
        }
    }

    /// <summary>
    /// Attack and defence come through the Get methods, the plain fields are added as stored;
    /// CriticalHitTimes and MoveSpeed come from the template alone.
    /// </summary>
    private void AddEquip(Equipment equip)
    {
        if (equip == null)
        {
            return;
        }
        HP += equip.Hp;
        MP += equip.Mp;
        PhysicsAttackMin += equip.GetPhyAttackMin();
        PhysicsAttackMax += equip.GetPhyAttackMax();
        MagicAttackMin += equip.GetMagAttackMin();
        MagicAttackMax += equip.GetMagAttackMax();
        PhysicsDefence += equip.GetPhyDefence();
        MagicDefence += equip.GetMagDefence();
        HitRate += equip.HitRate;
        CriticalHitRate += equip.CriHitRate;
        MissRate += equip.MissRate;
        Stun += equip.Stun;
        Fear += equip.Fear;
        Burning += equip.Burning;
        Slow += equip.Slow;
    }
}
