/*
 * A character's command queue: one command runs at a time. A new command or hit state replaces
 * the running one when that may be broken, and otherwise waits to run next (one waits at most).
 * With AutoCommand on (monsters), its AI picks the next command whenever nothing is running.
 */
public class AIManager
{
    public Character Me;
    public bool AutoCommand;

    AiMonster ai;
    CommandBase currentCmd;
    CommandBase nextCmd;

    /// <summary>
    /// A monster starts with the monster AI unless it was given another.
    /// </summary>
    public void Init()
    {
        if (ai == null)
        {
            ai = new AiMonster();
        }
    }

    public void ChangeAI(AiMonster newAI)
    {
        ai = newAI;
    }

    public CommandBase GetCurrentCmd()
    {
        return currentCmd;
    }

    public bool IsFree()
    {
        return currentCmd == null;
    }

    public void AddNewCmd(CommandBase cmd)
    {
        if (currentCmd == null)
        {
            Begin(cmd);
        }
        else if (currentCmd.EnableBreak())
        {
            StopCommand();
            Begin(cmd);
        }
        else
        {
            nextCmd = cmd;
        }
    }

    public void BreakWithState(BaseCharacterState state)
    {
        AddNewCmd(new CommandState(state));
    }

    /// <summary>
    /// Ends the running command now; a waiting one stays queued.
    /// </summary>
    public void StopCommand()
    {
        CommandBase cmd = currentCmd;
        currentCmd = null;
        if (cmd != null)
        {
            cmd.Release();
        }
    }

    public void Clear()
    {
        nextCmd = null;
        StopCommand();
    }

    public void Tick()
    {
        if (currentCmd != null && !currentCmd.Finish)
        {
            currentCmd.Tick();
        }
        if (currentCmd != null && currentCmd.Finish)
        {
            StopCommand();
        }
        if (currentCmd != null)
        {
            return;
        }
        if (nextCmd != null)
        {
            CommandBase cmd = nextCmd;
            nextCmd = null;
            Begin(cmd);
        }
        else if (AutoCommand)
        {
            CommandBase cmd = ai.NextCommand(Me as Monster);
            if (cmd != null)
            {
                Begin(cmd);
            }
        }
    }

    void Begin(CommandBase cmd)
    {
        currentCmd = cmd;
        cmd.Init();
    }
}
