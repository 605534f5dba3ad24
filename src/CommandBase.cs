/*
 * One thing a character does for a while (a skill, a move, a hit reaction), run by its AIManager:
 * Init when it starts, Tick each frame until Finish is set, then Release. EnableBreak says whether
 * a new command may cut it short, CanChangeDirection whether the hero may turn meanwhile.
 */
public class CommandBase
{
    public Character Me;
    public bool Finish;
    public float startTime;
    public float costTime;

    public CommandBase(Character me)
    {
        Me = me;
    }

    public virtual void Init()
    {
    }

    public virtual void Tick()
    {
    }

    public virtual void Release()
    {
    }

    public virtual bool EnableBreak()
    {
        return true;
    }

    public virtual bool CanChangeDirection()
    {
        return true;
    }
}
