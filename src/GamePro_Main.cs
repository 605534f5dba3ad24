/*
 * Runs the main play state: each frame it first ticks the shared time and event systems through
 * the base class, then advances the level, camera, players, monster spawning, combo and
 * slow-motion systems in a fixed order.
 */
using UnityEngine;

public class GamePro_Main : GameProcedure
{
    #region public

    /////////////////////////////////////////////////////////////////
    public GamePro_Main()
    {

    }
    ~GamePro_Main()
    {

    }

 

    public override void  Init()
    {
        base.Init();
        LogManager.Log("GamePro_Main.");
    }

    public override void Tick()                                   
    {
        base.Tick();
        LevelManager.Instance.Tick();
        SceneCamera.Instance.Tick();
        PlayerManager.Instance.Update();
        MonsterGenerator.Instance.Update();
        DoubleHitSystem.Instance.Tick();
        BulletTimeSystem.Instance.Tick();
    }

    public override void Release()
    {
    }

    /////////////////////////////////////////////////////////////////
    #endregion
}
