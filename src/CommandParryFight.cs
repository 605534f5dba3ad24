/*
 * A parry skill that keeps the caster invincible from construction until Release. While no
 * bullet-time sequence is playing, it slows global time to 0.3. It also attaches a ParryFight
 * effect, which Release destroys.
 */
using UnityEngine;

public class CommandParryFight : CommandSkill {
  private const int MaxBulletTime = 9999;
  public CommandParryFight(DBC_SKILL_CFG skill, Character me)
    : base(skill, me) {
    me.Invincible = true;
  }
  private GameObject particle;
  public override void Init() {
    base.Init();

    if(!BulletTimeSystem.Instance.IsPlaying)
    {
        UnityEngine.Time.timeScale = 0.3f;
    }

    particle = GameGoManager.Instance.GenerateEffect("ParryFight", Me.transform, Vector3.zero, 10);
    particle.AddComponent<PlayParticleNormalSpeed>();
  }

  public override void Tick() {
    base.Tick();
  }

  public override void Release() {
    base.Release();
    // Time is reset only when bullet time is not playing, so this does not overwrite that
    // sequence's time scale.
    if(!BulletTimeSystem.Instance.IsPlaying)
    {
        UnityEngine.Time.timeScale = 1.0f;
    }

    if (particle != null) {
      particle.SetActive(false);
      GameObject.Destroy(particle);
    }
    Me.Invincible = false;
  }
}
