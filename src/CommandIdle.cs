/// <summary>
/// Waits idleTime seconds, 0.5 by default, from Init on the TimeSystem clock, then marks itself
/// finished.
/// </summary>
public class CommandIdle : CommandBase
{
    public float idleTime = 0.5f;

    public CommandIdle(Character me)
        : base(me)
    {
    }

    public override void Init()
    {
        startTime = TimeSystem.Instance.GetTimeNow();
    }

    public override void Tick()
    {
        float t = TimeSystem.Instance.GetTimeNow() - startTime;
        if (t > idleTime)
        {
            Finish = true;
        }
    }
}
