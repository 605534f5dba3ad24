/*
 * Chases Me's current target. Init and Tick repath toward the target's real position, and the
 * command finishes once CheckAttackAble passes or the target is gone or unreachable. Ticks where
 * Utility.SkipTick returns true do nothing, and Release always stops movement.
 */
using UnityEngine;

public class CommandMove : CommandBase
{
    /// <summary>
    /// Serves as both the repath stop distance and the attack check range; the one-argument
    /// constructor keeps 1.
    /// </summary>
    private float maxAttackDistance = 1f;
    public CommandMove(Character me)
        : base(me)
    {
    }

    public CommandMove(Character me, float maxAttackDistance)
        : base(me)
    {
        this.Me = me;
        this.maxAttackDistance = maxAttackDistance;
    }
    public override bool EnableBreak()
    {
        return true;
    }

    /// <summary>
    /// Only monsters are checked, and an unreachable position also resets the monster's position
    /// before returning false; other characters always pass.
    /// </summary>
    private bool CheckReachAble(Vector3 pos)
    {
        Monster monster = Me as Monster;
        if (monster != null)
        {
            if (!monster.ReachAble(pos))
            {
                monster.resetPosition();
                return false;
            }
        }
        return true;
    }
    public override void Init()
    {
        startTime = TimeSystem.Instance.GetTimeNow();
        Character target = Me.GetTarget();
        if (target == null || !CheckReachAble(target.getRealPosition()))
        {
            Finish = true;
            return;
        }
        CheckReachAble(target.getRealPosition());
        Me.RePath(target.getRealPosition(), maxAttackDistance);
    }

    public override void Tick()
    {
        if (Utility.SkipTick())
        {
            return;
        }
        Character target = Me.GetTarget();
        if (target == null || !CheckReachAble(target.getRealPosition()))
        {
            Finish = true;
            return;
        }

        if (Me.CheckAttackAble(target, maxAttackDistance))
        {
            Finish = true;
        }
        else
        {
            Me.RePath(target.getRealPosition(), maxAttackDistance);
        }
    }
    public override void Release()
    {
        Me.StopMove();
    }
}
