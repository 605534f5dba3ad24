/*
 * Manages a character's active buffs. Adding a buff whose config id is already present releases
 * and replaces the old one. Tick advances every buff and releases and removes the finished ones,
 * while Clear releases them all. Setting Me also points every held buff at the new character.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffManager
{
	private Character _me;
	public List<Buff> allBuff = new List<Buff>();
	
	
	public Character Me
	{
		get
		{
			return _me;
		}
		set
		{
			_me = value;
			foreach(Buff buff in allBuff)
			{
				buff.Me = _me;
			}
		}
	}
	
	public void AddBuff(Buff buff)
	{
		Buff exist = BuffExist(buff);
		if (exist != null)
		{
			exist.Release();
			allBuff.Remove(exist);
		}
		if (buff.Me == null)
		{
			buff.Me = Me;
		}
		// Init runs only after Me is filled in, because Buff.Init reads it.
		buff.Init();
		allBuff.Add(buff);
	}

	public void AddBuff(DBC_BUFF_CFG buffCfg)
	{
		Buff newBuff = new Buff();
		newBuff.BuffCfg = buffCfg;
		AddBuff(newBuff);
	}
	
	public void AddBuff(int buffId)
	{
		DBC.COMMON_DBC db = DBSystem.CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_BUFF);
        DBC_BUFF_CFG buffCfg = db.Search_Index_EQU<DBC_BUFF_CFG>(buffId);
		AddBuff(buffCfg);
	}
	
	/// <summary>
	/// 判断buff是否已经存在
	/// </summary>
	/// <param name="newBuff"></param>
	/// <returns></returns>
	private Buff BuffExist(Buff newBuff)
	{
		foreach(Buff buff in allBuff)
		{
            if (buff.BuffCfg.id == newBuff.BuffCfg.id)
            {
				return buff;
			}
		}
		return null;
	}
	
	public bool BuffExist(int buffId)
	{
		foreach(Buff buff in allBuff)
		{
            if (buff.BuffCfg.id == buffId)
			{
				return true;
			}
		}
		return false;
	}
	
	public void Init()
	{
	}
	public void Tick()
	{
		for(int i=0; i<allBuff.Count; i++)
		{
			Buff buff = allBuff[i];
			buff.Tick();
			if (buff.Finish)
			{
				buff.Release();
				allBuff.RemoveAt(i); 
				// Steps back after RemoveAt so the next buff, which has moved to index i, is not
				// skipped.
				i--;
			}
		}
	}
	
    public void Release()
    {
		Clear();
	}
	
	//使用buff应用的加速度
	public float GetMoveSpeed()
	{
		float speed = Me.GetMoveSpeed();
		foreach(Buff buff in allBuff)
		{
			// Multipliers stack: two buffs with speedPer 0.5 turn a speed of 4 into 1.
			speed *= buff.BuffCfg.speedPer;
		}
		return speed;
	}
	
	
	public void Clear()
	{
		foreach(Buff buff in allBuff)
		{
			buff.Release();
		}
		allBuff.Clear();
	}
	
}
