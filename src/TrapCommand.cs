/*
 * Acts exactly as its base skill; Init only calls the base setup.
 */
using UnityEngine;

public class TrapCommand:CommandSkill
{


    public TrapCommand(DBC_SKILL_CFG skill, Character me)
        :base(skill,me)
    {

    }

    public override void Init()
    {
        base.Init();

    }
}
