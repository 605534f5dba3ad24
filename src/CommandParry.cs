/*
 * Plays a parry for its configured lifeTime. Init sets the animator bool named by aniName, plays
 * the audio and spawns the optional particle for the same lifetime. Tick finishes once lifeTime
 * passes, and Release clears the bool.
 */
using DBC;

public class CommandParry : CommandBase
{
    public DBC_SKILL_CFG parrySkill;
    public DBC_PARTICLE SkillParticle;
    public CommandParry(DBC_SKILL_CFG skill, Character me)
        : base(me)
    {
        parrySkill = skill;
        SkillParticle = skill.GetParticle();
    }
    public override void Init()
    {
        startTime = TimeSystem.Instance.GetTimeNow();
        Me.MyAnimator.SetBool(parrySkill.aniName, true);
        Me.PlayAudioByName(parrySkill.audioName);
        if (SkillParticle != null)
        {
            GameGoManager.Instance.GenerateEffect(
            SkillParticle.particle1Name, Me.transform, UnityEngine.Vector3.zero, parrySkill.lifeTime);
        }
    }
    public override void Tick()
    {

        // Uses >=, so a lifeTime of 0 finishes on the first tick.
        if (TimeSystem.Instance.GetTimeNow() - startTime >= parrySkill.lifeTime)
        {
            Finish = true;

        }
    }
    public override void Release()
    {
        Me.MyAnimator.SetBool(parrySkill.aniName, false);
    }
}
