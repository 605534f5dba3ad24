/*
 * Handles hits and landings for one ragdoll body part of a Character. For a living parent,
 * OnTriggerEnter looks for a skill source on the other collider: a Weapon-tagged attachment, a
 * SkillSpell with no second particle, or a SkillExplosion. It reports that source through
 * Parent.OnSkillEnter once the parent's hit cooldown has passed, and always pushes the rigidbody
 * away from the collider. OnCollisionStay adds up the time spent touching the default layer and,
 * after one second, ends a Floating state command. reset clears that timer.
 */
using UnityEngine;

public class HitRagdoll : MonoBehaviour
{
    public Character Parent;
    Rigidbody rigbody;

    /// <summary>
    /// Seconds spent in contact with the default layer, summed from TimeSystem deltas. Only reset()
    /// sets it back to zero.
    /// </summary>
    float stayTime = 0f;
    void OnTriggerEnter(Collider other)
    {
        if (!Parent.IsDead())
        {
            DBC_SKILL_CFG skCfg = null;
            Character owner = null;
            float time = TimeSystem.Instance.GetRealTime();
            // Minimum gap after Parent.LastBeHitTime before another hit registers: 0.25 s during
            // bullet time and 0.5 s otherwise.
            float lastBeHitInterval = BulletTimeSystem.Instance.IsPlaying ? 0.25f : 0.5f;
            if (time - Parent.LastBeHitTime > lastBeHitInterval)
            {
                if (other.gameObject.tag == "Weapon")
                {
                    WeaponAttach wa = other.gameObject.GetComponent<WeaponAttach>();
                    if (wa != null && wa.Skill != null)
                    {
                        skCfg = wa.Skill;
                        owner = wa.Owner;
                    }
                }
                else
                {
                    SkillSpell skillSp = other.gameObject.GetComponent<SkillSpell>();
                    // Only spells with an empty particle2Name count as direct hits. For any other
                    // object, the code looks for a SkillExplosion instead.
                    if (skillSp != null && string.IsNullOrEmpty(skillSp.SkillParticle.particle2Name))
                    {
                        skCfg = skillSp.SkillCfg;
                        owner = skillSp.Owner;
                    }
                    else
                    {
                        SkillExplosion explosion = other.gameObject.GetComponent<SkillExplosion>();
                        if (explosion != null)
                        {
                            skCfg = explosion.SkillCfg;
                            owner = explosion.Owner;
                        }
                    }
                }

                if (skCfg != null && owner != null)
                {
                    Parent.OnSkillEnter(skCfg, owner);
                }
            }

            if (rigbody == null)
            {
                rigbody = gameObject.GetComponent<Rigidbody>();
            }

            // The push happens even during the cooldown, when skCfg stays null, and then the
            // strength falls back to 5, as it also does for a skill whose hitStrength is 0.
            // VelocityChange ignores mass, so the part gains that many units per second of
            // velocity away from the other collider, whatever the distance.
            Vector3 diff = transform.position - other.transform.position;
            float hitStre = skCfg != null ? (skCfg.hitStrength != 0 ? skCfg.hitStrength : 5) : 5;
            Vector3 force = diff.normalized * hitStre;
            rigbody.AddForce(force, ForceMode.VelocityChange);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        bool onTheGround = false;
        foreach (ContactPoint cp in collision.contacts)
        {
            // The first contact against the default layer counts as ground. It adds one frame of
            // time and fires the landing effect only if EnableLandEffect is set, clearing that
            // flag.
            if (cp.otherCollider.gameObject.layer == LayerManager.DefaultLayer)
            {
                onTheGround = true;

                stayTime += TimeSystem.Instance.GetDeltaTime();

                if (Parent.EnableLandEffect)
                {
                    Parent.EnableLandEffect = false;
                    GameGoManager.Instance.GenerateLandedEffect(Parent.getEffectParentTransform());
                }

                break;
            }
        }
        // After more than one second on the ground, an unfinished CommandState whose state is
        // Floating is marked finished.
        if (onTheGround && stayTime > 1)
        {
            CommandBase command = Parent.aiManager.GetCurrentCmd();
            if (command is CommandState && !command.Finish)
            {
                CommandState commandState = (CommandState)command;
                if (commandState.state is Floating)
                {
                    commandState.state.Finish = true;
                }
            }
        }
    }

    public void reset()
    {
        stayTime = 0f;
    }
}
