/// <summary>
/// Adapts a BaseCharacterState to the command interface: each lifecycle call and BeHit is forwarded
/// to the state, and the state's Finish is copied after every tick.
/// </summary>
public class CommandState : CommandBase
{
    public BaseCharacterState state;

    public CommandState(BaseCharacterState state)
        : base(state.mCharacter)
    {
        this.state = state;
    }

    public override bool EnableBreak()
    {
        return state.EnableBreak();
    }

    public override void Init()
    {
        state.init();
    }

    public override void Tick()
    {
        state.tick();
        Finish = state.Finish;
    }

    public override void Release()
    {
        state.release();
    }

    public void BeHit()
    {
        state.BeHit();
    }
}
