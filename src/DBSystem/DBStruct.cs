/*
 * Lists the configuration tables to load, each pairing a table id with its record type and
 * resource path, and reads text assets from Resources. It also holds the record classes for
 * monster spawns and monsters. A spawn record parses its comma-separated enemy list once and
 * reuses it for random picks. A monster record gets its stats from Initial, which reads an
 * attribute template and scales it by level.
 */
using System;

using DBSystem;
using UnityEngine;

public class DBStruct
{
    public DBStruct()
    {
    }



    /// <summary>
    /// 载入资源文件
    /// </summary>
    /// <param name="fileName">资源文件名</param>
    /// <returns></returns>
    public static string GetResources(string fileName) {
        // Resources.Load returns null for a missing path, and the as cast gives null for a
        // non-text asset, so both cases return an empty string, the same as an empty file.
        System.Object resource = Resources.Load(fileName);
        TextAsset textAsset = resource as TextAsset;
        if (textAsset != null) {
            return textAsset.text;
        }
        else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Each path is relative to a Resources folder and has no file extension, which is the form
    /// Resources.Load expects.
    /// </summary>
    public static _DATABASE_DEFINE[] s_dbToLoad = new _DATABASE_DEFINE[]{
		new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_SCENE_MONSTERS, typeof( DBC_SCENE_MONSTERS_CFG ), "Config/SceneMonster"),
		new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_MONSTER, typeof( DBC_MONSTER_CFG ), "Config/MonsterConfig"),
		new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_SKILL, typeof( DBC_SKILL_CFG ), "Config/SkillConfig"),
		new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_CAMERA, typeof( DBC_CAMERA_CFG ), "Config/CameraConfig"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_BUFF, typeof( DBC_BUFF_CFG ), "Config/BuffConfig"),
		new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_SCENECONFIG, typeof( DBC_SCENE_CONFIG ), "Config/SceneConfig"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_ATTRIBUTE_TEMPLATE, typeof( DBC_ATTRIBUTE_TEMPLATE ), "Config/AttributeTemplate"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_ANIMATION, typeof( DBC_Animation_config ), "Config/AnimationConfig"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_PARTICLE, typeof( DBC_PARTICLE ), "Config/ParticleCfg"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_EQUIP, typeof( DBC_EQUIP ), "Config/EquipCfg"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_STONE, typeof( DBC_STONE ), "Config/StoneCfg"),
		new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_PRELOAD, typeof( DBC_PRELOAD ), "Config/PreLoadCfg"),
        new _DATABASE_DEFINE( (int)DB_TABLE_STRUCT.TABLE_EQUIP_QUALITH, typeof( DBC_EQUIP_QUALITY ), "Config/EquipQuality"),
    };
} 

namespace DBSystem
{
    /// <summary>
    /// This is a struct, so copying an entry out of s_dbToLoad gives a separate value, and changing
    /// the copy leaves the array unchanged.
    /// </summary>
    public struct _DATABASE_DEFINE
    {
        public int StructEnum;
        public Type StructType;
        public string FileName;

        public _DATABASE_DEFINE(int StructEnum, Type StructType, string FileName)
        {
            this.StructEnum = StructEnum;
            this.StructType = StructType;
            this.FileName = FileName;
        }
    }


}


public class DBC_SCENE_MONSTERS_CFG {
    public int id;
    public int levelId;
    public int genType;
    public int waveId;
    public int waveTime;
    public string enemyId;
    public int level;
    public int mType;
    public int num;
    public string monsterPos;
    public float radius;

    /// <summary>
    /// Caches the parsed enemyId list and is filled on first use; later edits to enemyId are not
    /// picked up once it has been filled.
    /// </summary>
    private int[] enemyIds;

    public DBC_SCENE_MONSTERS_CFG() {
    }

    public bool IsAutoGenMonster() {
        return genType == 0;
    }

    /// <summary>
    /// Parses monsterPos exactly as MonsterPos does, so both methods return the same point.
    /// </summary>
    internal Vector3 ColliderPos() {
        return Utility.ParseVector3(monsterPos);
    }

    internal Vector3 MonsterPos() {
        return Utility.ParseVector3(monsterPos);
    }


    /// <summary>
    /// The integer overload of Random.Range excludes its upper bound, so for "3,7,9" the index is
    /// 0, 1 or 2. Split always returns at least one piece, so the array is never empty.
    /// </summary>
    public int GetRandomEnemyId() {
        GetAllEnemyIds();
        return enemyIds[UnityEngine.Random.Range(0, enemyIds.Length)];
    }

    public int[] GetAllEnemyIds() {
        // Parsing happens only while the cache is empty. A blank piece, as in "12,,15", makes
        // Convert.ToInt32 throw, and a null enemyId throws before Split runs. The cached array
        // itself is returned, so a caller that changes it changes later random picks.
        if (enemyIds == null || enemyIds.Length == 0) {
            string[] ids = enemyId.Split(',');
            enemyIds = new int[ids.Length];
            for (int i = 0; i < ids.Length; i++) {
                enemyIds[i] = Convert.ToInt32(ids[i]);
            }
        }
        return enemyIds;
    }
}

/// <summary>
/// monster config
/// </summary>
public class DBC_MONSTER_CFG {

    public int id;
    public string name;
    public string prefabPath;
    public string deadModel;
    public string idleName;
    public string runName;
    public string beHitName;
    public string deadName;
    public string beHitSound;
    public string deadSound;
    public int attributeId;
    public float moveSpeed;
    public float beHitTime;
    public int aiIndex;
    public int skill1;
    public int skill2;
    public int skill3;
    public int skill4;

    public DBC_MONSTER_CFG() {
    }

    public int HP {
        get;
        set;
    }

    public float PhysicsAttack {
        get;
        set;
    }

    public float PhysicsDefence {
        get;
        set;
    }

    public float MagicAttack {
        get;
        set;
    }

    public float MagicDefence {
        get;
        set;
    }

    public float MissRate {
        get;
        set;
    }

    public DBC_ATTRIBUTE_TEMPLATE Attribute {
        get;
        set;
    }

    public int Level {
        get;
        set;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initial(int level) {
        // Every stat below comes from this template at the given level, so all stats are 0 and
        // Attribute is null until Initial runs. Calling it again recomputes every stat. If GetHp
        // returns a fractional value, Convert.ToInt32 rounds to the nearest integer instead of
        // truncating.
        Attribute = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_ATTRIBUTE_TEMPLATE).Search_Index_EQU<DBC_ATTRIBUTE_TEMPLATE>(attributeId);
        Level = level;
        HP = Convert.ToInt32(Attribute.GetHp(Level));
        PhysicsAttack = Attribute.GetPhyAttack(Level);
        PhysicsDefence = Attribute.GetPhyDefence(Level);
        MagicAttack = Attribute.GetMagicAttack(Level);
        MagicDefence = Attribute.GetMagicDefence(Level);
        MissRate = Attribute.GetMissRate(Level);
    }
}
