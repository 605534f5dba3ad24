/*
 * Describes one skill row and turns its coded columns into answers for combat code. hitBehavior
 * chooses the reaction: 0 hit fly, 1 hit back, 2 stun, 3 floating, 4 hit down, 5 delayed hit down.
 * breakAble, enableWeapon and enableWaveCamera count as true only when exactly 1. hitParam is text
 * that hitStrength and the delayed hit down methods split on commas, and GetParticle resolves
 * particleId through the database system.
 */
using System;
using UnityEngine;

public class DBC_SKILL_CFG
{
    public int    id;
	public string name;
	public string aniName;
	public int breakAble;
	public int enableWeapon;
	public float readyTime;
	public int particleId;
    public float lifeTime;
    public float yingZhiTime;
    public float range;
	public float dmgPhysics;
	public float dmgMagic;
	public float consumeHpOnce;
	public float consumeMpOnce;
	public float consumeHpPerMin;
	public float consumeMpPerMin;
	public int selfBufferIndex;
	public int buffIndex;
	public int hitBehavior;
	public string hitParam;
	public string moveForwardTime;
	public float moveForwardDistance;
	public string audioName;
	public int canChangeDir;
	public int enableWaveCamera;


    public bool IsHitFly()
    {
        return hitBehavior == 0;
    }

    public bool IsHitBack()
    {
        return hitBehavior == 1;
    }

    public bool isStun()
    {
        return hitBehavior == 2;
    }

    public bool EnableWeapon{
        get
        {
            return enableWeapon == 1;
        }
        set
        {

        }
    }

    public bool EnableBreak()
    {
        return breakAble == 1;
    }


    public bool IsFloating()
    {
        return hitBehavior == 3;
    }

    public bool IsHitDown()
    {
        return hitBehavior == 4;
    }

    /// <summary>
    /// An empty hitParam gives 0. For behaviour 5 the first comma-separated item is the strength;
    /// for any other behaviour the whole string must be a single number such as "2.5", otherwise
    /// Convert.ToSingle throws.
    /// </summary>
    public float hitStrength{
        get
        {
            if (string.IsNullOrEmpty(hitParam))
            {
                return 0;
            }
            if (!IsDelayHitDown())
            {
                return Convert.ToSingle(hitParam);
            }
            else
            {
                return GetDelayHitDownStrength();
            }
        }
        set
        {
            
        }
    }

    public bool IsDelayHitDown()
    {
        return hitBehavior == 5;
    }

    /// <summary>
    /// Both bounds are exclusive. With "3,0.2,0.6", 0.4 is inside but 0.6 is not; with two items
    /// such as "3,0.2", any time above 0.2 counts. A hitParam with fewer than two items throws
    /// IndexOutOfRangeException.
    /// </summary>
    internal bool InDelayHitDownTime(float costTime)
    {
        string[] param = hitParam.Split(',');
        if (param.Length == 3)
        {
            float min = Convert.ToSingle(param[1]);
            float max = Convert.ToSingle(param[2]);
            return costTime > min && costTime < max;
        }
        else
        {
            return costTime > Convert.ToSingle(param[1]);
        }
    }

    public float GetDelayHitDownStrength()
    {
        string[] param = hitParam.Split(',');
        return Convert.ToSingle(param[0]);
    }

    /// <summary>
    /// A particleId of -1 means the skill has no particle. Any other value triggers a lookup in the
    /// particle table on every call, with nothing cached.
    /// </summary>
    public DBC_PARTICLE GetParticle()
    {
        if (particleId == -1)
        {
            return null;
        }

        DBC.COMMON_DBC particleTable = DBSystem.CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_PARTICLE);

        return particleTable.Search_Index_EQU<DBC_PARTICLE>(particleId);
    }

    internal bool EnableWaveCamera()
    {
        return this.enableWaveCamera == 1;
    }
}
