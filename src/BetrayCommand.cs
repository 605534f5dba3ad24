/*
 * Turns the nearest eligible monster within range into an ally of the caster and halves its magic
 * and physics defence. Candidates are sorted by their distance to the current player. Each owner
 * may have at most one betrayed monster, and a message is shown when that limit is reached. The
 * conversion runs once in Init, and only if the base skill did not finish at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MonsterCompare : IComparer<Monster>
{
    public MonsterCompare()
    {
    }

    /// <summary>
    /// Compares squared distances, which skips square roots and gives the same order as true
    /// distances.
    /// </summary>
    public int Compare(Monster a, Monster b)
    {
		float distA = (a.getRealPosition() - PlayerManager.Instance.CurrentPlayer.getRealPosition()).sqrMagnitude;
		float distB = (b.getRealPosition() - PlayerManager.Instance.CurrentPlayer.getRealPosition()).sqrMagnitude;
        if (distA < distB)
        {
            return -1;
        }
        else if (distA > distB)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}




public class BetrayCommand : CommandSkill
{
	private float betrayRange;
    public BetrayCommand(DBC_SKILL_CFG skill, Character me, float range) 
		: base(skill, me)
    {
		betrayRange = range;
    }

    public override void Init()
    {
        base.Init();

        if (!Finish)
        {
            betray();
        }
    }

    private void betray()
    {
        List<Monster> monsters = MonsterGenerator.Instance.getRangeMonster(Me.transform.position, betrayRange);
        monsters.Sort(new MonsterCompare());
        // betrayLeft counts the conversions still allowed. If it is still 1 after this block, no monster
        // was converted; the limit branch returns after its own message.
        int betrayLeft = 1;
        List<Monster> betrayed = MonsterGenerator.Instance.getBetrayed(Me);
        if (betrayed.Count < betrayLeft)
        {
            foreach (Monster monster in monsters)
            {
                if (monster.CanBetray())
                {
                    monster.Betray();
                    monster.PuppetOwner = Me;
					monster.MonsterConfig.MagicDefence /= 2;
					monster.MonsterConfig.PhysicsDefence /= 2;
                    betrayLeft--;
                    if (betrayLeft <= 0)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_051"));
            return;
        }
        if (betrayLeft == 1)
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_052"));
        }
    }

}
