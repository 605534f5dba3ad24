/*
 * Summons helpers with no spawn particle, and after the summon is released it adds a
 * ZhiZhuWeakness component to the caster.
 */
using UnityEngine;

public class WeaknessCallPuppet : CallPuppet
{
    public WeaknessCallPuppet(DBC_SKILL_CFG skill, Character me, int npcID,
        float callTime, AttackTargetType attackTargetType, int num)
        : base(skill, me, npcID,
            callTime, attackTargetType, string.Empty, num)
    {

    }

    public override void Release()
    {
		base.Release();
		Me.gameObject.AddComponent<ZhiZhuWeakness>();
    }
}
