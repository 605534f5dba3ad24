/*
 * Drives the player's hero: move events from CEventSystem become camera-relative movement, and
 * class-specific attack methods queue commands on aiManager, whose current command decides whether
 * moving and hit reactions may happen. Incoming skills go through OnSkillEnter, which resolves a
 * miss, a parry or a reaction state before OnDamage lowers HP and starts death only once. Stats
 * and status-effect chances all come from the shared PlayerAttribute, which must be assigned
 * before Update or any stat property runs. Init registers the event handlers and Release removes
 * them. Each Update drives the camera, the objective guide and the brief animator slow-down
 * started by SlowTimeByHit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DBC;
using DBSystem;

public class Player : Character
{
    [HideInInspector]
    public CharacterController mController;

    /// <summary>
    /// Backing store for HP, MP, level and all combat stats; the overrides below read and write it
    /// directly, so it must be set before they are used.
    /// </summary>
    public PlayerAttribute Attribute { get; set; }

    /// <summary>
    /// Created or reused by InitAudio; UpdateAudioEnable dereferences it, so that call is valid
    /// only after Init.
    /// </summary>
    AudioListener al = null;

    public override float CurrentHP
    {
        set { Attribute.CurrentHP = value; }
        get { return Attribute.CurrentHP; }
    }

    public override float MaxHp
    {
        get { return Attribute.HP; }
    }

    public override float CurrentMP
    {
        set { Attribute.CurrentMP = value; }
        get { return Attribute.CurrentMP; }
    }

    public override float MaxMp
    {
        get { return Attribute.MP; }
    }

    /// <summary>
    /// Guards PlayDead so the death camera and hit-down run once per life; ReLive resets it.
    /// </summary>
    private bool alreadyDead = false;
    /// <summary>
    /// Last monster picked by LockForwardEnemy; GetTarget returns it and ClearTarget drops it.
    /// </summary>
    private Monster currentEnemy = null;

    /// <summary>
    /// Objective guide effect, created lazily by UpdateMonsterDirGuide and parented to the player.
    /// </summary>
    private GameObject dirTag;
    private ParticleSystem dirPs;

    void Start()
    {
        InitController();
        mAnimator = gameObject.GetComponent<Animator>();
        if (null == mAnimator)
        {
            Debug.LogError("can not find Animator");
        }

        // Weapons start disabled; ShowWeapon disables them again after each attach.
        enableWeapon(false, null);
    }

    void InitController()
    {
        mController = gameObject.GetComponent<CharacterController>();
        if (null == mController)
        {
            Debug.LogError("can not find CharacterController");
        }
    }

    void InitAudio()
    {
        al = gameObject.GetComponent<AudioListener>();
        if (al == null)
        {
            al = gameObject.AddComponent<AudioListener>();
        }
        // Syncs the listener with the global mute state as soon as the listener exists.
        UpdateAudioEnable();
    }

    public void UpdateAudioEnable()
    {
        al.enabled = !AudioManager.MuteAll();
    }

    /// <summary>
    /// Paired with UnRegistEvent; Init and Release call them so the handler is never registered
    /// twice or left after release.
    /// </summary>
    public void RegistEvent()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_MOVE, HandleEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_STOP_MOVE, HandleEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_ROLL, HandleEvents);
    }

    public void UnRegistEvent()
    {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_START_MOVE, HandleEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_STOP_MOVE, HandleEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_START_ROLL, HandleEvents);
    }

    public override void Release()
    {
        base.Release();
        UnRegistEvent();
    }

    public override void Init()
    {
        base.Init();
        InitAudio();
        RegistEvent();
    }

    void Update()
    {
        // Nothing runs while the game is paused or not running, including the HP/MP events below.
        if (!GameInfoManager.Instance.IsGameRuning())
        {
            return;
        }

        // Floor snapping and camera follow happen only when BaseUpdate returns true; the drop
        // check and floor snap are also skipped while the character is out of control.
        if (BaseUpdate())
        {
            if (!OutOfControl)
            {
                checkDropping();
                ForceOnFloor();
            }

            Vector3 target = getRealPosition();
            // Camera follow is skipped during the bullet-time camera animation so it can steer the
            // camera itself.
            if (!SceneCamera.Instance.IsPlayingBulletTimeAnim())
            {
                SceneCamera.Instance.lookAt(ref target);
            }
        }

        UpdateMonsterDirGuide();
        CheckHitSlowTime();

        // HP and MP are pushed every frame as ratios of their maximum, e.g. 30 of 120 HP sends
        // 0.25.
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_BLOODWARNING, Attribute.CurrentHP / Attribute.HP);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_MPSHONE, Attribute.CurrentMP / Attribute.MP);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_ROLE);
    }

    private bool IsMoving()
    {
        return mAnimator.GetBool("Run");
    }

    /// <summary>
    /// Both the stop event and the move event are ignored after death or while the game is not
    /// running.
    /// </summary>
    public void HandleEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (!GameInfoManager.Instance.IsGameRuning() || IsDead())
        {
            return;
        }

        if (gameEventId == GAME_EVENT_ID.GE_START_MOVE)
        {
            if (OutOfControl)
            {
                return;
            }
            // Move events carry two strings, stick x and stick y; any other count is ignored, and
            // Convert.ToSingle throws on text it cannot parse.
            if (vParam.Count == 2)
            {
                // Stick y maps to world z, so pushing up means forward.
                Vector3 moveInput = new Vector3(Convert.ToSingle(vParam[0]), 0f, Convert.ToSingle(vParam[1]));
                Vector3 worldDir = new Vector3(moveInput.x, 0f, moveInput.z);
                if (Camera.main != null)
                {
                    // Rotates the stick vector by the camera so input is relative to the view,
                    // e.g. stick (0,1) with the camera yawed 90 degrees gives world +x.
                    moveInput = Camera.main.transform.rotation * worldDir;
                }

                // Dropping the vertical part and normalizing keeps camera pitch from tilting or
                // shortening the move; a zero stick stays zero.
                moveInput.y = 0f;
                moveInput.Normalize();
                // Facing can change even when the move itself is refused below, so the hero can
                // turn during commands that allow it.
                if (CanChangeDirection())
                {
                    FaceDir(moveInput);
                }

                // Only an idle command queue lets the hero run.
                if (!EnableMove())
                {
                    return;
                }

				StartMove();
                MoveByDir(moveInput);
            }
        }
        else if (gameEventId == GAME_EVENT_ID.GE_STOP_MOVE)
        {
			StopMove();
        }
        else if (gameEventId == GAME_EVENT_ID.GE_START_ROLL)
        {
            StartRoll();
        }
    }

    /// <summary>
    /// Queues the roll skill for the current class, and only when no command is running.
    /// </summary>
    private void StartRoll()
    {
        if (aiManager.GetCurrentCmd() != null)
        {
            return;
        }
        StopMove();

        switch (PlayerManager.Instance.CurrentPlayerType)
        {
            case PlayerType.WARRIOR:
                {
                    CommandSkill commandRoll = new CommandSkill(PlayerManager.Instance.wSkillRoll, this);
                    aiManager.AddNewCmd(commandRoll);
                }
                break;
            case PlayerType.WIZARD:
                {
                    WizardRollSkill commandRoll = new WizardRollSkill(PlayerManager.Instance.wiRoll1, this);
                    aiManager.AddNewCmd(commandRoll);
                }
                break;
            case PlayerType.SUMMONER:
                {
                    CommandSkill commandRoll = new CommandSkill(PlayerManager.Instance.summonerRoll, this);
                    aiManager.AddNewCmd(commandRoll);
                }
                break;
            case PlayerType.BOXER:
                {
                    CommandSkill commandRoll = new CommandSkill(PlayerManager.Instance.BRoll, this);
                    aiManager.AddNewCmd(commandRoll);
                }
                break;
            default:
                break;
        }
    }

    internal void ShowIdle()
    {
        if (null == mAnimator)
        {
            mAnimator = gameObject.GetComponent<Animator>();
        }
        MyAnimator.SetBool("ZhanLi", true);
    }

    private void StartMove()
    {
        PlayAnimRun();
    }
    
    public override void StopMove()
    {
		StopAnimRun();
    }

    /// <summary>
    /// The distance is applied as given along the facing, with no deltaTime scaling.
    /// </summary>
    public override void MoveForward(float distance)
    {
        mController.Move(transform.forward * distance);
    }

    /// <summary>
    /// Moves at GetCalcMoveSpeed units per second along moveDir, fetching the controller first if
    /// Start has not run yet.
    /// </summary>
    public override void MoveByDir(Vector3 moveDir)
    {
        if (null == mController)
        {
            InitController();
        }

        if (BulletTimeSystem.Instance.IsPlaying)
        {
            // While BulletTimeSystem reports IsPlaying, the step is ten times larger.
            mController.Move(GetCalcMoveSpeed() * moveDir * Time.deltaTime * BulletTimeSystem.NormalInverBulletTimeScale);
        }
        else
        {
            mController.Move(GetCalcMoveSpeed() * moveDir * Time.deltaTime);
        }
    }

    public bool EnableMove()
    {
        return aiManager.IsFree();
    }

    public override void Attack(Character target, DBC_SKILL_CFG skillInfo)
    {
        base.Attack(target, skillInfo);
    }

    public override void StopAttack(DBC_SKILL_CFG skillInfo)
    {
        base.StopAttack(skillInfo);
    }

    /// <summary>
    /// Resolves an incoming skill in order: ignore if dead or invincible, roll for a miss, compute
    /// damage, then either parry, pick a reaction state, or just take damage while a command that
    /// cannot be broken is running.
    /// </summary>
    public override void OnSkillEnter(DBC_SKILL_CFG skillCfg, Character skillSource, Vector3 enterPos)
    {
        if (IsDead() || Invincible)
        {
            return;
        }

        // The attacker's hit rate decides the miss; a miss shows text and skips buffs, sound and
        // damage. A skill with no source (a trap's) always hits.
        if (skillSource != null && !CanHit(skillSource.GetHitRate()))
        {
            ShowText("Miss", Color.green);
            return;
        }

        DamageType outHitState;
        // Damage is computed before the parry check, so a parry only zeroes it afterwards.
        float damage = CalcDamage(skillCfg, skillSource, out outHitState);

        CommandBase cmd = aiManager.GetCurrentCmd();
        if (cmd is CommandParry && skillSource != null)   // 格挡
        {
            // A successful parry queues a counter command built from skill entry 32 of database 3,
            // looked up on every parry.
            COMMON_DBC skillDBC = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL);
            DBC_SKILL_CFG parryFightCfg = skillDBC.Search_Index_EQU<DBC_SKILL_CFG>(Define.Skill_ParryFight);
            CommandParryFight parryCmd = new CommandParryFight(parryFightCfg, this);
            aiManager.AddNewCmd(parryCmd);
            damage = 0;
        }
        else if ((cmd == null || skillCfg.EnableBreak()))
        {
            StopMove();
            // The checks are exclusive and in priority order; a hit-fly skill only logs an error
            // and applies no state.
            if (skillCfg.IsHitFly())
            {
                LogManager.LogError("直接击飞已经弃用，采用击倒后真实碰撞击飞。");
            }
            else if (skillCfg.IsHitDown()) 
            {
                HitDown hitDownState = new HitDown(this);
                aiManager.BreakWithState(hitDownState);
            }
            else if (skillCfg.IsHitBack())
            {
                // Knockback strength is the skill's hitStrength times 0.03, e.g. 50 gives 1.5,
                // pushed away from enterPos.
                HitBackState hitBackState = new HitBackState(this, 0.4f, enterPos, skillCfg.hitStrength * 0.03f);
                aiManager.BreakWithState(hitBackState);
            }
            else if (skillCfg.isStun())
            {
                StunState stunState = new StunState(this, Define.StunTime);
                aiManager.BreakWithState(stunState);
            }
            else if (skillCfg.IsFloating())
            {
                Floating floatingState = new Floating(this);
                aiManager.BreakWithState(floatingState);
            }
            else
            {
                BeHitState beHitState = new BeHitState(this, 0.7f);
                aiManager.BreakWithState(beHitState);
            }
        }

        // The skill's buff applies even when parried or when no reaction state was chosen.
        if (skillCfg.buffIndex >= 0)
        {
            buffManager.AddBuff(skillCfg.buffIndex);
        }

        PlayAudioBeHit();

        GameGoManager.Instance.GenerateBeHitEffect(getEffectParentTransform());

        // A parried hit leaves damage at 0, so HP, the damage text and the combo reset are all
        // skipped.
        if (damage > 0)
        {
            OnDamage(damage);

            DoubleHitSystem.Instance.ReSet();
        }
    }

    public override void OnDamage(float damage, DamageType dmgType = DamageType.Null)
    {
        base.OnDamage(damage, dmgType);

        // The "0." format shows whole numbers, e.g. 12.6 shows as 13.
        ShowText(damage.ToString("0."), Color.red);

        // Damage is truncated to an unsigned whole number for the rating.
        RatingSystem.Instance.AddBeHitDamage((uint)damage);

		Attribute.CurrentHP -= damage;
        // Blood effects are skipped on ticks where Utility.SkipTick is true.
        if (!Utility.SkipTick())
        {
            Utility.generateRandomBlood(getRealPosition());
        }

        // HP is lowered above, so the death check sees the new value.
        if (IsDead())
        {
            PlayDead();
        }
    }

    /// <summary>
    /// Only notifies PlayerManager; the death animation and camera are started separately through
    /// PlayDead.
    /// </summary>
    public void CheckDead()
    {
        if (IsDead())
        {
            //提示玩家死亡
            PlayerManager.Instance.OnPlayerDeath();
        }
    }

    /// <summary>
    /// Clearing the queue drops any command still pending from before death, and resetting the flag
    /// lets PlayDead run on the next death.
    /// </summary>
    public override void ReLive()
    {
        base.ReLive();
        aiManager.Clear();
        alreadyDead = false;
    }

    /// <summary>
    /// Called from both OnDamage and OnDeath; the flag makes the second call do nothing.
    /// </summary>
    private void PlayDead()
    {
        if (!alreadyDead)
        {
            alreadyDead = true;
            this.HitDown();
            SceneCamera.Instance.PlayerDead(this);
        }
    }

    protected override void OnDeath(int hitBehavior, Vector3 forcePos, float hitStrength)
    {
        PlayDead();
    }

    public override Character GetTarget()
    {
        return currentEnemy;
    }

    public void ClearTarget()
    {
        currentEnemy = null;
    }

    public Character LockForwardEnemy()
    {
        // Searches in front of the hero with an angle argument of 2π/3 (120 degrees); the result
        // may be null.
        currentEnemy = MonsterGenerator.Instance.findMonsterForAttack(transform.position, transform.forward, Define.LockAttackAngle);
        return currentEnemy;
    }

    /// <summary>
    /// The animator drops to 0.75 speed on a hit and ramps back to 1.
    /// </summary>
    float HitFeelHitTimeScale = 0.75f;
    float HitFeelResumeTimeScale = 1f;

    /// <summary>
    /// DateTime.MinValue means no hit slow-down is active.
    /// </summary>
    private System.DateTime beHitTime = DateTime.MinValue;
    /// <summary>
    /// Starts the hit slow-down; CheckHitSlowTime ramps the speed back up in later Update calls.
    /// </summary>
    public void SlowTimeByHit()
    {
        beHitTime = System.DateTime.Now;
        MyAnimator.speed = HitFeelHitTimeScale;
    }

    int HitFeelStopMSecond = 75;
    private void CheckHitSlowTime()
    {
        if (beHitTime == DateTime.MinValue)
        {
            return;
        }

        // Past 75 ms the speed is restored and the sentinel reset.
        if ((System.DateTime.Now - beHitTime).Milliseconds > HitFeelStopMSecond)
        {
            ResumeAnimatorSpeed();
            beHitTime = DateTime.MinValue;
        }
        else
        {
            // Speed ramps as elapsed ms / 75 + 0.75 and is capped at 1, e.g. 15 ms gives 0.95 and
            // 25 ms gives 1.08, capped to 1.
            MyAnimator.speed = (float)(System.DateTime.Now - beHitTime).Milliseconds / HitFeelStopMSecond + HitFeelHitTimeScale;
            MyAnimator.speed = (MyAnimator.speed > HitFeelResumeTimeScale) ? HitFeelResumeTimeScale : MyAnimator.speed;
        }
    }

    /// <summary>
    /// Repeated attack input advances a combo that is already running; otherwise a new combo
    /// command is built from the current class's attack skills.
    /// </summary>
    void GenerateAttackCmd()
    {
        CommandComboSkill comboSkillcommand = aiManager.GetCurrentCmd() as CommandComboSkill;
        if (comboSkillcommand != null)
        {
            comboSkillcommand.ActiveNextSkill();
        }
        else
        {
            comboSkillcommand = new CommandComboSkill(this);
            if (PlayerManager.Instance.CurrentPlayerType == PlayerType.WARRIOR)
            {
                comboSkillcommand.comboAttack01 = PlayerManager.Instance.wSkillAttack01;
                comboSkillcommand.comboAttack02 = PlayerManager.Instance.wSkillAttack02;
                comboSkillcommand.comboAttack03 = PlayerManager.Instance.wSkillAttack03;
                comboSkillcommand.comboAttack04 = PlayerManager.Instance.wSkillAttack04;
            }
            else if (PlayerManager.Instance.CurrentPlayerType == PlayerType.SUMMONER)
            {
                comboSkillcommand.comboAttack01 = PlayerManager.Instance.summonerSkillAttack01;
                comboSkillcommand.comboAttack02 = PlayerManager.Instance.summonerSkillAttack02;
                comboSkillcommand.comboAttack03 = PlayerManager.Instance.summonerSkillAttack03;
                comboSkillcommand.comboAttack04 = PlayerManager.Instance.summonerSkillAttack04;
            }
            else if (PlayerManager.Instance.CurrentPlayerType == PlayerType.BOXER)
            {
                // The boxer combo fills only three steps, leaving comboAttack04 unset.
                comboSkillcommand.comboAttack01 = PlayerManager.Instance.BAttack01;
                comboSkillcommand.comboAttack02 = PlayerManager.Instance.BAttack02;
                comboSkillcommand.comboAttack03 = PlayerManager.Instance.BAttack03;
            }

            aiManager.AddNewCmd(comboSkillcommand);
        }
    }

    /// <summary>
    /// Applies knockback as a raw displacement, skipped while the CharacterController is disabled.
    /// </summary>
    public override void HitBack(Vector3 hitLength)
    {
        if (mController.enabled)
        {
            mController.Move(hitLength);
        }
    }

    /// <summary>
    /// Each skill method below stops the run animation first so the skill's animation is not
    /// blended with running.
    /// </summary>
    public void WarriorAttack()
    {
        StopMove();
        GenerateAttackCmd();
    }

    public void WarriorChongZhuang()
    {
        StopMove();

		CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.wSkillChongZhuang, this);
		aiManager.AddNewCmd(skillCommand);
    }

    public void WarriorParry()
    {
        StopMove();

        CommandParry skillCommand = new CommandParry(PlayerManager.Instance.wSkillParry, this);
        aiManager.AddNewCmd(skillCommand);
    }

    public void WarriorRotationAttack()
    {
        StopMove();

        CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.wSkillRotationAttack, this);
        aiManager.AddNewCmd(skillCommand);
    }

    /// <summary>
    /// Locks the best monster in front and turns toward it, keeping the current facing if none is
    /// found.
    /// </summary>
    public void faceBestMonster()
    {
        Monster seletecedMonster = LockForwardEnemy() as Monster;
        if (seletecedMonster != null)
        {
            FaceTo(seletecedMonster.getRealPosition());
        }
    }

    public void WizardAttackCommon()
    {
        // The basic spell starts only when the queue is idle; input while busy is dropped.
        if (aiManager.IsFree())
        {
            StopMove();

            faceBestMonster();

            CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.wizardSkillCommon, this);
            aiManager.AddNewCmd(skillCommand);
        }
    }

    public void WizardAttackIcicle()
    {
        StopMove();

        faceBestMonster();

        CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.wizardSkillIcicle, this);
        aiManager.AddNewCmd(skillCommand);
    }

    public void WizardAttackLaser()
    {
        // Pressing again while a command runs stops it instead of queuing another laser.
        if (aiManager.IsFree())
        {
            StopMove();

            faceBestMonster();

            CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.wizardSkillLaser, this);
            aiManager.AddNewCmd(skillCommand);
        }
        else
        {
            aiManager.StopCommand();
        }
    }

    public void WizardAttackThunder()
    {
        StopMove();

        CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.wizardSkillFireRain, this);
        aiManager.AddNewCmd(skillCommand);
    }

    public void SummonerAttack()
    {
        StopMove();

        faceBestMonster();

        GenerateAttackCmd();
    }

    public void SummonerPuppet()
    {
        StopMove();

        // Summons Define.PuppetID for the hero with a 0.5 argument and monsters as its attack
        // targets.
        CallPuppet skillCommand = new CallPuppet(PlayerManager.Instance.summonerCallPuppet, this, Define.PuppetID, 0.5f, AttackTargetType.MONSTER);
        aiManager.AddNewCmd(skillCommand);
    }

    public void SummonerBetray()
    {
        StopMove();

        BetrayCommand skillCommand = new BetrayCommand(PlayerManager.Instance.summonerBetray, this, 5f);
        aiManager.AddNewCmd(skillCommand);
    }

    public void SummonerTrap()
    {
        StopMove();

        TrapCommand skillCommand = new TrapCommand(PlayerManager.Instance.summonerTrap, this);
        aiManager.AddNewCmd(skillCommand);
    }

    public void BoxerAttack()
    {
        StopMove();

        GenerateAttackCmd();
    }

    public void BoxerHengSao()
    {
        StopMove();

        CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.BHengSao, this);
        aiManager.AddNewCmd(skillCommand);
    }

    public void BoxerZhenDi()
    {
        StopMove();

        CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.BZhenDi, this);
        aiManager.AddNewCmd(skillCommand);
    }

    public void BoxerKuaiQuan()
    {
        StopMove();

        CommandSkill skillCommand = new CommandSkill(PlayerManager.Instance.BKuaiQuan, this);
        aiManager.AddNewCmd(skillCommand);
    }

    /// <summary>
    /// Level always comes from Attribute; the setter ignores assigned values.
    /// </summary>
    public override int Level
    {
        get { return Attribute.Level; }
        set { }
    }

    public override float GetMoveSpeed()
    {
        return Attribute.MoveSpeed;
    }

    /// <summary>
    /// Picks a whole number between PhysicsAttackMin and PhysicsAttackMax; the +1 before truncation
    /// gives the top value a chance, e.g. min 10 and max 20 give 10 to 20.
    /// </summary>
    public override float GetPhysicsAttack()
    {
        float attack = UnityEngine.Random.Range(0f, 1f) * (Attribute.PhysicsAttackMax - Attribute.PhysicsAttackMin + 1f) + Attribute.PhysicsAttackMin;
        return (int)attack;
    }

    public override float GetMagicAttack()
    {
        float attack = UnityEngine.Random.Range(0f, 1f) * (Attribute.MagicAttackMax - Attribute.MagicAttackMin + 1f) + Attribute.MagicAttackMin;
        return (int)attack;
    }

    public override float GetPhysicsDefence()
    {
        return Attribute.PhysicsDefence;
    }

    public override float GetMagicDefence()
    {
        return Attribute.MagicDefence;
    }

    /// <summary>
    /// The base adds first and the result is then clamped to the maximum, so overhealing is lost.
    /// </summary>
    public override void AddHp(float hp)
    {
        base.AddHp(hp);
        if (CurrentHP > Attribute.HP)
        {
            CurrentHP = Attribute.HP;
        }
    }

    public override void AddMp(float mp)
    {
        base.AddMp(mp);
        if (CurrentMP > Attribute.MP)
        {
            CurrentMP = Attribute.MP;
        }
    }

    /// <summary>
    /// Shows the equipped weapon, or nothing when no attribute or weapon is set.
    /// </summary>
    public void ShowWeapon()
    {
        if (Attribute == null || Attribute.Weapon == null)
        {
            return;
        }
        ShowWeapon(Attribute.Weapon);
    }

    /// <summary>
    /// attachType 0 attaches to the left hand, 1 to the right and 2 or 3 to both; other values
    /// attach nothing.
    /// </summary>
    public void ShowWeapon(Equipment weapon)
    {
        switch (weapon.EquipCfg.attachType)
        {
            case 0:
                ShowWeapon(weapon, 0);
                break;
            case 1:
                ShowWeapon(weapon, 1);
                break;
            case 2:
            case 3:
                ShowWeapon(weapon, 0);
                ShowWeapon(weapon, 1);
                break;
        }
    }

    public GameObject LeftWeapon { get; set; }

    public GameObject RightWeapon { get; set; }

    private void ShowWeapon(Equipment weapon, int leftOrRightHand)
    {
        if (weapon == null || string.IsNullOrEmpty(weapon.EquipCfg.modelName))
        {
            return;
        }

        string modelName = weapon.EquipCfg.modelName;
        // Type 2 loads a separate model per hand by adding L or R to the name; type 3 puts the
        // same model in both hands.
        if (weapon.EquipCfg.attachType == 2)
        {
            modelName += leftOrRightHand == 0 ? "L" : "R";
        }

        // The model is loaded from Resources and cloned, so each call makes a new instance.
        GameObject weaponGo = UnityEngine.Object.Instantiate(Resources.Load(modelName)) as GameObject;
        MeshRenderer meshRenderer = weaponGo.GetComponentInChildren<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.useLightProbes = true;
        }

        switch (leftOrRightHand)
        {
            case 0:
                weaponGo.transform.parent = root_LeftHand.transform;
                // The weapon already in that hand is destroyed and replaced, so each hand holds
                // one weapon object.
                if (LeftWeapon != null)
                {
                    UnityEngine.Object.Destroy(LeftWeapon);
                }
                LeftWeapon = weaponGo;
                break;
            case 1:
                weaponGo.transform.parent = root_RightHand.transform;
                if (RightWeapon != null)
                {
                    UnityEngine.Object.Destroy(RightWeapon);
                }
                RightWeapon = weaponGo;
                break;
            default:
                break;
        }

        // Reset after parenting so the weapon sits exactly on the hand bone.
        weaponGo.transform.localPosition = Vector3.zero;
        WeaponAttach weaponAttach = weaponGo.GetComponent<WeaponAttach>();
        if (weaponAttach != null)
        {
            weaponAttach.Owner = this;
            // Registers the weapon's attach component with this hero as its owner so weapon hits
            // can be traced back to it.
            mWeaponList.Add(weaponAttach);
        }
        enableWeapon(false, null);
    }

    public override float GetHitRate()
    {
        return Attribute.HitRate;
    }

    public override float GetCriticalHitRate()
    {
        return Attribute.CriticalHitRate;
    }

    public override float GetCriticalHitTimes()
    {
        return Attribute.CriticalHitTimes;
    }

    public override float GetMissRate()
    {
        return Attribute.MissRate;
    }

    public DamageType ExtraHitState()
    {
        return ExtraHitState(0);
    }

    /// <summary>
    /// The monster's level grants resistance of level / 100, capped at 0.5; e.g. level 30 gives a
    /// 30% chance that no effect applies.
    /// </summary>
    public DamageType ExtraHitState(int monsterLevel)
    {
        float resistRate = monsterLevel / 100f;
        resistRate = resistRate > 0.5f ? 0.5f : resistRate;
        if (Utility.Probability(resistRate))
        {
            return DamageType.Null;
        }

        // Each effect gets its own roll of a whole number from 0 to 99, so an Attribute.Stun of 20
        // gives a 20% chance.
        float roll = UnityEngine.Random.Range(0, 100);
        if (roll < Attribute.Stun)
        {
            return DamageType.Stun;
        }

        // Effects are tried in order stun, fear, burning, slow, and the first success wins, so
        // later effects trigger less often than their own rates.
        roll = UnityEngine.Random.Range(0, 100);
        if (roll < Attribute.Fear)
        {
            return DamageType.Fear;
        }

        roll = UnityEngine.Random.Range(0, 100);
        if (roll < Attribute.Burning)
        {
            return DamageType.Burning;
        }

        roll = UnityEngine.Random.Range(0, 100);
        if (roll < Attribute.Slow)
        {
            return DamageType.Slow;
        }

        return DamageType.Null;
    }

    public override void RestoreRagdoll()
    {
        base.RestoreRagdoll();
        // Adds buff 5, the invincibility buff, every time the ragdoll is restored.
        buffManager.AddBuff(Define.BuffInvincible);
    }

    private void UpdateMonsterDirGuide()
    {
        if (dirTag == null)
        {
            dirTag = GameGoManager.Instance.GetParticleByName("States/DirectionGuide");
            dirTag.transform.parent = gameObject.transform;
            dirTag.transform.localPosition = Vector3.zero;
            dirPs = dirTag.GetComponentInChildren<ParticleSystem>();
        }

        // Emission is switched off each frame and turned back on only when a target qualifies.
        dirPs.enableEmission = false;
        Vector3 playerPos = getRealPosition();
        Vector3 tagPos;
        if (Utility.NearTagPos(playerPos, out tagPos))
        {
            Vector3 dir = tagPos - playerPos;
            // The arrow shows only when the target is more than 6 units away (36 is 6 squared), so
            // it stays hidden close to the objective.
            if (dir.sqrMagnitude > 36f)
            {
                dirTag.transform.rotation = Quaternion.LookRotation(dir);
                dirPs.enableEmission = true;
            }
        }
    }
}
