/*
 * Strafes Me sideways around a target while facing it. Each Tick turns Me to the target and steps
 * along Me's flattened right vector at a tenth of its move speed, so speed 5 gives 0.5 units per
 * second. The command ends when the target is null, leaves the 2-unit attack range, or maxTime
 * passes.
 */
using System;
using UnityEngine;

public class CommandRotationWith : CommandBase
{
    private Character rotationTarget;

    private float currentAngle;

    private int maxTime = 1;
    private DateTime startTime = DateTime.MinValue;

    public CommandRotationWith(Character me, Character rotationTarget)
        : base(me)
    {
        this.rotationTarget = rotationTarget;
        // The integer Range excludes its maximum, which gives 3 to 6 seconds, timed on the system
        // clock rather than TimeSystem.
        maxTime = UnityEngine.Random.Range(3, 7);
    }

    public override bool EnableBreak()
    {
        return true;
    }

    public override void Init()
    {
        Finish = !Me.PlayYouZou();
        startTime = DateTime.Now;
    }

    public override void Tick()
    {
        if (rotationTarget == null)
        {
            Finish = true;
            return;
        }
        Me.FaceTo(rotationTarget.getRealPosition());
        Vector3 v = Me.transform.right * TimeSystem.Instance.GetDeltaTime()
            * Me.GetCalcMoveSpeed() / 10;
        v = new Vector3(v.x, 0, v.z);
        Me.transform.position += v;

        if ((DateTime.Now - startTime).TotalSeconds > maxTime)
        {
            Finish = true;
        }
        if (!Me.CheckAttackAble(rotationTarget, 2f))
        {
            Finish = true;
        }
    }
    public override void Release()
    {
        Me.StopYouZou();
    }
}
