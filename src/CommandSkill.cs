/*
 * Runs one configured skill as a command. The constructor turns the DBC_SKILL_CFG into timings,
 * and Init pays the one-off HP and MP cost and starts the attack. Tick drives a timeline in
 * animator-scaled seconds: a non-player wind-up slowdown, the weapon window, per-second costs, the
 * spell at readyTime and a forward dash window. Spell spawns the particle, gives it an attack
 * layer and a SkillSpell carrying this config and owner, and places or launches it by the
 * particle's runType. Release undoes the animator, attack, warning, hand, camera and laser icon
 * changes.
 */
using System;
using System.Collections.Generic;
using DBC;
using DBSystem;
using UnityEngine;

public class CommandSkill : CommandBase
{
    protected DBC_SKILL_CFG skillInfo;
    private float readySpellTime = 0f;


    /// <summary>
    /// Distance already covered by the forward dash; the dash stops once this reaches
    /// moveForwardDistance.
    /// </summary>
    private float moveForwardLength = 0f;

    /// <summary>
    /// Dash window in costTime seconds, parsed from moveForwardTime as start-end; both stay 0 when
    /// no window is set.
    /// </summary>
    private float moveStartTime;
    private float moveEndTime;
    /// <summary>
    /// Ensures SpellSkill runs once, either in Init or in the first Tick past readySpellTime.
    /// </summary>
    private bool alreadySpell = false;
    private bool isPlayer;
    /// <summary>
    /// Real seconds a non-player's animation stays slowed before its weapon may switch on.
    /// </summary>
    protected float MaxWarningTime;
    public float MaxStopTime = 0;

    protected float allTime = 0.1f;

    public bool enableBreak = true;
    /// <summary>
    /// Target position captured in Init. It stays Vector3.zero without a target, and ShowWithEnemy
    /// treats that value as no target.
    /// </summary>
    private Vector3 enemyPrePos;
    /// <summary>
    /// Whole costTime seconds already charged by CallFuncPerMin.
    /// </summary>
    private int lastMin = 0;
    private bool isEnableWeapon = false;

    /// <summary>
    /// Unscaled seconds summed in Tick, unlike costTime, which follows animator speed.
    /// </summary>
    protected float realCostTime = 0f;
    private float stopTime;

    /// <summary>
    /// Particle parented to Me by runType 1; FinishSpell destroys it in Release.
    /// </summary>
    private GameObject attachedParticle = null;
    public CommandSkill(DBC_SKILL_CFG skill, Character me)
        : base(me)
    {
        me.ForceOnFloor();
        skillInfo = skill;
        SkillParticle = skillInfo.GetParticle();
        allTime = skillInfo.lifeTime;
        MaxStopTime = skillInfo.yingZhiTime;
        // A non-positive lifeTime marks the command finished before Init runs.
        if (allTime <= 0)
        {
            Finish = true;
        }
        readySpellTime = skillInfo.readyTime;

        // The warning lasts half the lifetime but never runs past the dash start: lifeTime 2 with
        // moveForwardTime "0.6-1.2" gives 1, then 0.6.
        MaxWarningTime = allTime * 0.5f;
        if (!string.IsNullOrEmpty(skillInfo.moveForwardTime) && skillInfo.moveForwardTime != "0")
        {
            string mt = skillInfo.moveForwardTime.Trim();
            moveStartTime = Convert.ToSingle(mt.Split('-')[0]);
            moveEndTime = Convert.ToSingle(mt.Split('-')[1]);
            MaxWarningTime = (MaxWarningTime > moveStartTime) ? moveStartTime : MaxWarningTime;
        }
        // The laser icon stays red from construction until Release turns it white.
        if (skillInfo.id == GameInfoManager.Instance.Infos.Wi_Skill_Laser)
        {
            UI_InGameUI.Instance.ReColorLaserIcon(Color.red);
        }
        isPlayer = Me is Player;
    }

    public DBC_SKILL_CFG Skill()
    {
        return skillInfo;
    }

    public DBC_PARTICLE SkillParticle
    {
        get;
        set;
    }

    public override bool EnableBreak()
    {
        return enableBreak;
    }
    public override void Init()
    {
        // CheckSpellCondition deducts the one-off cost, so a failed check ends the command before
        // any animation or effect starts.
        if (!CheckSpellCondition())
        {
            Finish = true;
            return;
        }
        Character target = Me.GetTarget();
        Monster monster = Me as Monster;
        if (monster != null)
        {
            // Release hides this warning again.
            monster.ShowHitWarning();
            monster.Agent.enabled = false;
        }
        Me.StopIdle();
        startTime = TimeSystem.Instance.GetTimeNow();
        Me.Attack(target, skillInfo);
        Me.PlayAudioByName(skillInfo.audioName);
        // With no ready time the spell fires here; otherwise Tick fires it once costTime reaches
        // readySpellTime.
        if (readySpellTime <= 0)
        {
            SpellSkill();
            alreadySpell = true;
        }

        // A negative selfBufferIndex means no self buff; otherwise the buff row at that index is
        // looked up and added to Me.
        if (skillInfo.selfBufferIndex >= 0)
        {
            DBC.COMMON_DBC buffTable = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_BUFF);
            DBC_BUFF_CFG buff = buffTable.Search_Index_EQU<DBC_BUFF_CFG>(skillInfo.selfBufferIndex);
            Me.buffManager.AddBuff(buff);
        }

        if (skillInfo.EnableWaveCamera())
        {
            SceneCamera.Instance.StartWave();
        }
        if (target != null)
        {
            enemyPrePos = target.transform.position;
        }
    }
    public override void Tick()
    {
        float dt = UnityEngine.Time.deltaTime;
        realCostTime += dt;
        // costTime advances by real time times Me.GetAnimatorSpeed(), so slowing the animator
        // stretches every costTime step: the finish, the weapon cut-off, the spell, the dash and
        // the charges.
        costTime += dt * Me.GetAnimatorSpeed();
        float t = costTime / allTime;
        // Finish is set, but the rest of this Tick still runs.
        if (costTime >= allTime)
        {
            Finish = true;
        }
        if (!BulletTimeSystem.Instance.IsPlaying)
        {
            // Non-players play their first MaxWarningTime real seconds at animator speed 0.3 as a
            // visible wind-up; bullet time leaves the animator speed alone.
            if (!isPlayer && MaxWarningTime > 0)
            {
                if (realCostTime < MaxWarningTime)
                {
                    Me.MyAnimator.speed = 0.3f;
                }
                else
                {
                    Me.ResumeAnimatorSpeed();
                }
            }
            // The weapon is disabled for the last tenth of the skill.
            if (t > 0.9f)
            {
                Me.enableWeapon(false, null);
            }
        }
        // Players enable the weapon on their first Tick. Non-players wait until the warning has
        // passed and over 20% of the skill has run. isEnableWeapon stops it from switching back on
        // after the 0.9 cut-off.
        if (!isEnableWeapon)
        {
            if (!isPlayer)
            {
                if (realCostTime > MaxWarningTime && t > 0.2f)
                {
                    Me.enableWeapon(true, skillInfo);
                    isEnableWeapon = true;
                }
            }
            else
            {
                Me.enableWeapon(true, skillInfo);
                isEnableWeapon = true;
            }
        }

        // Charges once each time costTime passes a whole second: at 1.02, lastMin becomes 1 and
        // the next charge waits until 2.
        if (costTime - lastMin >= 1)
        {
            lastMin = (int)costTime;
            CallFuncPerMin();
        }
        if (costTime >= readySpellTime && !alreadySpell)
        {
            SpellSkill();
            alreadySpell = true;
        }

        // Spreads moveForwardDistance evenly over the window: 3 units over 0.6 to 1.2 is 5 units
        // per second, so a 0.02 s frame moves 0.1. The window is checked on costTime, but the step
        // uses real dt.
        if (skillInfo.moveForwardDistance > 0 && costTime >= moveStartTime && costTime <= moveEndTime && skillInfo.moveForwardDistance > moveForwardLength)
        {
            float speedDeltaTime = dt / (this.moveEndTime - this.moveStartTime) * skillInfo.moveForwardDistance;
            this.moveForwardLength = this.moveForwardLength + speedDeltaTime;
            Me.MoveForward(speedDeltaTime);

        }
    }
    public override void Release()
    {
        // Animator speed is left alone during bullet time, matching Tick.
        if (!BulletTimeSystem.Instance.IsPlaying)
        {
            Me.ResumeAnimatorSpeed();
        }
        Me.StopAttack(skillInfo);
        Me.PlayIdle();
        Monster monster = Me as Monster;
        if (monster != null)
        {
            monster.HideHitWarning();
        }
        // Destroys any attached particle and shows again the summoner hands that SpellSkill hid.
        FinishSpell();
        SceneCamera.Instance.StopWave();
        if (skillInfo.id == GameInfoManager.Instance.Infos.Wi_Skill_Laser)
        {
            UI_InGameUI.Instance.ReColorLaserIcon(Color.white);
        }
    }

    internal bool IsTriggerDelayHitDown()
    {
        // Returns true only for a delay-hit-down skill whose costTime lies inside its configured
        // window.
        if (skillInfo.IsDelayHitDown())
        {
            if (skillInfo.InDelayHitDownTime(costTime))
            {
                return true;
            }
        }
        return false;
    }

    private void CallFuncPerMin()
    {
        // Costs are fractions of maximum HP and MP, so MaxHp 1000 with consumeHpPerMin 0.01 takes
        // 10 per charge. HP must stay above zero after paying, and a zero MP cost always passes. A
        // failed charge ends the skill without a message.
        float HpNeed = Me.MaxHp * skillInfo.consumeHpPerMin;
        float MpNeed = Me.MaxMp * skillInfo.consumeMpPerMin;
        if (Me.CurrentHP > HpNeed && (Me.CurrentMP >= MpNeed || MpNeed == 0))
        {
            Me.CurrentHP -= HpNeed;
            Me.CurrentMP -= MpNeed;
            return;
        }

        Finish = true;
        return;
    }

    public bool CheckSpellCondition()
    {
        // Uses flat one-off costs under the same rule as CallFuncPerMin. They are deducted on
        // success, so each call charges again. A failure shows the Msg_048 text.
        float HpNeed = skillInfo.consumeHpOnce;
        float MpNeed = skillInfo.consumeMpOnce;
        if (Me.CurrentHP > HpNeed && (Me.CurrentMP >= MpNeed || MpNeed == 0))
        {
            Me.CurrentHP -= HpNeed;
            Me.CurrentMP -= MpNeed;
            return true;
        }
        UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_048"));
        return false;
    }

    private void SpellSkill()
    {
        // Nothing spawns when the skill has no particle. The player's three summoner attacks start
        // from a hand root, which stays hidden until FinishSpell shows it.
        if (SkillParticle != null)
        {
            Vector3 myPos = Me.getRealPosition();
            Vector3 dir = Me.transform.forward;
            Player player = Me as Player;
            if (player != null)
            {
                if (skillInfo.id == PlayerManager.Instance.summonerSkillAttack01.id)
                {
                    myPos = player.root_LeftHand.transform.position;
                    player.root_LeftHand.SetActive(false);
                }
                else if (skillInfo.id == PlayerManager.Instance.summonerSkillAttack02.id)
                {
                    myPos = player.root_RightHand.transform.position;
                    player.root_RightHand.SetActive(false);
                }
                else if (skillInfo.id == PlayerManager.Instance.summonerSkillAttack03.id)
                {
                    myPos = player.root_LeftHand.transform.position;
                    player.root_LeftHand.SetActive(false);
                    player.root_RightHand.SetActive(false);
                }
            }
            Spell(skillInfo, dir, myPos);
        }
    }

    private void FinishSpell()
    {
        if (attachedParticle != null)
        {
            UnityEngine.Object.Destroy(attachedParticle);
        }
        Player player = Me as Player;
        if (player != null)
        {
            if (skillInfo.id == PlayerManager.Instance.summonerSkillAttack01.id)
            {
                player.root_LeftHand.SetActive(true);
            }
            else if (skillInfo.id == PlayerManager.Instance.summonerSkillAttack02.id)
            {
                player.root_RightHand.SetActive(true);
            }
            else if (skillInfo.id == PlayerManager.Instance.summonerSkillAttack03.id)
            {
                player.root_LeftHand.SetActive(true);
                player.root_RightHand.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The skillInfo parameter hides the field, and SpellSkill passes the field. SkillParticle and
    /// enemyPrePos always come from this command.
    /// </summary>
    internal void Spell(DBC_SKILL_CFG skillInfo, Vector3 flyDir, Vector3 myPos)
    {
        {
            GameObject go = GameGoManager.Instance.GetParticleByName(SkillParticle.particle1Name, myPos);
            // A missing particle logs a warning and spawns nothing.
            if (go == null)
            {
                LogManager.LogWarning("找不到特效：" + SkillParticle.particle1Name);
                return;
            }
            // Kept inactive while it is placed and configured, then activated after the switch.
            go.SetActive(false);
            go.transform.position = myPos + new Vector3(0, 0.1f, 0);
            // Flattened so the effect travels and faces level.
            flyDir.y = 0;
            go.transform.rotation = Quaternion.LookRotation(flyDir);
            // Particles not on AttackAll take the layer that hits the caster's opponents: a player
            // caster gets AttackMonster and a monster caster gets AttackPlayer.
            if (go.layer != LayerManager.AttackAll)
            {
                if (Me.gameObject.layer == LayerManager.PlayerLayer)
                {
                    go.layer = LayerManager.AttackMonster;
                }
                else if (Me.gameObject.layer == LayerManager.MonsterLayer)
                {
                    go.layer = LayerManager.AttackPlayer;
                }
            }
            // Keeps the effect playing at normal speed during bullet time.
            if (BulletTimeSystem.Instance.IsPlaying)
            {
                go.AddComponent<PlayParticleNormalSpeed>();
            }
            SkillSpell spell = Utility.addComponent<SkillSpell>(go);
            spell.SkillCfg = skillInfo;
            spell.Owner = Me;
            switch (SkillParticle.runType)
            {
                case 0://默认运动轨迹为直线
                    FlyOnLine(go, flyDir);
                    break;
                case 1://跟随自己自由移动
                    StayWithPeople(go, true);
                    break;
                case 2://生成在自己身体底下
                    StayWithPeople(go, false);
                    break;
                case 3:// 生成在自己感知范围内 
                    // Cases 3, 11 and 12 spawn their own instances through GetParticleGo, so the
                    // first instance is destroyed.
                    AttackAroundPeople(SkillParticle.particle1Name, myPos, skillInfo.range);
                    GameObject.Destroy(go);
                    break;
                case 4:// 生成射线
                    // With a ragdoll root, the ray aims from it at the target position captured in
                    // Init. particle1Params holds subRunType and speed, and subRunType 1 or 2
                    // starts the ray at the left or right hand.
                    if (Me.ragdollRoot != null)
                    {
                        flyDir = (enemyPrePos - Me.ragdollRoot.transform.position).normalized;
                    }
                    string[] rayParam = SkillParticle.particle1Params.Split(',');
                    Int32 subRunType = Convert.ToInt32(rayParam[0]);
                    Int32 speed = Convert.ToInt32(rayParam[1]);
                    if (subRunType == 1)
                    {
                        go.transform.position = Me.root_LeftHand.transform.position;
                    }
                    else if (subRunType == 2)
                    {
                        go.transform.position = Me.root_RightHand.transform.position;
                    }
                    FlyOnLine(go, flyDir, speed);
                    break;
                case 5://在敌人身上生成一个
                    ShowWithEnemy(go, enemyPrePos);
                    break;
                case 6:// 在敌人身上生成一个地面法阵
                    ShowWithEnemy(go, enemyPrePos);
                    // The first child gets its own SkillSpell with the same config and owner.
                    if (go.transform.childCount > 0)
                    {
                        SkillSpell fazhen = Utility.addComponent<SkillSpell>(go.transform.GetChild(0).gameObject);
                        fazhen.SkillCfg = skillInfo;
                        fazhen.Owner = Me;
                    }
                    break;
                case 7:
                    // Cases 7 and 8 attach the effect to a hand root at zero offset.
                    go.transform.parent = Me.root_LeftHand.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    break;
                case 8:
                    go.transform.parent = Me.root_RightHand.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    break;
                case 9:
                    // Cases 9 and 10 launch from a hand, and the two-argument FlyOnLine reads the
                    // speed from particle1Params.
                    myPos = Me.root_LeftHand.transform.position;
                    go.transform.position = myPos;
                    go.transform.rotation = Quaternion.LookRotation(flyDir);
                    FlyOnLine(go, flyDir);
                    break;
                case 10:
                    myPos = Me.root_RightHand.transform.position;
                    go.transform.position = myPos;
                    go.transform.rotation = Quaternion.LookRotation(flyDir);
                    FlyOnLine(go, flyDir);
                    break;
                case 11:
                    // particle1Params holds the range and count for a scatter around the captured
                    // target position.
                    string[] param = SkillParticle.particle1Params.Split(',');
                    int range = Convert.ToInt32(param[0]);
                    int maxNum = Convert.ToInt32(param[1]);
                    SpellRandomAround(SkillParticle.particle1Name, enemyPrePos, range, maxNum);
                    GameObject.Destroy(go);
                    break;
                case 12:
                    // particle1Params holds the fan angle in degrees, the projectile count and the
                    // speed.
                    string[] fanParam = SkillParticle.particle1Params.Split(',');
                    int maxFan = Convert.ToInt32(fanParam[0]);
                    int count = Convert.ToInt32(fanParam[1]);
                    int flySpeed = Convert.ToInt32(fanParam[2]);
                    SpellFan(SkillParticle.particle1Name, myPos, maxFan, count, flySpeed);
                    GameObject.Destroy(go);
                    break;
                case 13:
                    // Attaches this instance to the left hand and a second instance, fetched
                    // without a position, to the right.
                    go.transform.parent = Me.root_LeftHand.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    GameObject anotherOne = GameGoManager.Instance.GetParticleByName(SkillParticle.particle1Name);
                    SkillSpell spell1 = Utility.addComponent<SkillSpell>(anotherOne);
                    spell1.SkillCfg = skillInfo;
                    spell1.Owner = Me;
                    anotherOne.transform.parent = Me.root_RightHand.transform;
                    anotherOne.transform.localPosition = Vector3.zero;
                    anotherOne.transform.localRotation = Quaternion.identity;
                    break;
                default:// 靠在自己身上运动
                    go.transform.rotation = Quaternion.LookRotation(Me.transform.forward);
                    break;
            }

            // Every case reaches this point, and then emission is switched on for each child
            // particle system.
            go.SetActive(true);

            ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in pss)
            {
                ps.enableEmission = true;
            }
        }
    }

    private GameObject GetParticleGo(string name, Vector3 pos)
    {
        // Spawns one extra instance at pos with identity rotation and its own SkillSpell, for the
        // fan, scatter and around-people spells.
        GameObject go = GameGoManager.Instance.GetParticleByName(name, pos);
        go.transform.position = pos;
        go.transform.rotation = Quaternion.identity;
        SkillSpell spell = Utility.addComponent<SkillSpell>(go);
        spell.SkillCfg = skillInfo;
        spell.Owner = Me;
        return go;
    }

    private void SpellFan(string particleName, Vector3 myPos, int maxFan, int count, int speed)
    {
        // Angles start at -maxFan/2 and step by maxFan/count, so maxFan 60 with count 4 gives -30,
        // -15, 0 and 15 degrees from Me's flattened forward.
        float stepAngle = (float)maxFan / count;
        float forwardAngle = -maxFan / 2f;
        for (int i = 0; i < count; i++)
        {
            GameObject go = GetParticleGo(particleName, myPos);
            Vector3 dir = Me.transform.forward;
            dir.y = 0;
            go.transform.rotation = Quaternion.LookRotation(dir);
            float angle = forwardAngle + i * stepAngle;
            go.transform.Rotate(Vector3.up, angle);
            Rigidbody rb = go.GetComponent<Rigidbody>();
            if (rb)
            {
                rb.useGravity = false;
                rb.velocity = go.transform.forward * speed;
            }
        }
    }

    private void ShowWithEnemy(GameObject go, Vector3 ePos)
    {
        // A zero position means no target was captured, so the effect moves range units ahead
        // along Me's forward. Otherwise it sits at the target, 0.1 above the ground.
        if (ePos == Vector3.zero)
        {
            Vector3 forward = Me.transform.forward * skillInfo.range;
            go.transform.position = go.transform.position + forward;
        }
        else
        {
            ePos.y = Utility.getSceneHeight(ePos.x, ePos.z) + 0.1f;
            go.transform.position = ePos;
        }
    }

    private void SpellRandomAround(string particleName, Vector3 myPos, float range, int maxNum)
    {
        for (int i = 0; i < maxNum; i++)
        {
            // Each position is uniform in a square of side 2×range centred on myPos, then snapped
            // to 0.1 above the ground.
            float dx = UnityEngine.Random.Range(-range, range);
            float dz = UnityEngine.Random.Range(-range, range);
            Vector3 newPos = new Vector3(myPos.x + dx, myPos.y, myPos.z + dz);
            newPos.y = Utility.getSceneHeight(newPos.x, newPos.z) + 0.1f;
            GetParticleGo(particleName, newPos);
        }
    }

    private void AttackAroundPeople(string particleName, Vector3 myPos, float range)
    {
        // Puts one particle on each monster within range of myPos, then adds 0 to 2 random extras,
        // since the integer Range excludes 3.
        List<Monster> monsters = MonsterGenerator.Instance.getRangeMonster(myPos, range);
        foreach (Monster m in monsters)
        {
            GetParticleGo(particleName, m.getRealPosition());
        }
        int randomNum = UnityEngine.Random.Range(0, 3);
        SpellRandomAround(particleName, myPos, range, randomNum);
    }

    private void StayWithPeople(GameObject go, bool joinAble)
    {
        // joinAble parents the effect to Me and records it so Release can destroy it. Otherwise
        // the effect stays where it spawned, lifted to 0.1 above the ground.
        if (joinAble)
        {
            attachedParticle = go;
            attachedParticle.transform.parent = Me.transform;
            attachedParticle.transform.localRotation = Quaternion.identity;
            attachedParticle.transform.localPosition = Vector3.zero;
        }
        else
        {
            float height = Utility.getSceneHeight(go.transform.position.x, go.transform.position.z);
            go.transform.position = new Vector3(go.transform.position.x, height + 0.1f, go.transform.position.z);
        }
        Rigidbody rb = go.GetComponent<Rigidbody>();
        if (rb)
        {
            rb.useGravity = false;
        }
    }

    private void FlyOnLine(GameObject go, Vector3 flyDir)
    {
        // Here particle1Params is a single number, the flight speed.
        float speed = Convert.ToSingle(SkillParticle.particle1Params);
        FlyOnLine(go, flyDir, speed);
    }
    private void FlyOnLine(GameObject go, Vector3 flyDir, float speed)
    {
        // Divided by timeScale so the flight keeps real-time speed: speed 10 at timeScale 0.5
        // gives velocity 20.
        speed = (speed / Time.timeScale);
        go.SetActive(true);
        Rigidbody rb = go.GetComponent<Rigidbody>();
        if (rb)
        {
            rb.useGravity = false;
            rb.velocity = flyDir * speed;
        }
    }

    public override bool CanChangeDirection()
    {
        // Any positive canChangeDir allows turning during the skill.
        return skillInfo.canChangeDir > 0;
    }
}
