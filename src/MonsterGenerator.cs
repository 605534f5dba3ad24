/*
 * Spawns and keeps every monster and puppet of a level. Initial registers GE_NEW_MONSTER, which
 * carries a scene-monster row id: the row's num monsters are spawned around its position at its
 * level, each a random one of its enemy ids, marked elite or boss by its mType; a boss pushes
 * GE_BOSSGENERATOR. A monster is the model of its monster config with the Monster script on it,
 * set up by Monster.Init. The queries serve the heroes' aiming, skills and puppets and the level's
 * end checks; the aiming queries see only living enemies. Update drops destroyed monsters
 * from the list. DestroyNPC only drops a monster from the list (its death state or its
 * owner destroys it); DestroyAllNPC and Clear destroy them all. FinishLevel starts the in-game
 * UI's end countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DBC;
using DBSystem;

public class MonsterGenerator
{
    private static readonly MonsterGenerator instance = new MonsterGenerator();

    public static MonsterGenerator Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Farthest distance at which a hero locks a monster in front of it.
    /// </summary>
    const float LockRange = 10f;

    List<Monster> allNpc = new List<Monster>();

    public void Initial()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_NEW_MONSTER, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_NEW_MONSTER)
        {
            COMMON_DBC dbc = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENE_MONSTERS);
            DBC_SCENE_MONSTERS_CFG cfg = dbc.Search_Index_EQU<DBC_SCENE_MONSTERS_CFG>(Convert.ToInt32(vParam[0]));
            GenMonsters(cfg);
        }
    }

    /// <summary>
    /// Monsters appear at random spots within the row's radius of its position.
    /// </summary>
    void GenMonsters(DBC_SCENE_MONSTERS_CFG cfg)
    {
        for (int i = 0; i < cfg.num; i++)
        {
            Vector3 pos = cfg.MonsterPos() + Utility.getRandomHorizonDir() * UnityEngine.Random.Range(0f, cfg.radius);
            Monster monster = newNPC(cfg.GetRandomEnemyId(), pos, AttackTargetType.PLAYER, cfg.level);
            monster.NewTypeEffect(cfg.mType);
            if (monster.IsBoss())
            {
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BOSSGENERATOR);
            }
        }
    }

    public Monster newNPC(int monsterId, Vector3 pos, AttackTargetType attackType, int level)
    {
        DBC_MONSTER_CFG cfg = getMonsterConfig(monsterId);
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(cfg.prefabPath), pos, Quaternion.identity) as GameObject;
        Monster monster = go.GetComponent<Monster>();
        monster.MonsterId = monsterId;
        monster.AttackTarget = attackType;
        monster.Init(level);
        allNpc.Add(monster);
        return monster;
    }

    public DBC_MONSTER_CFG getMonsterConfig(int monsterId)
    {
        COMMON_DBC dbc = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_MONSTER);
        return dbc.Search_Index_EQU<DBC_MONSTER_CFG>(monsterId);
    }

    public List<Monster> getAllNpc()
    {
        return allNpc;
    }

    public List<Monster> getPuppets(Character owner)
    {
        return allNpc.FindAll(m => m != null && m.BelongType == Monster.M_BelongType.Puppet && m.PuppetOwner == owner);
    }

    public List<Monster> getBetrayed(Character owner)
    {
        return allNpc.FindAll(m => m != null && m.BelongType == Monster.M_BelongType.Betrayed && m.PuppetOwner == owner);
    }

    bool IsLivingEnemy(Monster m)
    {
        return m != null && m.IsEnemy() && !m.IsDead();
    }

    public List<Monster> getRangeMonster(Vector3 pos, float range)
    {
        return allNpc.FindAll(m => IsLivingEnemy(m) && (m.getRealPosition() - pos).sqrMagnitude <= range * range);
    }

    public Monster getNearestMonster(Vector3 pos)
    {
        Monster nearest = null;
        float minDistance = float.MaxValue;
        foreach (Monster m in allNpc)
        {
            if (IsLivingEnemy(m))
            {
                float distance = (m.getRealPosition() - pos).sqrMagnitude;
                if (distance < minDistance)
                {
                    nearest = m;
                    minDistance = distance;
                }
            }
        }
        return nearest;
    }

    public Monster getRandomMonster(Vector3 pos, float range)
    {
        List<Monster> monsters = getRangeMonster(pos, range);
        if (monsters.Count == 0)
        {
            return null;
        }
        return monsters[UnityEngine.Random.Range(0, monsters.Count)];
    }

    /// <summary>
    /// The nearest living enemy within LockRange inside the sector of the given width (radians)
    /// around forward; null when there is none.
    /// </summary>
    public Monster findMonsterForAttack(Vector3 pos, Vector3 forward, float angle)
    {
        Monster best = null;
        float minDistance = LockRange * LockRange;
        foreach (Monster m in allNpc)
        {
            if (!IsLivingEnemy(m))
            {
                continue;
            }
            Vector3 dir = m.getRealPosition() - pos;
            dir.y = 0f;
            float distance = dir.sqrMagnitude;
            if (distance <= minDistance && Vector3.Angle(forward, dir) <= angle * Mathf.Rad2Deg / 2f)
            {
                best = m;
                minDistance = distance;
            }
        }
        return best;
    }

    public int CombinedMonsterNum()
    {
        return allNpc.FindAll(m => m != null && m.IsCombined).Count;
    }

    public void DestroyNPC(Monster npc)
    {
        if (npc.IsCombined)
        {
            DynamicCombineMonster.Instance.DelMonster(npc);
        }
        allNpc.Remove(npc);
    }

    public void DestroyAllNPC()
    {
        foreach (Monster m in allNpc.ToArray())
        {
            if (m != null)
            {
                m.Destroy();
            }
        }
        allNpc.Clear();
    }

    public void Clear()
    {
        DestroyAllNPC();
    }

    public void FinishLevel()
    {
        UI_InGameUI.Instance.CountDownFinish();
    }

    /// <summary>
    /// The monsters' commands and AI run in their own update (Character.BaseUpdate); this drops
    /// the monsters destroyed without DestroyNPC, for example with the scene.
    /// </summary>
    public void Update()
    {
        allNpc.RemoveAll(m => m == null);
    }
}
