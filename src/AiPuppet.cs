/*
 * AI of a summoned or betrayed monster: it fights monsters like the monster AI does, and with no
 * monster to fight it follows its owner, walking back when farther than Define.PuppetFollowRange.
 */
using UnityEngine;

public class AiPuppet : AiMonster
{
    protected override CommandBase IdleCommand(Monster me)
    {
        Character owner = me.PuppetOwner;
        if (owner != null && me.GetDistance(owner.getRealPosition()) > Define.PuppetFollowRange)
        {
            Vector3 pos = owner.getRealPosition() + Utility.getRandomHorizonDir() * Define.PuppetBornRange;
            return new CommandMoveTo(me, pos);
        }
        CommandIdle idle = new CommandIdle(me);
        idle.idleTime = Define.PuppetIdleTime;
        return idle;
    }
}
