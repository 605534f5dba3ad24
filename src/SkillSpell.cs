/*
 * Drives a spell projectile that damages characters it touches and may burst into a
 * SkillExplosion. Start reads lifetime and sound from the skill's particle config, and when the
 * lifetime runs out, Update spawns the explosion and removes the projectile. On contact, a skill
 * with an explosion particle bursts and is destroyed, while one without deals damage directly
 * through the hit character's OnSkillEnter.
 */
using UnityEngine;

public class SkillSpell : MonoBehaviour
{
    /// <summary>
    /// Minimum real-time gap, in seconds, between repeated hits from a lingering trigger contact.
    /// </summary>
    private const float stayDelta = 0.5f;

    public Character Owner { get; set; }
	
    public DBC_SKILL_CFG SkillCfg { get; set; }
	
	public DBC_PARTICLE SkillParticle { get; set; }

    public float MaxLifeTime = 0;

    private float startTime = 0;

    private float lastStay;

    #region MonoBehaviour
    private void Start()
    {
        startTime = TimeSystem.Instance.GetTimeNow();

        // Without a skill config, no particle is read and MaxLifeTime keeps its inspector value.
        if (SkillCfg != null)
        {
            SkillParticle = SkillCfg.GetParticle();
            MaxLifeTime = SkillParticle.particle1MaxLife;

            PlayAudio();
        }
    }

    private void PlayAudio()
    {
        if (gameObject.audio == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
    	
    	// The AudioSource is added even when sound is disabled; playback is then skipped.
    	if (!AudioManager.IsEnableSound()) return;

    	if(SkillParticle.particle1AudioName != null)
    	{
        	if (gameObject.audio.clip == null || gameObject.audio.clip.name != SkillParticle.particle1AudioName)
        	{
           	 gameObject.audio.clip = GameGoManager.Instance.GetAudioByName(SkillParticle.particle1AudioName);
        	}
    	}

        gameObject.audio.Play();
    }

    private void Update()
    {
        if (TimeSystem.Instance.GetTimeNow() - startTime >= MaxLifeTime)
        {
            GenerateExplosion();
            GameObjectManager.Instance.DestroyObject(this.gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Crash(collision.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        Crash(other.gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        // lastStay starts at zero, so the first stay hits at once. Later stays are throttled: one
        // 0.3 s after the last is ignored, one 0.6 s after fires.
        if (Time.realtimeSinceStartup - lastStay > stayDelta)
        {
            lastStay = Time.realtimeSinceStartup;
            Crash(other.gameObject);
        }
    }

    private void Crash(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // When an explosion particle is configured, any object, not just a character, triggers the
        // burst.
        if (GenerateExplosion())
        {
            //处理造成伤害与碰撞只有碰撞后爆才会有碰撞
            GameObjectManager.Instance.DestroyObject(this.gameObject);
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            //碰撞对象
            Character character = obj.GetComponent<Character>();
            if (character != null && this.Owner != null && !character.EnableRagdoll)
            {
                character.OnSkillEnter(SkillCfg, Owner);
                
                // Only a hit on a Player disables the collider; monsters keep being hit on later
                // contacts.
                if (character is Player)
                {
                    //释放者碰撞后，禁用collider 防止连续碰撞
                    collider.enabled = false;
                }
            }
        }
    }

    private bool GenerateExplosion()
    {
        if (SkillCfg == null || string.IsNullOrEmpty(SkillParticle.particle2Name))
        {
            return false;
        }

        GameObject goExplosion = GameGoManager.Instance.GetParticleByName(SkillParticle.particle2Name);

        if (goExplosion != null)
        {
            goExplosion.transform.position = this.gameObject.transform.position;
            // Copying the skill and owner lets the explosion apply damage the same way the spell
            // would.
            SkillExplosion explosion = Utility.addComponent<SkillExplosion>(goExplosion);
            goExplosion.layer = this.gameObject.layer;//设置图层(怪物子弹造成自己伤害时 用于处理碰撞)
            explosion.SkillCfg = SkillCfg;
            explosion.Owner = Owner;
        }
        return true;
    }
    #endregion //MonoBehaviour
}
