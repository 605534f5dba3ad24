using DBC;
using DBSystem;
using UnityEngine;

// Dresses the blank Resources placeholders as the art would: a hero model carries
// its Player script, Animator, CharacterController, hand bones and a ragdoll bone; a weapon model
// its WeaponAttach and trigger collider tagged "Weapon"; the hero's objective arrow its particle
// system; a monster prefab its Monster script, Animator, NavMeshAgent, capsule, ragdoll bone and
// weapon; UIManager the in-level templates (Hud). Call after TestWorld.Boot() (the equipment and
// monster tables give the paths) and before the game instantiates them. Each returns the dressed
// placeholder.
public static class Dress
{
    // Every clothes model of the hero's class (the one worn is then dressed whatever it is), and
    // the class's weapons. Returns the default clothes' model.
    public static GameObject Hero(PlayerType type)
    {
        Hud();
        // The objective arrow that every hero carries is a particle system.
        GameObject guide = (GameObject)Resources.Load("Particles/States/DirectionGuide");
        if (guide.GetComponent<ParticleSystem>() == null) guide.AddComponent<ParticleSystem>();
        foreach (DBC_EQUIP cfg in CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP).Dicts.Values)
        {
            if (cfg.roleType != (int)type) continue;
            if (cfg.itemType == (int)ItemType.Clothes) HeroModel(cfg.modelName);
            else if (cfg.itemType == (int)ItemType.Weapon)
            {
                if (cfg.attachType == 2) { Weapon(cfg.modelName + "L"); Weapon(cfg.modelName + "R"); }
                else Weapon(cfg.modelName);
            }
        }
        // The default clothes are equipment 100 to 103 in PlayerType order (Utility.RoleDefaultClothes).
        DBC_EQUIP clothes = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP).Search_Index_EQU<DBC_EQUIP>(100 + (int)type);
        return HeroModel(clothes.modelName);
    }

    public static GameObject Monster(int monsterId)
    {
        Hud();
        string path = MonsterGenerator.Instance.getMonsterConfig(monsterId).prefabPath;
        GameObject go = (GameObject)Resources.Load(path);
        if (go.GetComponent<global::Monster>() != null) return go;
        go.AddComponent<global::Monster>();
        go.AddComponent<Animator>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<CapsuleCollider>();
        GameObject hips = Bone(go, "Bip01");
        hips.AddComponent<Rigidbody>();
        GameObject weapon = Bone(hips, "Weapon");
        weapon.AddComponent<WeaponAttach>();
        weapon.AddComponent<BoxCollider>();
        return go;
    }

    // The in-level templates that the scene's UIManager holds, when unset: a monster's HP bar and
    // the floating damage number. Hero and Monster call it.
    public static void Hud()
    {
        UIManager ui = UIManager.Instance;
        if (ui == null) return;
        if (ui.monsterHPTemplete == null)
        {
            ui.monsterHPTemplete = new GameObject("MonsterHp", true);
            ui.monsterHPTemplete.AddComponent<UISlider>();
        }
        if (ui.labelNormal == null)
        {
            ui.labelNormal = new GameObject("LabelNormal", true);
            ui.labelNormal.AddComponent<UILabel>();
        }
        if (ui.damageNumTemplete == null)
        {
            ui.damageNumTemplete = new GameObject("DamageNum", true);
            Bone(ui.damageNumTemplete, "Label").AddComponent<UILabel>();
        }
    }

    static GameObject HeroModel(string path)
    {
        GameObject go = (GameObject)Resources.Load(path);
        Player player = go.GetComponent<Player>();
        if (player != null) return go;
        player = go.AddComponent<Player>();
        go.AddComponent<Animator>();
        go.AddComponent<CharacterController>();
        GameObject hips = Bone(go, "Bip01");
        hips.AddComponent<Rigidbody>();
        player.root_LeftHand = Bone(hips, "L Hand");
        player.root_RightHand = Bone(hips, "R Hand");
        return go;
    }

    static void Weapon(string path)
    {
        GameObject go = (GameObject)Resources.Load(path);
        if (go.GetComponent<WeaponAttach>() != null) return;
        go.tag = "Weapon";
        go.AddComponent<WeaponAttach>();
        go.AddComponent<BoxCollider>().isTrigger = true;
    }

    static GameObject Bone(GameObject parent, string name)
    {
        GameObject bone = new GameObject(name, true);
        bone.transform.parent = parent.transform;
        return bone;
    }
}
