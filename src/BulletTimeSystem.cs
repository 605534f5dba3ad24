/*
 * Slow-motion mode limited by an energy pool measured in real seconds. Play slows game time and
 * the physics step tenfold, switches the camera and attaches a particle. Tick must be called while
 * playing: it drains energy by unscaled elapsed time, speeds the player animator to compensate,
 * and calls Stop when energy runs out or the player is gone. Stop restores the time scales, the
 * camera and the attack animation speed.
 */
using UnityEngine;

public class BulletTimeSystem
{
  public static readonly BulletTimeSystem Instance = new BulletTimeSystem();

  private float NormalTimeScale = 1f;
  public const float BulletTimeScale = 0.1f;
  public const float InverBulletTimeScale = 9f;
  public const float NormalInverBulletTimeScale = 10f;

  private float NormalFixedDeltaTime = 0.02f;

  private float startTime;
  private float lastTickTime;

  private const float zoomTarget = 0.1f;

  private UnityEngine.GameObject particle;

  public bool IsPlaying { get; set; }

  public float TimeEnergy { get; set; }

  public void Play()
  {
    // Needs at least 15 energy, which Reset grants.
    if (TimeEnergy < Define.BulletTimeMaxEnergy || SceneCamera.Instance.IsPlayingBulletTimeAnim())
      return;

    startTime = Time.realtimeSinceStartup;
    lastTickTime = startTime;
    IsPlaying = true;

    Time.timeScale = BulletTimeScale;
    // Scaling the step with timeScale keeps physics steps per real second constant: 0.02 × 0.1 =
    // 0.002 game seconds per step.
    Time.fixedDeltaTime = this.NormalFixedDeltaTime * Time.timeScale; //固定TimeScale时，物理帧率保持不变

    SceneCamera.Instance.Set2BulletTimeCamera();

    particle = GameGoManager.Instance.GetParticleByName("UI/BTime");

    if (particle != null)
    {
      particle.AddComponent<PlayParticleNormalSpeed>();
      particle.transform.parent = Camera.main.transform;
      particle.transform.localPosition = Vector3.zero;
      particle.transform.localRotation = Quaternion.identity;
    }
  }

  public float GetNormalDeltaTime()
  {
    return Time.deltaTime * InverBulletTimeScale;
  }

  public void Reset()
  {
    TimeEnergy = Define.BulletTimeMaxEnergy;
    startTime = 0;
    IsPlaying = false;
    Time.timeScale = NormalTimeScale;
    Time.fixedDeltaTime = NormalFixedDeltaTime;
  }

  public void Tick()
  {
    if (IsPlaying)
    {
      // Real time is used so the drain is not slowed by the reduced timeScale.
      float useTime = Time.realtimeSinceStartup - lastTickTime;
      lastTickTime = Time.realtimeSinceStartup;

      TimeEnergy -= useTime;

      Animator anim = PlayerManager.Instance.CurrentPlayer != null ? PlayerManager.Instance.CurrentPlayer.MyAnimator : null;
      if (anim != null)
      {
        if (anim.GetBool("Run"))
        {
          // Speed 10 while running fully undoes the 0.1 time scale; speed 9 otherwise leaves other
          // actions slightly slowed.
          anim.speed = NormalInverBulletTimeScale;
        }
        else
        {
          anim.speed = InverBulletTimeScale;
        }
      }

      if (TimeEnergy <= 0 || PlayerManager.Instance.CurrentPlayer == null)
      {
        Stop();
      }
    }
  }

  public void AddDefaultEnergy()
  {
    AddPercentEnergy(0.05f);
  }

  public void AddPercentEnergy(float percent)
  {
    // The cap is checked before adding, so energy can pass 15: at 14.5, a 5% gain gives 15.25.
    if (TimeEnergy >= Define.BulletTimeMaxEnergy)
      return;

    TimeEnergy += Define.BulletTimeMaxEnergy * percent;
  }

  public void Stop()
  {
    IsPlaying = false;
    Time.timeScale = NormalTimeScale;
    Time.fixedDeltaTime = NormalFixedDeltaTime;

    if (PlayerManager.Instance.CurrentPlayer != null
        && PlayerManager.Instance.CurrentPlayer.MyAnimator != null)
    {
      PlayerManager.Instance.CurrentPlayer.ApplyAttackSpeed();
    }

    SceneCamera.Instance.ExitBulletTimeCamera();

    if (particle != null)
    {
      GameObject.Destroy(particle);
    }

    if (PlayerManager.Instance.CurrentPlayer != null)
    {
      PlayerManager.Instance.CurrentPlayer.CheckDead();
    }
  }

  internal void TogglePlay()
  {
    if (IsPlaying)
    {
      Stop();
    }
    else
    {
      Play();
    }
  }
}
