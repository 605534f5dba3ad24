/*
 * Implements the menu state, which waits for a start-game event and then asks the procedure
 * switcher to make the main play state active. The handler is registered in the constructor, so it
 * is listening as soon as the static procedures are built, before the menu is ever initialised.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePro_Menu : GameProcedure 
{
    #region Public

    ///////////////////////////////////////////////////
    public GamePro_Menu()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_GAME, EvStartGame);
    }

    ~GamePro_Menu() { }

    public void ChangeToMainGameProdure()
    {
        // This only records the request; the switch to main happens on the next TickActive call.
        GameProcedure.SetActiveProc(GameProcedure.s_ProcMain);
    }

    /////////////////////////////////////////////////////////////////
    public override void Init()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_ENTER_MENU);
    }

    /////////////////////////////////////////////////////////////////
    public override void Tick()
    {
        base.Tick();
    }

    /////////////////////////////////////////////////////////////////
    public override void Release()
    {
    }


    #endregion

    #region Event Function
    public void EvStartGame(GAME_EVENT_ID eventId, List<string> vParam)
    {
        switch (eventId)
        {
            case GAME_EVENT_ID.GE_START_GAME:   
                {
                    ChangeToMainGameProdure(); 
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
    #endregion
}
