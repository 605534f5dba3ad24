/*
 * Drives an explosion effect spawned by a spell: it reads its lifetime and sound from the skill's
 * particle config, plays the sound, and removes itself once that lifetime has passed. Owner and
 * SkillCfg must be assigned before Start runs, since Start reads the particle from SkillCfg.
 */
using UnityEngine;

public class SkillExplosion : MonoBehaviour {
	public Character Owner { get; set; }
	
    public DBC_SKILL_CFG SkillCfg { get; set; }
	
	public DBC_PARTICLE SkillParticle { get; set; }

	private float MaxLifeTime = 0;

	private float startTime = 0;
    #region MonoBehaviour
    private void Start()
    {
		startTime = TimeSystem.Instance.GetTimeNow();
		
		SkillParticle = SkillCfg.GetParticle();
		MaxLifeTime = SkillParticle.particle2MaxLife;
		
		PlayAudio();
    }

    private void PlayAudio()
    {
        if (gameObject.audio == null)
        {
            Utility.addComponent<AudioSource>(gameObject);
        }

        // The clip is reloaded only when none is set or its name differs from the configured one.
        if (gameObject.audio.clip == null || gameObject.audio.clip.name != SkillParticle.particle2AudioName)
        {
            gameObject.audio.clip = GameGoManager.Instance.GetAudioByName(SkillParticle.particle2AudioName);
        }

        gameObject.audio.Play();
    }

    private void Update()
    {
        if (TimeSystem.Instance.GetTimeNow() - startTime >= MaxLifeTime)
        {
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

    private void Crash(GameObject obj)
    {
        //碰撞对象
        Character character = obj.GetComponent<Character>();
        // Characters already in ragdoll are skipped; after the first hit the collider is turned
        // off, so only one character takes the damage.
        if (character != null && !character.EnableRagdoll)
        {
            character.OnSkillEnter(SkillCfg, this.Owner);

            //碰撞导致停止攻击(爆炸攻击只会碰撞一次, 碰撞前就禁用collider 防止连续碰撞)
            if(collider != null)
                collider.enabled = false;
        }
    }
    #endregion //MonoBehaviour
}
