/*
 * Runs one monster in the game. Init looks up its stats and up to four skills by MonsterId at a
 * given level. It then sets up the nav agent, animator, weapons, floating HP bar, AI and buff
 * managers, help-call subscription and body-breaking component. Init has to finish before damage
 * or movement calls arrive, because those paths use MonsterConfig, mAgent and brokenSystem. Each
 * frame, Update refreshes the HP bar and lets the per-character hate table decay. Hits come in
 * through OnSkillEnter, which adds hate, applies damage through OnDamage, and then either starts
 * death or interrupts the AI with a hit-reaction state. Targeting picks the nearest character
 * whose hate is above a threshold, filtered by the AttackTarget faction; TurnPuppet and Betray
 * switch that faction so the monster fights other monsters.
 */
using System;
using System.Collections.Generic;
using DBSystem;
using UnityEngine;

public class Monster : Character 
{
    /// <summary>
    /// Set in initComponent. Ragdoll, knock-down, fly and floating handlers disable it so physics
    /// can move the body, and RePath, ReachAble and MoveForward re-enable it.
    /// </summary>
    NavMeshAgent mAgent;

    /// <summary>
    /// Faction this monster hunts. PLAYER makes IsEnemy true and enables rewards and help calls.
    /// MONSTER is set by TurnOnAttackMonster and changes how getHateAttackTarget filters its
    /// choice.
    /// </summary>
    AttackTargetType attackTarget;

    public NavMeshAgent Agent
    {
        get { return mAgent; }
        set { mAgent = value; }
    }

    public AttackTargetType AttackTarget
    {
        get { return attackTarget; }
		set { attackTarget = value; }
    }

    public int MonsterId{get;set;}

    public DBC_MONSTER_CFG MonsterConfig{set;get;}

    public DBC_AI_CFG AiConfig { set; get; }

    /// <summary>
    /// Filled by readMonsterSkillData only for configured ids whose lookup succeeds, otherwise left
    /// null. GetAttackableSkill unlocks Skill2 to Skill4 only as HP drops.
    /// </summary>
    public DBC_SKILL_CFG Skill1{set;get;}
    public DBC_SKILL_CFG Skill2{set;get;}
    public DBC_SKILL_CFG Skill3{set;get;}
    public DBC_SKILL_CFG Skill4{set;get;}

    /// <summary>
    /// Starts at MonsterConfig.HP in readMonsterData and is lowered by OnDamage. Nothing clamps it,
    /// so it can go below zero.
    /// </summary>
    float mCurrentHP;

    public override float CurrentHP
    {
        get
        {
            return mCurrentHP;
        }
        set
        {
            mCurrentHP = value;
        }
    }

    public override float MaxHp
    {
        get {
           // Reads the config's HP after MonsterConfig.Initial(Level) has run, so it is valid only
           // after Init.
           return MonsterConfig.HP;
        }
    }

 
    float mCurrentMP;
    public override float CurrentMP
    {
        get
        {
            return mCurrentMP;
        }
        set
        {
            mCurrentMP = value;
        }
    }

    Character mPuppetOwner;

    public Character PuppetOwner {

        get {
            return mPuppetOwner;
        }
        set {
            mPuppetOwner = value;
        }
    }

    public bool IsCombined { get; set; }

    public UISlider UI_Hp{set;get;}

    /// <summary>
    /// ShowHp sets showUI and showStartTime. UpdateUi hides the bar once MaxShowTime seconds of
    /// TimeSystem time have passed, so every new hit restarts the one-second window.
    /// </summary>
    bool showUI = false;
    float showStartTime = 0;
	const float MaxShowTime = 1f;
	/// <summary>
	/// Once BeHitCount reaches this value, each further breaking hit has a 10% chance to reset the
	/// count and make the monster invincible instead of playing a reaction.
	/// </summary>
	private const int BeHitMaxTimes = 3;

	/// <summary>
	/// IsPuppet treats both Puppet and Betrayed as puppets; None is the default for a normal
	/// monster.
	/// </summary>
	public enum M_BelongType
	{
		None = 0,
		Puppet = 1,
		Betrayed = 2,
	}

	/// <summary>
	/// Values compared against M_Type by NewTypeEffect, IsBoss and IsJingYing.
	/// </summary>
	public const int Type_JingYing = 1;
	public const int Type_Boss = 2;

	[HideInInspector]
	public M_BelongType BelongType = M_BelongType.None;

    BrokenBody brokenSystem;

    /// <summary>
    /// Level is assigned first because readMonsterData passes it to MonsterConfig.Initial.
    /// InitBrokenSystem runs last, so brokenSystem stays null until Init returns, and OnDamage,
    /// HitBright and CutHead rely on it.
    /// </summary>
    public void Init(int lv)
    {
        Level = lv;
        base.Init();
        initComponent();
        InitMonsterInfos();
        this.InitHpSlider();
        InitManager();
        RegisterEvents();
        InitBrokenSystem();
    }

    void InitHpSlider()
    {  
        // The bar is a separate object under the UI root that follows HpTarget. The instance id
        // makes its name unique, and the bar stays hidden until ShowHp. Because it lives outside
        // the monster, Destroy removes it explicitly.
        GameObject go = Instantiate(UIManager.Instance.GetMonsterHPTemplete(),Vector3.zero,Quaternion.identity) as GameObject;
        go.transform.parent = UIManager.Instance.allUIRoot.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.AddComponent<UIFollowTarget>().target = this.HpTarget.transform;
        go.name = "Hp_" + GetInstanceID();
        UI_Hp = go.GetComponent<UISlider>();
        UI_Hp.gameObject.SetActive(false);
    }

    void initComponent()
    {
        mAgent = GetComponent<NavMeshAgent>();
        if(null == mAgent)
        {
             LogManager.LogWarning("Can not get NavMeshAgent");
        }

        // The cast result is used without a check, so the collider must be a CapsuleCollider. The
        // agent radius is kept 0.1 smaller than the capsule.
        CapsuleCollider capsule = collider as CapsuleCollider;
        mAgent.radius = capsule.radius - 0.1f;

        mAnimator = gameObject.GetComponent<Animator>();
        if (null == mAnimator)
        {
            LogManager.LogError("找不到Animator");
        }
        else {
            // With root motion off, animations do not move the transform and position comes from
            // the agent. AlwaysAnimate keeps the animator running off-screen.
            mAnimator.applyRootMotion = false;
            mAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
           
        //武器的tag设置为武器
        foreach (WeaponAttach wa in mWeaponList)
		{
            if (null == wa)
            {
                continue;
            }
			// Each weapon gets the Weapon tag and a trigger collider, so it reports overlaps
			// without physically pushing anything, and each gets this monster as its Owner.
			wa.tag = "Weapon";
            if (wa.collider != null)
            {
                wa.collider.isTrigger = true;
            }
			wa.Owner = this;
		}
    }


    // Update is called once per frame
    void Update()
    {
        // Nothing below runs on frames where BaseUpdate returns false. Dropping is checked only
        // while being hit back and not OutOfControl.
        if (BaseUpdate())
        {
			if(!OutOfControl && IsHitBack)
			{
				checkDropping();
			}
			UpdateUi();
			UpdateHateValue(TimeSystem.Instance.GetDeltaTime());
        }
    }

    public void RegisterEvents(){
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_M_ASK4HELP,HandlerEvents);
    }
	
	public void UnRegisterEvents()
    {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_M_ASK4HELP, HandlerEvents);
    }

	/// <summary>
	/// Handles GE_M_ASK4HELP, whose parameters are x, z and radius as pushed by AskForHelp and
	/// delivered as strings. If the object is gone, the handler unregisters itself and stops.
	/// </summary>
	public void HandlerEvents(GAME_EVENT_ID gameEventId, List<String> vParam ){
		Debug.Log("event:" + gameEventId);
		if(null == gameObject || null == transform){
			UnRegisterEvents();
			return;
		}
		// Only enemies respond. The range test is a square, not a circle: with a call from (0,0)
		// at radius 5, a monster at (4,-3) passes both axis checks and adds 5 hate toward the
		// current player.
		if(gameEventId == GAME_EVENT_ID.GE_M_ASK4HELP && IsEnemy())
		{
			float x = System.Convert.ToSingle(vParam[0]);
			float z = System.Convert.ToSingle(vParam[1]);
			float r = System.Convert.ToSingle(vParam[2]);
			if(Math.Abs(x - transform.position.x) <= r)
			{
				if(Math.Abs(z - transform.position.z) <= r)
				{
					addHateValue(PlayerManager.Instance.CurrentPlayer, 5f);
				}
			}
		}
    }

    void InitManager()
    {
        // Both managers receive this monster before aiManager.Init runs.
        aiManager.Me = this;
        aiManager.AutoCommand = true;
        aiManager.Init();
		buffManager.Me = this;
    }

    void InitMonsterInfos()
    {
        readMonsterData();
        readMonsterSkillData();
    }

    void readMonsterData()
    {
        //读取身体属性数据
        DBC.COMMON_DBC db = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_MONSTER);
        // MonsterId must be set before Init. After Initial(Level) scales nothing shown here,
        // CurrentHP is set to the configured HP, so the monster starts at full health.
        MonsterConfig = db.Search_Index_EQU<DBC_MONSTER_CFG>(MonsterId);
        MonsterConfig.Initial(Level);
        CurrentHP = MonsterConfig.HP;
    }

    void readMonsterSkillData()
    {
        allSkills = new List<DBC_SKILL_CFG>();
        DBC.COMMON_DBC dbSkill = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL);
        // A slot is skipped when its id equals SkillType.NoMove or when the lookup returns null.
        // allSkills keeps the found skills in slot order.
        if (MonsterConfig.skill1 != (int)SkillType.NoMove)
        {
            DBC_SKILL_CFG skill = dbSkill.Search_Index_EQU<DBC_SKILL_CFG>(MonsterConfig.skill1);
            if (skill != null)
            {
                allSkills.Add(skill);
                Skill1 = skill;
            }
        }

        if (MonsterConfig.skill2 != (int)SkillType.NoMove)
        {
            DBC_SKILL_CFG skill = dbSkill.Search_Index_EQU<DBC_SKILL_CFG>(MonsterConfig.skill2);
            if (skill != null)
            {
                allSkills.Add(skill);
                Skill2 = skill;
            }
        }

        if (MonsterConfig.skill3 != (int)SkillType.NoMove)
        {
            DBC_SKILL_CFG skill = dbSkill.Search_Index_EQU<DBC_SKILL_CFG>(MonsterConfig.skill3);
            if (skill != null)
            {
                Skill3 = skill;
                allSkills.Add(skill);
            }
        }

        if (MonsterConfig.skill4 != (int)SkillType.NoMove)
        {
            DBC_SKILL_CFG skill = dbSkill.Search_Index_EQU<DBC_SKILL_CFG>(MonsterConfig.skill4);
            if (skill != null)
            {
                Skill4 = skill;
                allSkills.Add(skill);
            }
        }
    }
    
    #region 技能

     /// <summary>
     /// Only Skill1 and Skill2 are considered. If exactly one exists it is returned, if both exist
     /// each has a 50% chance, and if neither exists the result is null.
     /// </summary>
     public DBC_SKILL_CFG getRandomSkill()
    {
        if(Skill1 != null && Skill2 == null)
        {
            return Skill1;
        }

        if(Skill1 ==null && Skill2 != null)
        {
            return Skill2;
        }

        if(Skill1 != null && Skill2 != null)
        {
            return Utility.Probability(0.5f)?Skill1:Skill2;
        }

        return null;
    }
    #endregion

    public override void enableRagdoll(bool enable)
    {
        base.enableRagdoll(enable);
		// The HP bar is hidden when the ragdoll is switched off.
		if (!enable)
		{
            HideHp();
		}
    }

    /// <summary>
    /// 更新UI
    /// </summary>
    void UpdateUi()
    {
        if (showUI)
        {
            // The bar shows current over configured HP, for example 30 of 120 gives 0.25.
            UI_Hp.value = CurrentHP / MonsterConfig.HP;

			if(TimeSystem.Instance.GetTimeNow() - showStartTime >= MaxShowTime)
			{
				HideHp();
			}
        }
    }

    public void ShowHp()
    {
        // Skipped when there is no bar or HP is already negative. Otherwise the bar is shown and
        // its timer restarted.
        if(null == UI_Hp || CurrentHP < 0)
        {
            return;
        }
        UI_Hp.gameObject.SetActive(true);
        showUI = true;
        showStartTime = TimeSystem.Instance.GetTimeNow();
    }

    public void HideHp()
    {
        if(null == UI_Hp)
        {
            return;
        }
        showUI = false;
        UI_Hp.gameObject.SetActive(false);
    }

    #region 控制怪物如何移动和停止移动

    /// <summary>
    /// Without an explicit range, the monster stops 0.9 units from the target.
    /// </summary>
    public override void RePath(Vector3 target)
    {
        RePath(target, 1);
    }

	public override void RePath(Vector3 target, float maxAttackDistance)
    {
        mAgent.enabled = true;
        mAgent.destination = target;
        // Stopping 0.1 short of the attack range halts the agent just inside reach. Speed is
        // recomputed on every call through GetCalcMoveSpeed.
        mAgent.stoppingDistance = maxAttackDistance - 0.1f;
        mAgent.speed = GetCalcMoveSpeed();

		PlayAnimRun();
    }

    public bool ReachAble(Vector3 targetPos)
    {
        // The agent is enabled before CalculatePath runs; the computed path itself is thrown away
        // and only the found/not-found result is returned.
        mAgent.enabled = true;
        NavMeshPath path = new NavMeshPath();
        return mAgent.CalculatePath(targetPos, path);
    }

    public override void StopMove()
    {
        // Stop is called only on an enabled agent because Unity does not allow stopping an
        // inactive one. The run animation is stopped either way.
        if (mAgent.enabled)
        {
            mAgent.Stop();
        }
		StopAnimRun();
    }

    public void FaceToTarget()
    {
        Character target = GetTarget();
        if (null != target)
        {
            FaceTo(target.getRealPosition());
        }
    }
    #endregion

    #region 攻击

    public override void Attack(Character target, DBC_SKILL_CFG skillInfo)
    {
		base.Attack(target, skillInfo);
        // Restarts the current animator state from time zero so repeated attacks replay from the
        // start, then turns toward the hate target.
        mAnimator.ForceStateNormalizedTime(0);
        FaceToTarget();
	}

    public override void StopAttack(DBC_SKILL_CFG skillInfo)
    {
        base.StopAttack(skillInfo);
    }

    public override void MoveForward(float distance)
    {
        mAgent.enabled = true;
        // Moves the agent relative to its current spot along its facing, keeping the motion on the
        // navmesh.
        mAgent.Move(transform.forward * distance);
    }

    #endregion

    #region 自身被击

    public override void OnSkillEnter(DBC_SKILL_CFG skillCfg, Character skillSource,Vector3 enterPos)
    {
        // Hits on a dead monster are ignored entirely. Every other hit first adds 10 hate toward
        // its source.
        if (IsDead())
        {
            return;
        }

        addHateValue(skillSource);

		Player srcPlayer = skillSource as Player;
		// Player hits shake the camera and slow time unless bullet time is already playing, and
		// they always flash the body.
		if (null != srcPlayer)
        {
            if (!BulletTimeSystem.Instance.IsPlaying)
            {
                SceneCamera.Instance.shake();
            }
            HitBright();

            if (!BulletTimeSystem.Instance.IsPlaying)
            {
                PlayerManager.Instance.CurrentPlayer.SlowTimeByHit();
            }
        }

        bool bIsMiss = false;
        // A null source never misses. On a miss, damage is skipped, but the sound, effect and hit
        // reaction below still run.
        if (skillSource != null && !CanHit(skillSource.GetHitRate()))
        {
            bIsMiss = true;
            ShowText("Miss", Color.green);
        }

        PlayAudioBeHit();
        GameGoManager.Instance.GenerateBeHitEffect(getEffectParentTransform());
        //处于防御状态
        bool bBeDefence = aiManager.GetCurrentCmd() is CommandDefence;

        // An invincible monster still plays the hit sound and effect but gets no damage, death
        // check or reaction.
        if(Invincible)
        {
            return;
        }

        if(!bBeDefence && !bIsMiss && !Invincible)
        {
            //基础伤害计算
            DamageType dmgType;
            float baseDamage = CalcDamage(skillCfg, skillSource, out dmgType);

			// A player source counts toward the combo system. A buffIndex of zero or more also
			// applies that buff; negative values add none.
			OnDamage(baseDamage, dmgType);

			if (null != srcPlayer)
            {
                DoubleHitSystem.Instance.NewHit();
            }

			//buff
			if (skillCfg.buffIndex >= 0)
			{
				buffManager.AddBuff(skillCfg.buffIndex);
			}
			
        }

        // This runs even when damage was skipped, so a monster already at zero HP dies on any hit.
        // Floating doubles the strength, for example 40 becomes 80. Hit-fly skills force HIT_FLY;
        // otherwise the current player's weapon behaviour is used.
        if (CurrentHP <= 0)
        {
			float hitStrength = skillCfg.hitStrength;
			if(isFloating)
			{
				hitStrength *= 2;
			}

			int hitBehavior = skillCfg.IsHitFly() ? (int)HitBehaviorEnum.HIT_FLY : PlayerManager.Instance.GetWeaponHitBehavior();
			OnDeath(hitBehavior, enterPos, hitStrength);
         
        }
        else
        {
            // Skills that do not break leave the monster's current action untouched.
            if(!skillCfg.EnableBreak())
            {
                return;
            }

            if(BeHitCount >= BeHitMaxTimes && Utility.Probability(0.1f) && !BulletTimeSystem.Instance.IsPlaying)
            {
                BeHitCount = 0;
                Utility.TurnInvincible(this);
                return;
            }

            // Reactions are chosen in priority order. An active CommandState absorbs the hit
            // first. Hit-fly only logs an error. Then come hit-down, delayed hit-down (only if the
            // source allows it), hit-back, stun, floating, and finally a plain BeHitState.
            if(aiManager.GetCurrentCmd() is CommandState)
            {
                CommandState state = aiManager.GetCurrentCmd() as CommandState;
                state.BeHit();
            }
            else if(skillCfg.IsHitFly())
            {
                LogManager.LogError("直接击飞已经弃用，采用击倒后真实碰撞击飞。");
            }
            else if(skillCfg.IsHitDown())
            {
                HitDown hitDown = new HitDown(this);
                aiManager.BreakWithState(hitDown);
            }
            else if(skillCfg.IsDelayHitDown() && skillSource != null && skillSource.TriggerDelayHitDown())
            {
                HitDown hitDown = new HitDown(this);
                aiManager.BreakWithState(hitDown);
            }
            else if (skillCfg.IsHitBack())
            {
				// Skill strength is scaled by 0.01, so a hitStrength of 200 pushes back with
				// strength 2.
				HitBackState back = new HitBackState(this, MonsterConfig.beHitTime, enterPos, skillCfg.hitStrength * 0.01f);
				aiManager.BreakWithState(back);
            }
            else if(skillCfg.isStun())
            {
                StunState state = new StunState(this, StunState.DEFAULT_TIME);
                aiManager.BreakWithState(state);
            }
            else if(skillCfg.IsFloating())
            {
                Floating floating = new Floating(this);
                aiManager.BreakWithState(floating);
            }
            else
            {
                // A player source may upgrade the plain reaction to stun or fear. Burning and slow
                // keep BeHitState and add a buff.
                BaseCharacterState state = new BeHitState(this, MonsterConfig.beHitTime);
                if(null != srcPlayer)
                {
                    DamageType extraHitType = srcPlayer.ExtraHitState(Level);
                    switch (extraHitType)
                    {
                        case DamageType.Stun:
                            state = new StunState(this, StunState.DEFAULT_TIME);
                            break;
                        case DamageType.Fear:
                            state = new FearState(this, skillSource, FearState.DEFAULT_TIME);
                            break;
                        case DamageType.Burning:
                            buffManager.AddBuff((int)BufferId.BURNING);
                            break;
                       case DamageType.Slow:
                            buffManager.AddBuff((int)BufferId.SLOW);
                            break;
                        default:
                            break;
                    }
                }
                //防御状态
                if(bBeDefence)
				{
					// In defence the chosen state is discarded and the hit is only recorded on the
					// defence command.
					CommandDefence defence = aiManager.GetCurrentCmd() as CommandDefence;
					defence.AddBeHit(skillSource);
				}
                else{
                    aiManager.BreakWithState(state);
                }
            }
        }

       
    }

    protected override void OnDeath(int hitBehavior, Vector3 forcePos, float hitStrength)
    {
		// hasDeath makes sure only one DeathState is created when more hits land before the
		// monster is removed.
		if(hasDeath)
		{
			return;
		}

        hasDeath = true;
		DeathState death = new DeathState(this, DeathState.DEFAULT_TIME, hitBehavior, forcePos, hitStrength);
		aiManager.BreakWithState(death);
    }

	bool hasDeath;

    #endregion

    #region 自身死亡
    public void CheckReward()
    {
    
        // Only monsters hunting the player grant rewards, so puppets and betrayed monsters give
        // none.
        if (IsEnemy())
        {
            //加经验
            AddExp();
            //加入金币和装备判定
            BonusSystem.Instance.GenReward(this);
        }
    }

    void AddExp()
    {
    }
    #endregion


    #region 自身血量改变
    int beHitTimes = 0;
    float hateValue = 0f;

    public override void OnDamage(float damage, DamageType dmgType)
    {
        base.OnDamage(damage, dmgType);
        
        // Convert.ToInt32 rounds half to even, so 12.5 becomes 12 and 13.5 becomes 14. The rounded
        // value is both shown and subtracted.
        int realDamage = Convert.ToInt32(damage);
        string text = GetShowDmgText(realDamage, dmgType);
        ShowText(text, Color.white);
        CurrentHP -= realDamage;
   
		float hpRatio = CurrentHP / MaxHp;
        ShowHp();
        if(Utility.Probability(0.1f))
        {
            Utility.generateRandomBlood(getRealPosition());
        }

        // Below half HP, every hit sends a radius-5 help call, pulling nearby enemies toward the
        // player.
        if(hpRatio < 0.5f)
        {
            AskForHelp();
        }


        if(!OutOfControl)
        {
            // Body breaking is driven by the remaining HP ratio and the config level, but only
            // while the monster is not OutOfControl.
            brokenSystem.BrokenByHp(hpRatio, MonsterConfig.Level);
        }
    }

    string GetShowDmgText(int damage, DamageType dmgType)
    {
        // A plain hit reads like "-37". A critical hit gets the localized UI_107 text in front.
        string text = "-" + damage;
        switch (dmgType)
        {
            case DamageType.CirticalHit:
                text = Utility.I18NText("UI_107") + text;
                break;
            default:
                break;
        }

        return text;
    }

    void CheckPlayerTips()
    {
       
    }
    #endregion

    #region 仇恨不同
    public void AskForHelp(int distance)
    {
		// Pushes position x, z and radius; HandlerEvents in each subscribed monster parses them
		// back from strings.
		CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_M_ASK4HELP,transform.position.x, transform.position.z, distance);
    }

    public void AskForHelp()
    {
        AskForHelp(5);
    }
    
    public void AskDeadHelp()
    {
        // Unsubscribing first means this monster no longer reacts to the wider radius-15 call it
        // is about to send.
        UnRegisterEvents();
        AskForHelp(15);
    }

    /// <summary>
    /// 添加仇恨值
    /// </summary>
    /// <param name="character"></param>
    void addHateValue(Character character)
    {
        addHateValue(character, 10);
    }

    /// <summary>
    /// A null character is ignored. Otherwise hate accumulates, so two default hits give 20.
    /// </summary>
    void addHateValue(Character character, float value)
    {
        if(null == character)
        {
            return;
        }

        if (mHateValueList.ContainsKey(character))
        {
            mHateValueList[character] += value;
        }
        else
        {
            mHateValueList[character] = value;
        }
    }

	/// <summary>
	/// 强制锁定仇恨对象一段时间
	/// </summary>
	/// <param name="character"></param>
	public void LockTargetForAWhile(Character character)
	{
		// Adds 15 hate, enough to stay above the 0.5 choice threshold for about 14.5 seconds of
		// decay.
		addHateValue(character, 15);
	}
	
	static float HATE_VALUE_FOR_CHANGE = 0.5f;
    void UpdateHateValue(float deltaTime)
    {
		// The keys are copied because assigning dictionary values while enumerating it is not
		// allowed.
		List<Character> list = new List<Character>(mHateValueList.Keys);
		foreach(Character character in list)
		{
			if(character != null)
			{
				// Positive hate drops by one per second of game time and may end slightly below
				// zero. Entries are never removed here; a 10-point entry stops counting for
				// targeting after about 9.5 seconds.
				float value = mHateValueList[character];
				if(value > 0)
				{
					mHateValueList[character] -= deltaTime;
				}
			}
		}
    }

    Dictionary<Character,float> mHateValueList= new Dictionary<Character,float>();

    public Character getHateAttackTarget()
    {
        Character target = null;
        // The nearest qualifying character wins by squared distance, which avoids a square root.
        // The starting limit of 100000 equals about 316 units.
        float minDistance = 100000;
        // find the closest target.
        foreach (KeyValuePair<Character, float> pair in mHateValueList)
        {
            if (null != pair.Key && pair.Value > HATE_VALUE_FOR_CHANGE)
            {
                //计算距离
                float distance = (pair.Key.transform.position - this.transform.position).sqrMagnitude;
                if (distance < minDistance)
                {
                    target = pair.Key;
                    minDistance = distance;
                }
            }
        }

        //如果优先级别是怪物，但仇恨第一是player, 说明这只怪物要反水啦。
	    if(AttackTarget == AttackTargetType.MONSTER)
	    {
		    if(target == PlayerManager.Instance.CurrentPlayer)
		    {
                return null;
            }

            Monster targetM = target as Monster;
            if (null != targetM)
            {
                if (targetM.AttackTarget == AttackTarget)
                {
                    return null;
                }
            } 
	    }

        return target;
    }

    #endregion
    #region 得到自身的攻击目标

    public override Character GetTarget()
    {
        // Dead characters are filtered out, so callers get either a live hate target or null.
        Character attackTarget = getHateAttackTarget();
       
        if (null != attackTarget && !attackTarget.IsDead() )
        {
            return attackTarget;
        }
        return null;
    }

    public Character GetOriginalTarget()
    {
        // A monster-hunting monster gets a random monster within 5 units of itself.
        switch (AttackTarget)
        {
            case AttackTargetType.TOWER:
                return Tower.Instance;
            case AttackTargetType.PLAYER:
                return PlayerManager.Instance.CurrentPlayer;
            case AttackTargetType.MONSTER:
                {
                    return MonsterGenerator.Instance.getRandomMonster(transform.position, 5f);
                }
            default:
                return null;
        }
    }
    #endregion

    public override void Destroy()
    {
        //父类取消系统回调
        Release();
        // Unsubscribing before destruction keeps help calls from reaching a destroyed object. The
        // separately parented HP bar and the broken body are then removed before the monster
        // itself.
        UnRegisterEvents();

        if(UI_Hp != null)
        {
            UI_Hp.gameObject.SetActive(false);
            GameObject.Destroy(UI_Hp.gameObject);
        }
        DestroyBrokenBody();
        GameObject.Destroy(gameObject);
    }

    public override void BeFly(Vector3 pos, float impulse)
    {
        base.BeFly(pos, impulse);
        // The agent is disabled while physics moves the body; RestoreRagdoll and StopFloating turn
        // it back on.
        mAgent.enabled = false;
		HideTypeEffect();
    }

	public override void HitDown()
	{
		base.HitDown ();
        mAgent.enabled = false;
		HideTypeEffect();
	}

	public override void RestoreRagdoll()
	{
		base.RestoreRagdoll();
        mAgent.enabled = true;
		ShowTypeEffect();
	}

	public override void StartFloating()
	{
		base.StartFloating ();
		mAgent.enabled = false;
	}

	public override void StopFloating()
	{
		base.StopFloating ();
		mAgent.enabled = true;
	}

    public void TurnPuppet()
    {
		// TurnPuppet and Betray both switch the monster to attacking monsters. Betray also marks
		// it Betrayed, adds a marker effect and pushes GE_MONSTER_DEAD.
		BelongType = M_BelongType.Puppet;
		TurnOnAttackMonster();
    }

	public bool IsPuppet()
	{
		return (BelongType == M_BelongType.Puppet || BelongType == M_BelongType.Betrayed);
	}

	public void Betray()
	{
		TurnOnAttackMonster();
		BelongType = M_BelongType.Betrayed;
		addBetrayEffect();
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_MONSTER_DEAD);
	}

	//转换成攻击怪物的。
	void TurnOnAttackMonster()
	{
		AttackTarget = AttackTargetType.MONSTER;

		// Moving the whole hierarchy to the player layer puts it on the player's side for
		// collisions. Weapons go to AttackMonster, old hate is cleared so it stops chasing the
		// player, and the AI is swapped for AiPuppet.
		Transform[] allTrans = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in allTrans)
		{
			child.gameObject.layer = LayerManager.PlayerLayer;
		}
		
		gameObject.layer = LayerManager.PlayerLayer;
		
		foreach(WeaponAttach wa in mWeaponList)
		{
			if( null != wa)
			{
				wa.gameObject.layer = LayerManager.AttackMonster;
			}
		}

		mHateValueList.Clear();

		aiManager.ChangeAI(new AiPuppet());
	}

	void addBetrayEffect()
	{
		GameObject go = GameGoManager.Instance.GenerateEffect("zhs_Ce_Fan_Tag", transform, Vector3.zero, -1);
		// The marker is raised 0.2 above the body height, using the capsule's height or else the
		// collider's bounds. For example, a capsule 2 high with the effect spawned at y 0 gives y
		// 2.2.
		float y = 0.2f;
		CapsuleCollider capsule = collider as CapsuleCollider;
        if (null != capsule)
        {
            y += capsule.height;
        }
        else
        {
            y += collider.bounds.size.y;
        }
		y += go.transform.position.y;
		go.transform.position = new Vector3(go.transform.position.x, y, go.transform.position.z);
	}

    public bool IsEnemy()
    {
        return AttackTarget == AttackTargetType.PLAYER;
    }

    public void OnPlayerChange(Character origPlayer, Character newPlayer)
    {
        // Hate held toward the replaced player moves to the new one unchanged, and a puppet owned
        // by the old player switches owner.
        bool found = false;
        float hate = 0;
        foreach (Character key in mHateValueList.Keys)
        {
            if (key == origPlayer)
            {
                found = true; 
                hate = mHateValueList[key];
                break;
            }
        }

        if (found)
        {
            mHateValueList.Remove(origPlayer);
            mHateValueList.Add(newPlayer, hate);
        }

        if(origPlayer == PuppetOwner)
        {
            PuppetOwner = newPlayer;
        }
    }


    #region 监听属性变化

    public override float GetMoveSpeed()
    {
        return MonsterConfig.moveSpeed;
    }

    public override float GetPhysicsAttack()
    {
        return MonsterConfig.PhysicsAttack;
    }

    public override float GetMagicAttack()
    {
        return MonsterConfig.MagicAttack;
    }

    public override float GetPhysicsDefence()
    {
        return MonsterConfig.PhysicsDefence;
    }

    public override float GetMagicDefence()
    {
        return MonsterConfig.MagicDefence;
    }
    #endregion

    #region 监听自身的信息
    internal float GetCurrHpPer()
    {
        return CurrentHP/MonsterConfig.HP;
    }
    #endregion

    #region 命中率和闪避率
    public override float GetHitRate()
    {
        return 1f;
    }

    public override float GetMissRate()
    {
        return 0f;
    }


    public override bool Blood()
    {
        return true;
    }
    #endregion

    public DBC_SKILL_CFG GetAttackableSkill(Vector3 attackPos)
    {
        // distance must be strictly below a skill's range. Skill2 also needs HP under 70%, and
        // Skill3 and Skill4 under 40%. For example, at 50% HP, distance 2 and range 3 for all,
        // Skill1 and Skill2 are the candidates.
        float distance = GetDistance(attackPos);
        float hp =  GetCurrHpPer();

        List<DBC_SKILL_CFG> allAttackable = new List<DBC_SKILL_CFG>();
        if(Skill1 != null && distance < Skill1.range)
        {
            allAttackable.Add(Skill1);
        }
        if(Skill2 != null && distance < Skill2.range && hp < 0.7f)
        {
            allAttackable.Add(Skill2);
        }
        if(Skill3 != null && distance < Skill3.range && hp < 0.4f)
        {
            allAttackable.Add(Skill3);
        }
        if(Skill4 != null && distance < Skill4.range && hp < 0.4f)
        {
            allAttackable.Add(Skill4);
        }

        if(allAttackable.Count == 0)
        {
            return null;
        }

        // The integer Random.Range excludes its upper bound, so each candidate is equally likely.
        int index = UnityEngine.Random.Range(0, allAttackable.Count);
        return allAttackable[index];
    }

	#region 动画
	public override void PlayAnimRun()
	{
		StopIdle();

		// Run falls back to "Run" when the config has no name. Idle is toggled only when the
		// config names an idle parameter.
		string runName = "Run";
		if (!string.IsNullOrEmpty(MonsterConfig.runName))
		{
			runName = MonsterConfig.runName;
		}

		if (null != MyAnimator)
		{
			MyAnimator.SetBool(runName, true);
		}
	}

	public override void StopAnimRun()
	{
		if (null != MyAnimator)
		{
			if (!string.IsNullOrEmpty(MonsterConfig.runName))
			{
				MyAnimator.SetBool(MonsterConfig.runName, false);	
			}
			else
			{
				MyAnimator.SetBool("Run", false);	
			}
		}

		PlayIdle();
	}

	public override void PlayAnimBehit()
	{
		StopIdle();

		string beHitName = "BeHit";
		if (!string.IsNullOrEmpty(MonsterConfig.beHitName))
		{
			beHitName = MonsterConfig.beHitName;
		}

		if (null != MyAnimator)
		{
			MyAnimator.SetBool(beHitName, true);
			// Besides setting the bool, the hit state is played from its start so back-to-back
			// hits restart the animation.
			MyAnimator.Play(beHitName, -1, 0f);
		}
	}

	public override void StopAnimBehit()
	{
		string beHitName = "BeHit";
		if (!string.IsNullOrEmpty(MonsterConfig.beHitName))
		{
			beHitName = MonsterConfig.beHitName;
		}

		if (null != MyAnimator)
		{
			MyAnimator.SetBool(beHitName, false);	
		}

		PlayIdle();
	}

	public override void PlayIdle()
	{
       
        if (!string.IsNullOrEmpty(MonsterConfig.idleName))
		{
            if (null != MyAnimator)
            {
                MyAnimator.SetBool(MonsterConfig.idleName, true);
            }
		}
	}

	public override void StopIdle()
	{
		 if (!string.IsNullOrEmpty(MonsterConfig.idleName))
		{
            if (null != MyAnimator)
            {
                MyAnimator.SetBool(MonsterConfig.idleName, false);
            }
		}
	}
	#endregion

    HitBright brightScript;
    void LoadBrightScript()
    {
        // HitBright is fetched or added lazily on the render object that brokenSystem exposes, so
        // brokenSystem must already exist.
        if (brightScript == null)
        {
            brightScript = brokenSystem.GetRealRenderGo().GetComponent<HitBright>();
        }

        if (brightScript == null)
        {
            brightScript = brokenSystem.GetRealRenderGo().AddComponent<HitBright>();
        }  
    }

    void HitBright()
    {
        LoadBrightScript();
        brightScript.Initial();
    }

    public void ShowHitWarning()
    {
        LoadBrightScript();
        brightScript.StartHitWarning();
    }

    public void HideHitWarning()
    {
        LoadBrightScript();
        brightScript.StopHitWarning();
    }
    public int M_Type { get; set; }

    internal void NewTypeEffect(int mType)
    {
        M_Type = mType;

        // Elites get a red rim and bosses a magenta rim. Black means no rim, and other types keep
        // their shader.
        Color rimColor = Color.black;
        switch (M_Type)
        {
           case Type_JingYing:
            rimColor = Color.red;
            break;
           case Type_Boss:
            rimColor = Color.magenta;
            break;
            default:
            break;
        }

        if(rimColor == Color.black)
        {
            return;
        }

        Shader shader = Shader.Find("TheSaints/DiffuseRimLight");
        SkinnedMeshRenderer[] renders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        
        foreach (SkinnedMeshRenderer r in renders)
        {
            // Accessing renderer.material gives each renderer its own material instance before the
            // shader and rim values are set.
            r.material.shader = shader;
            r.material.SetColor("_RimColor", rimColor);
            r.material.SetFloat("_RimPower", 3f);
        }
    }

    private void ShowTypeEffect()
    {
    }

    private void HideTypeEffect()
    {
       
    }

    private void DestroyTypeEffect()
    {
      

    }
    
    public bool IsBoss()
    {
        return M_Type == Type_Boss;
    }
    public bool IsJingYing()
    {
        return M_Type == Type_JingYing;
    }

    public bool CanBetray()
    {
        // Every monster except a boss can be turned into a betrayer.
        return !IsBoss();
    }
    #region 破碎系统

    void InitBrokenSystem()
    {
        // Added as a component on this object; the hit flash, damage breaking, head cutting and
        // dissolve all go through it.
        brokenSystem = gameObject.AddComponent<BrokenBody>();
    }

    public void CutHead()
    {
        brokenSystem.BrokenHead();
    }

    internal void DissolveBrokenBody()
    {
        brokenSystem.Dissolve();
    }

    public void DestroyBrokenBody()
    {
        brokenSystem.Destroy();
    }

    #region 声音

    public virtual void PlayAudioBeHit()
    {
        // The sound names come from the config, and these methods are virtual so subclasses can
        // override them.
        PlayAudioByName(MonsterConfig.beHitSound);
    }

    public virtual void PlayAudioDead()
    {
        PlayAudioByName(MonsterConfig.deadSound);
    }
    #endregion
    #endregion

}
