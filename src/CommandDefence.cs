/*
 * Holds Me in a defending stance for maxLife seconds of TimeSystem delta time, and ends at once if
 * StartDefence refuses. AddBeHit turns Me toward each attacker and starts a 0.3 s push-back that
 * Tick applies.
 */
using UnityEngine;

public class CommandDefence : CommandBase
{
    private float accuTime = 0f;
    public float maxLife = 2f;// 抵御2s后自动失效，避免无限连招
    private float startMoveTime = 0;
    private Vector3 moveDir = Vector3.zero;
    /// <summary>
    /// Counts down once per hit in AddBeHit; EnableBreak allows breaking only below zero, so from
    /// the eleventh hit.
    /// </summary>
    private float MaxDefenceLife = 10f;
    public CommandDefence(Character me)
        : base(me)
    {
    }

    public CommandDefence(Character me, float life)
        : base(me)
    {
        maxLife = life;
    }

    public override void Init()
    {
        startTime = TimeSystem.Instance.GetTimeNow();
        // -1 keeps the push-back branch idle until the first hit.
        startMoveTime = -1f;
        Finish = !Me.StartDefence();
    }
    public override void Tick()
    {
        accuTime += TimeSystem.Instance.GetDeltaTime();
        if (accuTime > maxLife)
        {
            accuTime = 0;
            Finish = true;
        }
        else if (TimeSystem.Instance.GetTimeNow() - startMoveTime < 0.3f)
        {
            // moveDir is not normalised, so an attacker 2 units away pushes at 2 units per second.
            Me.HitBack(moveDir * TimeSystem.Instance.GetDeltaTime());
        }
    }
    public override void Release()
    {
        Me.StopDefence();
    }

    public override bool EnableBreak()
    {
        return MaxDefenceLife < 0;
    }

    internal void AddBeHit(Character skillSource)
    {
        Me.PlayAudioByName("Common/Defence");
        startMoveTime = TimeSystem.Instance.GetTimeNow();
        Me.FaceTo(skillSource.transform.position);
        moveDir = Me.transform.position - skillSource.transform.position;
        MaxDefenceLife--;
    }
}
