using DBSystem;
using UnityEngine;
using Xunit;

// The start: the boot scene's MainBehaviour loads the tables, initialises the systems and
// enters the menu; a configured level pushed as the level screen does loads into the main procedure.
public class StartTests
{
    [Fact]
    public void BootLoadsTablesAndEntersTheMenu()
    {
        TestWorld.Boot();
        Assert.Same(GameProcedure.s_ProcMenu, GameProcedure.GetActiveProcedure());
        foreach (_DATABASE_DEFINE table in DBStruct.s_dbToLoad)
            Assert.True(CDataBaseSystem.Instance.GetDataBase(table.StructEnum).Dicts.Count > 0, table.FileName);
        // The menu's GE_ENTER_MENU: the MENU state, where the title's music plays.
        Assert.Equal(GameStats.MENU, GameInfoManager.Instance.CurrentGameStats());
        UI_ControlUIAudio audio = Screens.Add<UI_ControlUIAudio>();
        audio.bgmSorce.enabled = false;
        Engine.Frame();
        Assert.True(audio.bgmSorce.enabled);
    }

    [Fact]
    public void LevelLoadEndsInTheMainProcedure()
    {
        TestWorld.Boot();
        PlayerManager.Instance.RolesEnable[(int)PlayerType.WARRIOR] = true;
        TestWorld.Push(GAME_EVENT_ID.GE_LOAD_SCENE, "1", "1");
        Engine.Seconds(12f);
        Assert.Same(GameProcedure.s_ProcMain, GameProcedure.GetActiveProcedure());
    }
}
