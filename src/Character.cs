/*
 * Base of every fighter in a level: heroes (Player), monsters (Monster), the tower and scene
 * hazards. It holds HP/MP and the combat stats that subclasses override, resolves hit, miss and
 * critical rates into damage, and owns the command queue (aiManager) and the buffs (buffManager),
 * both ticked by BaseUpdate. It also gives movement and facing, the animator, the ragdoll used by
 * hit-down, floating and death, the weapons in the hands, sounds and the text shown over the head.
 */
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public AIManager aiManager = new AIManager();
    public BuffManager buffManager = new BuffManager();

    public List<WeaponAttach> mWeaponList = new List<WeaponAttach>();
    public GameObject root_LeftHand;
    public GameObject root_RightHand;
    // Root bone of the ragdoll; its rigidbody carries the body while the ragdoll is on.
    public GameObject ragdollRoot;

    public List<DBC_SKILL_CFG> allSkills;

    protected Animator mAnimator;

    public bool Invincible { get; set; }
    public bool OutOfControl { get; set; }
    public bool IsHitBack { get; set; }
    public bool EnableLandEffect { get; set; }
    public bool EnableRagdoll { get; private set; }
    public bool isFloating { get; private set; }
    public int BeHitCount { get; set; }
    public float LastBeHitTime { get; private set; }

    float mCurrentHP;
    float mCurrentMP;
    int mLevel;
    bool deathHandled;
    bool hasSafePosition;
    Vector3 safePosition;
    GameObject hpTarget;
    List<Rigidbody> ragdollBodies = new List<Rigidbody>();
    Vector3 ragdollLocalPos;
    Quaternion ragdollLocalRot;

    protected void Awake()
    {
        // Each character gets its own queue and buffs, also when copied from a prefab.
        aiManager = new AIManager();
        aiManager.Me = this;
        buffManager = new BuffManager();
        buffManager.Me = this;
        mWeaponList = new List<WeaponAttach>(GetComponentsInChildren<WeaponAttach>());
    }

    public virtual void Init()
    {
        aiManager.Me = this;
        buffManager.Me = this;
        foreach (WeaponAttach wa in GetComponentsInChildren<WeaponAttach>())
        {
            if (!mWeaponList.Contains(wa))
            {
                mWeaponList.Add(wa);
            }
        }
        initRagdoll();
        deathHandled = false;
    }

    public virtual void Release()
    {
        buffManager.Release();
    }

    public virtual void Destroy()
    {
        Release();
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs the buffs and the current command; false once the character is dead. The first frame
    /// after a death that no hit handled (damage over time) runs OnDeath. A hero's death is
    /// reported by PlayerManager.
    /// </summary>
    public bool BaseUpdate()
    {
        buffManager.Tick();
        aiManager.Tick();
        if (!IsDead())
        {
            return true;
        }
        if (!deathHandled)
        {
            deathHandled = true;
            OnDeath(0, transform.position, 0f);
        }
        return false;
    }

    #region HP, MP and stats
    public virtual float CurrentHP
    {
        get { return mCurrentHP; }
        set { mCurrentHP = value; }
    }

    public virtual float CurrentMP
    {
        get { return mCurrentMP; }
        set { mCurrentMP = value; }
    }

    public virtual float MaxHp { get { return 0; } }
    public virtual float MaxMp { get { return 0; } }

    public virtual int Level
    {
        get { return mLevel; }
        set { mLevel = value; }
    }

    public bool IsDead()
    {
        return CurrentHP <= 0;
    }

    public virtual void AddHp(float hp)
    {
        CurrentHP += hp;
    }

    public virtual void AddMp(float mp)
    {
        CurrentMP += mp;
    }

    /// <summary>
    /// Damage over time (buffs) is taken like any other damage.
    /// </summary>
    public void ReduceHp(float hp)
    {
        OnDamage(hp, DamageType.Null);
    }

    public virtual float GetPhysicsAttack() { return 0; }
    public virtual float GetMagicAttack() { return 0; }
    public virtual float GetPhysicsDefence() { return 0; }
    public virtual float GetMagicDefence() { return 0; }
    public virtual float GetHitRate() { return 1f; }
    public virtual float GetMissRate() { return 0f; }
    public virtual float GetCriticalHitRate() { return 0f; }
    public virtual float GetCriticalHitTimes() { return 1f; }
    public virtual float GetMoveSpeed() { return 0; }

    /// <summary>
    /// Move speed after the buffs' multipliers.
    /// </summary>
    public float GetCalcMoveSpeed()
    {
        return buffManager.GetMoveSpeed();
    }
    #endregion

    #region Damage
    /// <summary>
    /// The attacker's hit rate less this character's miss rate is the chance to be hit: hit rate
    /// 0.9 against miss rate 0.1 hits 80% of the time.
    /// </summary>
    public bool CanHit(float hitRate)
    {
        return Utility.Probability(hitRate - GetMissRate());
    }

    /// <summary>
    /// Each part is the attacker's attack times the skill's factor of that kind, less this
    /// character's defence of that kind and never below 0; physics and magic are added. A critical
    /// hit, at the attacker's critical rate, multiplies by its critical times. At least 1 is dealt:
    /// attack 20 with factor 1.5 against defence 10 deals 20, or 40 as a double critical. A skill
    /// with no source (a trap's) has no attack and deals the least, 1.
    /// </summary>
    public float CalcDamage(DBC_SKILL_CFG skillCfg, Character skillSource, out DamageType dmgType)
    {
        dmgType = DamageType.Null;
        if (skillSource == null)
        {
            return 1f;
        }
        float physics = skillSource.GetPhysicsAttack() * skillCfg.dmgPhysics - GetPhysicsDefence();
        float magic = skillSource.GetMagicAttack() * skillCfg.dmgMagic - GetMagicDefence();
        float damage = Mathf.Max(physics, 0) + Mathf.Max(magic, 0);
        if (Utility.Probability(skillSource.GetCriticalHitRate()))
        {
            damage *= skillSource.GetCriticalHitTimes();
            dmgType = DamageType.CirticalHit;
        }
        return Mathf.Max(damage, 1f);
    }

    /// <summary>
    /// A skill touching this character, entering from where its source stands.
    /// </summary>
    public void OnSkillEnter(DBC_SKILL_CFG skillCfg, Character skillSource)
    {
        LastBeHitTime = TimeSystem.Instance.GetRealTime();
        Vector3 enterPos = skillSource != null ? skillSource.transform.position : transform.position;
        OnSkillEnter(skillCfg, skillSource, enterPos);
    }

    public virtual void OnSkillEnter(DBC_SKILL_CFG skillCfg, Character skillSource, Vector3 enterPos)
    {
    }

    public void OnDamage(float damage)
    {
        OnDamage(damage, DamageType.Null);
    }

    /// <summary>
    /// Counts the hit; the subclasses lower HP and show the number.
    /// </summary>
    public virtual void OnDamage(float damage, DamageType dmgType = DamageType.Null)
    {
        BeHitCount++;
    }

    protected virtual void OnDeath(int hitBehavior, Vector3 forcePos, float hitStrength)
    {
    }

    public virtual void ReLive()
    {
        CurrentHP = MaxHp;
        CurrentMP = MaxMp;
        deathHandled = false;
        OutOfControl = false;
        RestoreRagdoll();
    }

    /// <summary>
    /// True while the current skill is in its delayed hit-down window.
    /// </summary>
    public bool TriggerDelayHitDown()
    {
        CommandBase cmd = aiManager.GetCurrentCmd();
        if (cmd is CommandSkill)
        {
            return (cmd as CommandSkill).IsTriggerDelayHitDown();
        }
        if (cmd is CommandComboSkill)
        {
            return (cmd as CommandComboSkill).IsTriggerDelayHitDown();
        }
        return false;
    }

    public void ClearBuffEffect()
    {
        buffManager.Clear();
    }

    public virtual bool Blood()
    {
        return false;
    }
    #endregion

    #region Attack and weapons
    public virtual Character GetTarget()
    {
        return null;
    }

    public virtual void Attack(Character target, DBC_SKILL_CFG skillInfo)
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool(skillInfo.aniName, true);
        }
    }

    public virtual void StopAttack(DBC_SKILL_CFG skillInfo)
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool(skillInfo.aniName, false);
        }
        enableWeapon(false, null);
    }

    /// <summary>
    /// Weapons hit only while a skill that uses them is given; they report that skill.
    /// </summary>
    public void enableWeapon(bool enable, DBC_SKILL_CFG skill)
    {
        bool on = enable && skill != null && skill.EnableWeapon;
        foreach (WeaponAttach wa in mWeaponList)
        {
            if (wa == null)
            {
                continue;
            }
            wa.Skill = skill;
            if (wa.collider != null)
            {
                wa.collider.enabled = on;
            }
        }
    }

    public bool CheckAttackAble(Character target, float distance)
    {
        return GetDistance(target.getRealPosition()) <= distance;
    }

    public bool StartDefence()
    {
        if (MyAnimator == null)
        {
            return false;
        }
        MyAnimator.SetBool("Defence", true);
        return true;
    }

    public void StopDefence()
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("Defence", false);
        }
    }
    #endregion

    #region Movement and facing
    public Vector3 getRealPosition()
    {
        if (EnableRagdoll && ragdollRoot != null)
        {
            return ragdollRoot.transform.position;
        }
        return transform.position;
    }

    public float GetDistance(Vector3 pos)
    {
        return Vector3.Distance(getRealPosition(), pos);
    }

    public float GetDistanceSqr(Vector3 pos)
    {
        return (getRealPosition() - pos).sqrMagnitude;
    }

    public float GetHeight()
    {
        return collider != null ? collider.bounds.size.y : 2f;
    }

    public Transform getEffectParentTransform()
    {
        return ragdollRoot != null ? ragdollRoot.transform : transform;
    }

    /// <summary>
    /// Anchor above the head that the HP bar follows: the child HpTarget, or one made at the top.
    /// </summary>
    public GameObject HpTarget
    {
        get
        {
            if (hpTarget == null)
            {
                Transform t = transform.Find("HpTarget");
                if (t != null)
                {
                    hpTarget = t.gameObject;
                }
                else
                {
                    hpTarget = new GameObject("HpTarget");
                    hpTarget.transform.parent = transform;
                    hpTarget.transform.localPosition = new Vector3(0, GetHeight(), 0);
                }
            }
            return hpTarget;
        }
    }

    public void FaceTo(Vector3 pos)
    {
        FaceDir(pos - transform.position);
    }

    public void FaceDir(Vector3 dir)
    {
        dir.y = 0;
        if (dir.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    public bool CanChangeDirection()
    {
        CommandBase cmd = aiManager.GetCurrentCmd();
        return cmd == null || cmd.CanChangeDirection();
    }

    public virtual void MoveByDir(Vector3 moveDir)
    {
        transform.position += moveDir * GetCalcMoveSpeed() * Time.deltaTime;
    }

    public virtual void MoveForward(float distance)
    {
        transform.position += transform.forward * distance;
    }

    public virtual void RePath(Vector3 target)
    {
        RePath(target, 0f);
    }

    public virtual void RePath(Vector3 target, float maxAttackDistance)
    {
        FaceTo(target);
        PlayAnimRun();
    }

    public virtual void StopMove()
    {
        StopAnimRun();
    }

    public virtual void HitBack(Vector3 hitLength)
    {
        transform.position += hitLength;
    }

    /// <summary>
    /// Puts the feet on the ground (layer 22) below, when there is ground.
    /// </summary>
    public void ForceOnFloor()
    {
        Vector3 pos = transform.position;
        float height = Utility.getSceneHeight(pos.x, pos.z);
        if (height > -Utility.MAX_SCENE_HEIGHT)
        {
            transform.position = new Vector3(pos.x, height, pos.z);
        }
    }

    /// <summary>
    /// Remembers the last place with ground below; a character off the ground goes back there.
    /// </summary>
    public void checkDropping()
    {
        if (Utility.isOnFloor(transform.position))
        {
            safePosition = transform.position;
            hasSafePosition = true;
        }
        else if (hasSafePosition)
        {
            resetPosition();
        }
    }

    public void resetPosition()
    {
        if (hasSafePosition)
        {
            transform.position = safePosition;
        }
    }
    #endregion

    #region Animation
    public Animator MyAnimator
    {
        get
        {
            if (mAnimator == null)
            {
                mAnimator = GetComponent<Animator>();
            }
            return mAnimator;
        }
    }

    public float GetAnimatorSpeed()
    {
        return MyAnimator != null ? MyAnimator.speed : 1f;
    }

    public void ApplyAttackSpeed()
    {
        if (MyAnimator != null)
        {
            MyAnimator.speed = 1f;
        }
    }

    public void ResumeAnimatorSpeed()
    {
        ApplyAttackSpeed();
    }

    public virtual void PlayAnimRun()
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("Run", true);
        }
    }

    public virtual void StopAnimRun()
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("Run", false);
        }
    }

    public virtual void PlayAnimBehit()
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("BeHit", true);
        }
    }

    public virtual void StopAnimBehit()
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("BeHit", false);
        }
    }

    public virtual void PlayIdle()
    {
    }

    public virtual void StopIdle()
    {
    }

    /// <summary>
    /// Circling round a target; false when there is no animator to play it.
    /// </summary>
    public bool PlayYouZou()
    {
        if (MyAnimator == null)
        {
            return false;
        }
        MyAnimator.SetBool("YouZou", true);
        return true;
    }

    public void StopYouZou()
    {
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("YouZou", false);
        }
    }
    #endregion

    #region Ragdoll
    /// <summary>
    /// The rigidbodies under the model (weapons aside) are the ragdoll: kinematic until it is
    /// enabled, each reporting hits to this character through HitRagdoll.
    /// </summary>
    public void initRagdoll()
    {
        ragdollBodies.Clear();
        foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
        {
            if (rb.gameObject == gameObject || rb.GetComponent<WeaponAttach>() != null)
            {
                continue;
            }
            if (ragdollRoot == null)
            {
                ragdollRoot = rb.gameObject;
            }
            rb.isKinematic = true;
            HitRagdoll hr = rb.GetComponent<HitRagdoll>();
            if (hr == null)
            {
                hr = rb.gameObject.AddComponent<HitRagdoll>();
            }
            hr.Parent = this;
            ragdollBodies.Add(rb);
        }
        if (ragdollRoot != null)
        {
            ragdollLocalPos = ragdollRoot.transform.localPosition;
            ragdollLocalRot = ragdollRoot.transform.localRotation;
        }
    }

    public virtual void enableRagdoll(bool enable)
    {
        EnableRagdoll = enable;
        if (MyAnimator != null)
        {
            MyAnimator.enabled = !enable;
        }
        foreach (Rigidbody rb in ragdollBodies)
        {
            rb.isKinematic = !enable;
        }
        if (collider != null)
        {
            collider.enabled = !enable;
        }
    }

    public virtual void HitDown()
    {
        StopAnimRun();
        EnableLandEffect = true;
        enableRagdoll(true);
    }

    public virtual void BeFly(Vector3 pos, float impulse)
    {
        HitDown();
        if (ragdollRoot != null && ragdollRoot.rigidbody != null)
        {
            Vector3 dir = (getRealPosition() - pos).normalized;
            ragdollRoot.rigidbody.AddForce(dir * impulse, ForceMode.Impulse);
        }
    }

    public virtual void StartFloating()
    {
        isFloating = true;
        enableRagdoll(true);
        if (ragdollRoot != null && ragdollRoot.rigidbody != null)
        {
            ragdollRoot.rigidbody.AddForce(Vector3.up * 5f, ForceMode.VelocityChange);
        }
    }

    public virtual void StopFloating()
    {
        isFloating = false;
        LeaveRagdoll();
    }

    /// <summary>
    /// A humanoid stands up where its body lies.
    /// </summary>
    public void GetUp()
    {
        LeaveRagdoll();
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("GetUp", true);
        }
    }

    public virtual void RestoreRagdoll()
    {
        LeaveRagdoll();
        OutOfControl = false;
        if (MyAnimator != null)
        {
            MyAnimator.SetBool("GetUp", false);
        }
    }

    void LeaveRagdoll()
    {
        if (!EnableRagdoll)
        {
            return;
        }
        Vector3 pos = getRealPosition();
        enableRagdoll(false);
        if (ragdollRoot != null)
        {
            ragdollRoot.transform.localPosition = ragdollLocalPos;
            ragdollRoot.transform.localRotation = ragdollLocalRot;
        }
        transform.position = new Vector3(pos.x, transform.position.y, pos.z);
    }
    #endregion

    #region Sound and text
    public void PlayAudioByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        AudioSource source = GetComponent<AudioSource>();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        if (!AudioManager.IsEnableSound())
        {
            return;
        }
        source.PlayOneShot(GameGoManager.Instance.GetAudioByName(name));
    }

    public virtual void PlayAudioBeHit()
    {
        PlayAudioByName("Common/Behit");
    }

    public void PlayAudioDefence()
    {
        PlayAudioByName("Common/Defence");
    }

    /// <summary>
    /// A floating label over the character (damage, misses, pickups); nothing is shown without a
    /// main camera to place it.
    /// </summary>
    public void ShowText(string text, Color color)
    {
        if (Camera.main == null)
        {
            return;
        }
        UIDamageManager.Instance.NewDamage(gameObject, text, color);
    }
    #endregion
}
