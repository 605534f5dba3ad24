/*
 * Keeps the character invincible with the Huixue animator flag set until it owns no puppets, then
 * clears both on Release.
 */
using UnityEngine;

public class Weakness : CommandBase
{
	public Weakness(Character me) 
		: base(me)
	{
	}

	public override void Init ()
	{
		Me.MyAnimator.SetBool("Huixue", true);
		Me.Invincible = true;
	}

	public override void Release ()
	{
		Me.MyAnimator.SetBool("Huixue", false);
		Me.Invincible = false;
	}

	public override void Tick ()
	{
		if (MonsterGenerator.Instance.getPuppets(Me).Count == 0)
		{
			Finish = true;
		}
	}


}
