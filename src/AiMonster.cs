/*
 * The monster AI that a monster's AIManager runs whenever no command is running. It keeps hate on
 * its original target (the hero, the tower or another monster) when nothing else is hated, uses a
 * skill when the target is in its range, otherwise chases it to a skill's range; after each attack
 * it pauses or circles the target, and with no target it idles or wanders. Reactions to hits and
 * calls for help happen in Monster itself and show up here as hate.
 */
using UnityEngine;

public class AiMonster
{
    bool justAttacked;

    public virtual CommandBase NextCommand(Monster me)
    {
        if (me.IsDead() || me.OutOfControl)
        {
            return null;
        }

        Character target = FindTarget(me);
        if (target == null)
        {
            return IdleCommand(me);
        }

        if (justAttacked)
        {
            justAttacked = false;
            if (Utility.Probability(0.3f))
            {
                return new CommandRotationWith(me, target);
            }
            return new CommandIdle(me);
        }

        DBC_SKILL_CFG skill = me.GetAttackableSkill(target.getRealPosition());
        if (skill != null)
        {
            justAttacked = true;
            return new CommandSkill(skill, me);
        }

        DBC_SKILL_CFG chaseSkill = me.getRandomSkill();
        float range = chaseSkill != null ? chaseSkill.range : 1f;
        if (me.CheckAttackAble(target, range))
        {
            return new CommandIdle(me);
        }
        return new CommandMove(me, range);
    }

    /// <summary>
    /// The most hated target, else the original one, which is then hated for a while so that the
    /// commands (which ask GetTarget) follow it.
    /// </summary>
    protected Character FindTarget(Monster me)
    {
        Character target = me.GetTarget();
        if (target != null)
        {
            return target;
        }
        target = me.GetOriginalTarget();
        if (target == null || target.IsDead())
        {
            return null;
        }
        me.LockTargetForAWhile(target);
        return me.GetTarget();
    }

    protected virtual CommandBase IdleCommand(Monster me)
    {
        return Utility.getMonsterIdleCommand(me);
    }
}
