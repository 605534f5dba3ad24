/*
 * Character reaction states (hit back, parry recoil, death, knockdown, spawn drop, floating, stun
 * and fear) that a state machine drives through init, tick and release, with EnableBreak reporting
 * whether each may be broken off. Each state times itself, either by adding TimeSystem's frame
 * delta to an accumulator or by comparing TimeSystem's current time with a start time, and sets
 * Finish when its duration runs out. Most release methods undo what the constructor or init
 * changed, such as the hit animation, the monster's navigation agent or the animator speed, while
 * DeathState's release destroys the monster.
 */
using UnityEngine;

//向后撞击状态
public class HitBackState : BaseCharacterState
{
    float accuTime;
    float mBeHitTime = 0.4f;
    Vector3 srcPos = Vector3.zero;
    Vector3 moveDir = Vector3.zero;
    float strength =1f;
    /// <summary>
    /// The push direction is fixed here from the character's position at construction, with the
    /// height removed and the length set to one, so a source directly above or below gives a zero
    /// vector and no push.
    /// </summary>
    public HitBackState(Character chara,float beHitTime,Vector3 pos,float strength):base(chara)
	{
        srcPos = pos;
        moveDir = mCharacter.transform.position - srcPos;
        moveDir.y = 0;
        moveDir.Normalize();
        this.strength = strength;
		mBeHitTime = beHitTime;
    }


	public override bool EnableBreak ()
	{
		return true;
	}

	public  override void init()
	{

        mCharacter.PlayAnimBehit();
        // The monster's navigation agent stays disabled while HitBack moves it and is turned back
        // on in release.
        if (mCharacter is Monster)
        {
            (mCharacter as Monster).Agent.enabled = false;
        }
        mCharacter.IsHitBack = true;
        if (mCharacter.Blood())
        {
            GameGoManager.Instance.GenerateBeHitEffect(mCharacter.getEffectParentTransform());
        }

        
	}

	public  override void tick()
	{
	   accuTime += TimeSystem.Instance.GetDeltaTime();

	   // With the default 0.4 s and a 60 fps delta of about 0.0167 s, the push runs for about 24
	   // frames, moving moveDir * delta * strength each frame, which adds up to about 0.4 *
	   // strength units.
	   if(accuTime > mBeHitTime)
	   {
            accuTime = 0;
			this.Finish = true;  
	   }
	   else
	   {
			 mCharacter.HitBack( moveDir * TimeSystem.Instance.GetDeltaTime() * strength);
	   }
	}

	public  override void release()
	{
      mCharacter.StopAnimBehit();
      if (mCharacter is Monster)
      {
          (mCharacter as Monster).Agent.enabled = true;
      }
      mCharacter.IsHitBack = false;
	}
}

//被格挡，向后撞击
public class ParryBackState :BaseCharacterState
{
    float accuTime;
    float mBeHitTime = 0.2f;
    Vector3 srcPos = Vector3.zero;
    Vector3 moveDir = Vector3.zero;

	public ParryBackState (Character chara,Vector3 pos):base(chara)
	{
		srcPos = pos;
		// Unlike HitBackState, this vector is neither flattened nor normalized, so the push grows
		// with the distance to srcPos: a distance of 2 over the 0.2 s window moves the character
		// about 0.4 units.
		moveDir = mCharacter.transform.position - srcPos;
	}

	public  override void init()
	{

        mCharacter.PlayAnimBehit();
		mCharacter.FaceTo(srcPos);
        mCharacter.PlayAudioDefence();
	}

	public  override void tick()
    {
        accuTime += TimeSystem.Instance.GetDeltaTime();

        if (accuTime > mBeHitTime)
        {
            accuTime = 0;
            this.Finish = true;
        }
        else
        {
            mCharacter.HitBack(moveDir * TimeSystem.Instance.GetDeltaTime());
        }
    }

	public  override void release()
	{
        mCharacter.StopAnimBehit();
    }
}

//死亡状态
public class DeathState:BaseCharacterState
{
    float mTimeToDeath = 1f;
    float mTimeToFadeOut = 0.6f;
    Vector3 mForcePos;
    float mImpulse;
    bool mCutBody = false;
    int hitBehavior;
    Monster monster;

    public DeathState(Character chara,float timeToDeath
        , int pHitBehavior,Vector3 forcePos , float impulse):base(chara)
	{ 
        mTimeToDeath = timeToDeath;
		mTimeToFadeOut = timeToDeath * 0.6f;
        mForcePos = forcePos;
        mImpulse = impulse;
        hitBehavior = pHitBehavior;
        monster = mCharacter as Monster;
        // The cut-body flag is an OR of four conditions: bullet time is playing, the hit behavior
        // is BehaviorHitBroken, a roll when a ragdoll is enabled, and one more independent roll.
        mCutBody = BulletTimeSystem.Instance.IsPlaying;
        mCutBody |= hitBehavior == Define.BehaviorHitBroken;
        mCutBody |= (chara.EnableRagdoll && Utility.Probability(0.3f));
        mCutBody |= Utility.Probability(0.05f);
       
	}

	public override void init()
	{
        monster.AskDeadHelp();
        monster.PlayAudioDead();
        monster.HideHp();
        monster.ClearBuffEffect();
        // DeadTrigger runs before the branch below, so rewards, the death event and the DestroyNPC
        // hand-off happen whichever death style is chosen.
        DeadTrigger();
        // A configured death animation takes priority over the cut body; that branch and the
        // knockdown branch leave Finish to the timer in tick, while the cut-body branch finishes
        // at once.
        if (!string.IsNullOrEmpty(monster.MonsterConfig.deadName))
        {
            monster.MyAnimator.SetBool(monster.MonsterConfig.deadName, true);          
        }
        else if (mCutBody)
        {
            ShowDeadBody();
            Finish = true;

        }
        else
        {
            monster.HitDown();
            if (Utility.Probability(Define.CutHeadRate))
            {
                monster.CutHead();
            }
        }
       
	}
	void DeadTrigger()
	{
        if (monster != null)
        {
            monster.CheckReward();
            // The monster-dead event is pushed only for enemies that are not puppets.
            if (monster.IsEnemy() && !monster.IsPuppet())
            {

                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_MONSTER_DEAD);

            }
            MonsterGenerator.Instance.DestroyNPC(monster);
        }
	}

	void  ShowDeadBody()
	{
		// Without a ragdoll rigidbody no body is spawned, but init still sets Finish in the
		// cut-body branch.
		if(monster.ragdollRoot == null || monster.ragdollRoot.rigidbody == null)
		{
			return;
        }

        Vector3 direction = monster.gameObject.transform.position - mForcePos;
        direction.Normalize();

		// The force points from the hit position toward the monster and is scaled by the impulse
		// and the ragdoll's mass.
		Vector3 force = direction * mImpulse * monster.ragdollRoot.rigidbody.mass;

        string modelRes;

		// Half of the spawned bodies use the monster's own configured model, the rest use the
		// shared default.
		if(UnityEngine.Random.Range(0f,1f) < 0.5f)
			 modelRes = monster.MonsterConfig.deadModel;
		else
			modelRes = Define.DeadBodyModel; 

	
		GameGoManager.Instance.GenerateDeadBody(monster.getRealPosition(),monster.transform.rotation,force,modelRes); 
	}
	float accuTime;
	bool alreadyFade = false;
	public override void tick()
	{
		accuTime += TimeSystem.Instance.GetDeltaTime();

		// Once the death time passes, tick calls release itself, which destroys the monster, and
		// the fade check below still runs in that same tick.
		if(accuTime > mTimeToDeath)
		{
            accuTime = 0;

            Finish = true;

            release();
            
		}

		// alreadyFade keeps the dissolve and the bat particles to a single run; with timeToDeath 1
		// the fade starts at 0.6 s and the monster is destroyed after 1 s.
		if( !alreadyFade && accuTime > mTimeToFadeOut)
		{
            alreadyFade = true;
            Utility.SetSkinnedMeshDissolve(monster.gameObject, Color.white);

            monster.DissolveBrokenBody();
            GameGoManager.Instance.GenerateEffect(Define.Particle_DeadBats, monster.getEffectParentTransform(),
                Vector3.zero, 2f);

		}
	}

	public override void release()
	{
        monster.Destroy();
    }
}


//被击倒
public class HitDown : BaseCharacterState
{
    const float PlayerHitDownTime = 2.5f;
    const float GetUpTime = 3.5f;
    float accuTime;
    /// <summary>
    /// Non-player characters stay down 3.5 s, players 2.5 s, and ShowBornStyle overwrites this
    /// after the base constructor.
    /// </summary>
    protected float MaxTime = GetUpTime;
    bool inGetUp = false;
    float finishTime = 10;

	public HitDown (Character chara):base(chara)
	{
        
		if(chara is Player)
		{
			MaxTime = PlayerHitDownTime;
		}
        GameGoManager.Instance.GenerateBeHitEffect(mCharacter.getEffectParentTransform());
        // OutOfControl is set here, and this class's release does not clear it; release only
        // restores the ragdoll.
        mCharacter.OutOfControl = true;

	}

	public override void init()
	{
		mCharacter.HitDown();
	}

	public override void tick()
	{
        accuTime += TimeSystem.Instance.GetDeltaTime();

        // Humanoid animators call GetUp and wait another GetUpTime, so a player finishes after
        // about 6 s; for other animators finishTime equals accuTime, and the strict comparison
        // below ends the state on the next tick.
        if (!inGetUp && accuTime > MaxTime)
        {
            if (mCharacter.MyAnimator.isHuman)
            {
                mCharacter.GetUp();
                finishTime = accuTime + GetUpTime;
            }
            else
            {
                finishTime = accuTime;
            }
            inGetUp = true;
        }

        if (inGetUp && accuTime > finishTime)
        {
            accuTime = 0;//特殊情况手动归0

            Finish = true;
        }
	}

    public override void release()
    {
        mCharacter.RestoreRagdoll();
    }

	public override bool EnableBreak ()
	{
		return false;
	}
    
}


public class ShowBornStyle : HitDown
{
    public ShowBornStyle(Character chara,float maxTime):base(chara)
    {
        MaxTime = maxTime;
    }

    public override void init()
    {
        base.init();
        // A downward force of 100 times the ragdoll mass is applied once, which requires
        // ragdollRoot and its rigidbody to exist.
        Vector3 force = Vector3.down * 100f * mCharacter.ragdollRoot.rigidbody.mass;
        mCharacter.ragdollRoot.rigidbody.AddForce(force, ForceMode.Force);
    }

    public override void tick()
    {
        base.tick();
    }

    public override void release()
    {
        base.release();
    }


}


//漂浮状态
public class Floating : BaseCharacterState
{
    public Floating(Character chara) : base(chara)
	{ 
	}

	public override bool EnableBreak()
	{
		return false;
	}

	public override void init()
	{
		mCharacter.StartFloating();
	}

	public override void tick()
	{
		Vector3 pos = mCharacter.ragdollRoot.transform.position;
		Ray ray = new Ray() { direction = -Vector3.up, origin = pos };
		RaycastHit rhit;

		// The state ends as soon as a downward ray from the ragdoll root finds no ground layer, or
		// once the rigidbody is missing or asleep.
		if (!Physics.Raycast(ray, out rhit, Mathf.Infinity, LayerManager.GroundLayerMask))
		{
			Finish = true;
			return;
		}

		if (mCharacter.ragdollRoot.rigidbody == null || mCharacter.ragdollRoot.rigidbody.IsSleeping())
		{
			Finish = true;
		}
	}

	public override void release()
	{
		mCharacter.StopFloating();
	}
}



//原地停顿
public class StunState : BaseCharacterState
{
    float stopStartTime;
    float stopTime; //单位 s
	

	public StunState (Character ch, float stopTime):base(ch)
	{
		this.stopTime = stopTime;
		// The stun buff is added at construction, before init runs.
		ch.buffManager.AddBuff (Define.BuffStun);
	}

	public override bool EnableBreak ()
	{
		return false;
	}

	public override void init ()
	{
		stopStartTime = TimeSystem.Instance.GetTimeNow ();
        if (mCharacter.MyAnimator != null)
        {
            // A near-zero animator speed freezes the pose without setting it to zero, and release
            // restores a speed of 1.
            mCharacter.MyAnimator.speed = 0.0001f;
        }
        mCharacter.OutOfControl = true;
	}

	public override void  tick ()
    {
        // Stun and fear measure elapsed time against the absolute clock rather than summing
        // deltas.
        if ((TimeSystem.Instance.GetTimeNow() - stopStartTime) > stopTime)
        {
            Finish = true;
        }
    }

   public override void release ()
    {
		mCharacter.OutOfControl = false;

        if (mCharacter.MyAnimator != null)
        {
            mCharacter.MyAnimator.speed = 1f;
        }

    }
}


//恐惧状态(跑开)
public class FearState : BaseCharacterState
{
    float stopStartTime;
    float stopTime; //单位 s

    Character enemy;

    public FearState(Character me,Character pEnemy,float stopTime):base(me)
	{
		this.stopTime = stopTime;
        enemy = pEnemy;
        me.buffManager.AddBuff(Define.BuffFear);
        // Repathing starts at construction, and tick repeats it on every tick that
        // Utility.SkipTick does not skip.
        RunAway();
	}

	public override bool EnableBreak()
	{
		return false;
	}

	public override void init()
	{
        stopStartTime = TimeSystem.Instance.GetTimeNow();
	}

	public override void tick()
	{
		float dif = TimeSystem.Instance.GetTimeNow() - stopStartTime;

        if (dif > stopTime)
        {
            Finish = true;
        }
        else if (!Utility.SkipTick())
        {
            RunAway();
        }
	}

    void RunAway()
    {
        // The target mirrors the enemy through the character: with the character at (0,0,0) and
        // the enemy at (3,0,4), the path goes to (-3,0,-4).
        Vector3 awayFromEnemy = mCharacter.getRealPosition() - enemy.getRealPosition();

        Vector3 pathPos = awayFromEnemy + mCharacter.getRealPosition();

        mCharacter.RePath(pathPos);
    }

	public override void release()
	{
        mCharacter.StopMove();
    }
}
