/*
 * A timed status effect on a character, driven by BuffManager. Init starts the clock, sets the
 * configured animator flag and speed, attaches a particle, may grant invincibility and can tint
 * the skinned meshes. Tick applies a health change once per elapsed second until keepTime passes,
 * and Release undoes each setup step. Me and BuffCfg must be set before Init. For tinting, each
 * renderer's material is saved and _OrginalColor is set; Release puts the saved materials back and
 * sets that colour to white.
 */
using UnityEngine;

public class Buff
{
	public Character Me { get; set;}
	public float startTime;
	public float endTime;
	public DBC_BUFF_CFG BuffCfg {get;set;}
	private GameObject particleGo;
	private float costTime;
	private int lastMin;
	private int minCount;
	//是否执行完成
	public bool Finish {get; set; }
	
	private Color normalColor = Color.white;
	
	//渲染器
	private SkinnedMeshRenderer[] allRenders;
	
	//保存原有材质，且需要恢复
	private Material[] oldMaterials;
	
	
	public void Init()
	{
		startTime = TimeSystem.Instance.GetTimeNow();
		// endTime is a duration counted from startTime, not an absolute time, and CheckFinish
		// compares it with elapsed time.
		endTime = BuffCfg.keepTime;
		if (Me != null)
		{
		    if (Me.MyAnimator != null)
		    {
                if (!string.IsNullOrEmpty(this.BuffCfg.aniName))
                {
                    Me.MyAnimator.SetBool(BuffCfg.aniName, true);
                }
                Me.MyAnimator.speed = BuffCfg.animationSpeed;
            }
			GenerateParticle();
			if (BuffCfg.Invincible > 0)
			{
				Me.Invincible = true;
			}
			if (NeedChangeColor())
			{
				SaveOldMaterials();				
				ChangeColor(BuffCfg.changeColor);
			}
		}
	}
	
	private void GenerateParticle()
	{
		if (!string.IsNullOrEmpty(BuffCfg.particleName))
		{
			GameObject particleTmp = GameGoManager.Instance.GetParticleByName(BuffCfg.particleName);
			if (particleTmp != null)
			{
				particleGo = particleTmp;
				particleGo.SetActive(true);
				particleGo.transform.parent = Me.gameObject.transform;
				particleGo.transform.localPosition = new Vector3(0, Me.GetHeight(), 0);
			}
		}
	}
	
	public void Tick()
	{
		if(CheckFinish())
		{
			return;
		}
		// lastMin holds the last whole second reached. At 1.2 s it becomes 1 and one health change
		// is queued; at 2.05 s it becomes 2 and another is queued.
		if (costTime - lastMin >= 1.0f)
		{
			lastMin = (int)costTime;
			minCount++;
		}
		if (minCount > 0)
		{
			CallFuncPerMin();
			minCount--;
		}
		
	}
	
	private void CallFuncPerMin()
	{
		// changeHpPerMin is a fraction of max health applied each second: -0.05 on 200 max health
		// removes 10, and zero does nothing.
		float hp = Me.MaxHp * BuffCfg.changeHpPerMin;
		if (hp < 0)
		{
			Me.ReduceHp(-hp);
		}
		else if (hp > 0)
		{
			Me.AddHp(hp);
		}
	}
	
	private bool CheckFinish()
	{
		costTime = TimeSystem.Instance.GetTimeNow() - startTime;
        if (costTime >= endTime)
        {
            Finish = true;
        }
		return Finish;
	}

	
    public void Release()
	{
		Me.ApplyAttackSpeed();
		if(BuffCfg.Invincible > 0)
		{
			Me.Invincible = false;
		}
		if (!string.IsNullOrEmpty(BuffCfg.aniName)) {
            Me.MyAnimator.SetBool(BuffCfg.aniName, false);
        }
		if (particleGo != null)
		{
			GameObject.Destroy(particleGo);
		}
		if (NeedChangeColor())
		{
			ResetMaterials();
		}
	}
	
	#region 改变颜色
	/// <summary>
	/// 需要改变颜色？
	/// </summary>
	private bool NeedChangeColor()
	{
		return !string.IsNullOrEmpty(BuffCfg.changeColor);
	}
	
	/// <summary>
	/// 重置材质
	/// </summary>
	private void ResetMaterials()
	{
		for (int i = 0; i < allRenders.Length; i++)
		{
			allRenders[i].material = oldMaterials[i];
		}
		ChangeColor(normalColor);
	}
	
	private void SaveOldMaterials()
	{
		allRenders = Me.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (allRenders != null && allRenders.Length > 0)
		{
			oldMaterials = new Material[allRenders.Length];
			for (int i = 0; i < allRenders.Length; i++)
			{
				oldMaterials[i] = allRenders[i].material;
			}
		}
	}
	
	private void ChangeColor(Color newColor)
	{
		for (int i = 0; i < allRenders.Length; i++)
		{
			allRenders[i].material.SetColor("_OrginalColor", newColor);
		}
	}
	
	private void ChangeColor(string sColor)
	{
		string[] strColors = sColor.Split(',');
		// Expects "r,g,b" with values from 0 to 255, so "255,128,0" becomes roughly (1, 0.5, 0).
		Color c = new Color(System.Convert.ToSingle(strColors[0])/255, System.Convert.ToSingle(strColors[1])/255, System.Convert.ToSingle(strColors[2])/255);
		ChangeColor(c);
	}
	#endregion
}
