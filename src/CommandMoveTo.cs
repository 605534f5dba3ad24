/*
 * Paths the character to a point and re-paths on each tick that is not skipped. It finishes within
 * 0.1 units of the point or when the expected travel time runs out, and Release stops movement.
 */
using UnityEngine;

public class CommandMoveTo : CommandBase
{
    private Vector3 targetPosition;
	private float MoveTimeOut = 2.0f;

    public CommandMoveTo(Character me, Vector3 targetPos)
        : base(me)
    {
        targetPosition = targetPos;
		float dist = (targetPos - me.transform.position).magnitude;
		// The timeout is straight-line distance over current speed: 6 units at speed 3 gives 2
		// seconds, so a longer winding path ends early.
		MoveTimeOut = dist / me.GetMoveSpeed();
    }

    public override bool EnableBreak()
    {
        return true;
    }

    public override void Init()
    {
		Me.RePath(targetPosition, 0f);
        startTime = TimeSystem.Instance.GetTimeNow();
    }

    public override void Tick()
    {
        if (Utility.SkipTick())
        {
            return;
        }
        Vector3 dir = targetPosition - Me.transform.position;
        float dist = dir.magnitude;
        if (dist < 0.1f)
        {
            Finish = true;
        }
		else
		{
			Me.RePath(targetPosition, 0f);
		}
        costTime = TimeSystem.Instance.GetTimeNow() - startTime;
        if (costTime >= MoveTimeOut)
        {
            Finish = true;
        }

    }

    public override void Release()
    {
		Me.StopMove();
    }
}
