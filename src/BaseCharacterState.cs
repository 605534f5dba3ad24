/*
 * A state a character is put in by a hit (stagger, knock-back, stun, fear, floating, hit-down,
 * death), run inside a CommandState by the AIManager: init, tick until Finish, release.
 * EnableBreak says whether a new command may end it; BeHit is a further hit taken meanwhile.
 */
public class BaseCharacterState
{
    // Seconds a stun, a fear or a death lasts unless told otherwise.
    public static float DEFAULT_TIME = 5f;

    public Character mCharacter;
    public bool Finish;

    public BaseCharacterState(Character chara)
    {
        mCharacter = chara;
    }

    public virtual void init()
    {
    }

    public virtual void tick()
    {
    }

    public virtual void release()
    {
    }

    public virtual bool EnableBreak()
    {
        return false;
    }

    public virtual void BeHit()
    {
    }
}
