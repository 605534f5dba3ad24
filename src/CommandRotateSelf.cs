/*
 * Turns Me toward where another character stood when the command was built. The constructor fixes
 * a one-off rotation from Me's forward to that direction, and each Tick eases part of it in. The
 * command ends inside 10 degrees or after 10 seconds of Time.deltaTime, with PlayYouZou and
 * StopYouZou bracketing the turn.
 */
using UnityEngine;

public class CommandRotateSelf : CommandBase
{
    private const float NormalSpeed = 70;
    private const float maxLife = 10;
    private const float stopAngle = 10f;

    private Vector3 newLookDirection;
    float deltaAngle;
    Vector3 axisOfRotation;
    Quaternion deltaRotation;
    private float speed;

    public CommandRotateSelf(Character me, Character rotationTarget, float rotAngleSecond)
        : base(me)
    {
        newLookDirection = rotationTarget.getRealPosition() - me.getRealPosition();
        deltaAngle = Vector3.Angle(Me.transform.forward, newLookDirection);
        axisOfRotation = Vector3.Cross(Me.transform.forward, newLookDirection);
        deltaRotation = Quaternion.AngleAxis(deltaAngle, axisOfRotation);
        // Turns the degrees-per-second rate into a Lerp fraction per second: 70 over a 140 degree
        // gap gives 0.5.
        speed = rotAngleSecond / deltaAngle;
    }

    public CommandRotateSelf(Character me, Character rotationTarget)
        : this(me, rotationTarget, NormalSpeed)
    {
    }


    public override void Init()
    {
        Me.PlayYouZou();
    }

    public override void Tick()
    {

        Me.transform.rotation = Quaternion.Lerp(Me.transform.rotation, Me.transform.rotation * deltaRotation,
            Time.deltaTime * speed);
        // Only the remaining angle is refreshed; deltaRotation and newLookDirection stay fixed, so
        // a moving target is not followed.
        deltaAngle = Vector3.Angle(Me.transform.forward, newLookDirection);
        costTime += Time.deltaTime;
        if (deltaAngle < stopAngle || costTime > maxLife)
        {
            Finish = true;
        }
    }

    public override void Release()
    {
        Me.StopYouZou();
    }

    public override bool EnableBreak()
    {
        return true;
    }

    public override bool CanChangeDirection()
    {
        return false;
    }
}
