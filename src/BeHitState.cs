/*
 * A short stagger: the behit animation plays for the given time; a further hit starts it over.
 * A new command may cut it short.
 */
public class BeHitState : BaseCharacterState
{
    float beHitTime;
    float accuTime;

    public BeHitState(Character chara, float beHitTime)
        : base(chara)
    {
        this.beHitTime = beHitTime;
    }

    public override bool EnableBreak()
    {
        return true;
    }

    public override void init()
    {
        mCharacter.PlayAnimBehit();
    }

    public override void tick()
    {
        accuTime += TimeSystem.Instance.GetDeltaTime();
        if (accuTime > beHitTime)
        {
            Finish = true;
        }
    }

    public override void release()
    {
        mCharacter.StopAnimBehit();
    }

    public override void BeHit()
    {
        accuTime = 0;
        mCharacter.PlayAnimBehit();
    }
}
