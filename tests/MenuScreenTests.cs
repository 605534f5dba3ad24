/*
 * Tests the menu screens without a scene file. Each screen is built hidden under UIManager, and
 * the tests call the handler its button would call, then run engine time so the curtain animation
 * can play. Menu boots the test world and adds the top bar, the map, the level select and the
 * message box. LevelSelect starts a new game with markers for levels 1 and 2, and Results builds
 * the win screen. Screen switches wait for the curtain to close, so the tests advance half a
 * second after a switch before checking which screen shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menu screens: title screen, settings, main-menu tabs through the UIPassing curtain,
// level select and hero choice, the loading screen and the results screen. Each screen is wired as
// the scene holds it (tests/Screens.cs) and driven through the handler its button calls.
public class MenuScreenTests
{
    // The boot scene with the curtain, the message box and the main menu's screens (hidden).
    static UI_MsgBox Menu()
    {
        // Boot comes first, because the UIManager fields below and every screen added afterwards
        // belong to the booted world.
        TestWorld.Boot();
        UIManager ui = UIManager.Instance;       // the map's shared highlight, boss mark and story note
        ui.mapSetEffect = new GameObject("MapSetEffect");
        ui.mapbs = Screens.Widget<UISprite>(ui, "MapBoss").gameObject;
        ui.mesChenLun = new GameObject("MessageChenLun");
        // The curtain is added before the screens that switch through it.
        Screens.Passing();
        Screens.Add<UI_CommonTop>(false);
        Screens.Add<UI_Map>(false);
        Screens.Add<UI_Level>(false);
        // Only the message box is shown. It is returned so tests can read its newest tip.
        return Screens.Add<UI_MsgBox>();
    }

    static bool Shown<T>() where T : Component
    {
        // Passing true includes inactive children, so a hidden screen is still found. It reads the
        // first match's own active flag and throws if no such screen exists.
        return UIManager.Instance.GetComponentsInChildren<T>(true)[0].gameObject.activeSelf;
    }

    static string LastTip(UI_MsgBox box)
    {
        // Reads the text of the newest entry in the message box's tip list.
        return box.Type3Msgs.mList.Last().text;
    }

    [Fact]
    public void NewGameStartsAFreshSaveAndOpensTheMainMenuBehindTheCurtain()
    {
        Menu();
        UI_Login login = Screens.Add<UI_Login>();
        Engine.Frame();
        Assert.True(login.btnNewGame.activeSelf);
        // With no save yet, only New Game is offered.
        Assert.False(login.btnLoadGame.activeSelf);

        login.NewGame();
        // A new game writes a save right away and fills the bag with 8 items.
        Assert.Equal(8, GameInfoManager.Instance.Bags.Items.Count);
        Assert.True(GameInfoManager.Instance.CheckSaveExist());
        Assert.True(login.gameObject.activeSelf);   // the curtain closes first
        Engine.Seconds(0.5f);
        // Half a second is enough for the curtain to close and the title screen to be replaced by
        // the main menu.
        Assert.False(login.gameObject.activeSelf);
        Assert.True(Shown<UI_CommonTop>() && Shown<UI_Level>() && Shown<UI_Map>());
    }

    [Fact]
    public void TitleScreenLoadsTheSaveAndLoadGameOpensTheMainMenu()
    {
        Menu();
        GameInfoManager.Instance.StartNewGame();
        GameInfoManager.Instance.Infos.Gold = 1234;
        GameInfoManager.Instance.SaveGameInfo();
        // The gold is zeroed in memory after saving, so finding 1234 when the title screen starts
        // proves it loaded the save.
        GameInfoManager.Instance.Infos.Gold = 0;

        UI_Login login = Screens.Add<UI_Login>();
        Assert.Equal(1234, GameInfoManager.Instance.Infos.Gold);
        Assert.True(login.btnLoadGame.activeSelf && login.btnReStart.activeSelf);
        Assert.False(login.btnNewGame.activeSelf);

        login.LoadGame();
        Engine.Seconds(0.5f);
        Assert.False(login.gameObject.activeSelf);
        Assert.True(Shown<UI_Level>());
        Assert.Equal(1234, GameInfoManager.Instance.Infos.Gold);
    }

    [Fact]
    public void SoundAndMusicTogglesTintTheirButtonsAndAreSaved()
    {
        Menu();
        UI_Login login = Screens.Add<UI_Login>();
        Engine.Frame();
        // White marks a setting as on and black as off, and PlayerPrefs stores them as 1 and 0.
        // Each toggle flips only its own button.
        Assert.Equal(Color.white, login.btnSound.color);

        login.ToggleSound();
        Assert.Equal(Color.black, login.btnSound.color);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnable"));
        Assert.Equal(Color.white, login.btnMusic.color);

        login.ToggleMusic();
        Assert.Equal(Color.black, login.btnMusic.color);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicEnable"));

        login.ToggleSound();
        Assert.Equal(Color.white, login.btnSound.color);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundEnable"));
    }

    [Fact]
    public void LanguageListSwitchesTheGamesTextAndTheChoiceIsRestored()
    {
        Menu();
        UI_Login login = Screens.Add<UI_Login>();
        Engine.Frame();
        login.ToggleLangList();
        Assert.True(login.LangListGo.activeSelf);

        // Picking a language closes the list, sets the flag icon and switches the text that
        // Localization returns.
        login.SetlanguageCN();
        Assert.False(login.LangListGo.activeSelf);
        Assert.Equal("Chinese", login.CurrentLanguageIcon.spriteName);
        Assert.Equal("请至少选择一名英雄。", Localization.instance.Get("Msg_053"));

        login.SetLanguageEN();
        Assert.Equal("Choose at least one hero.", Localization.instance.Get("Msg_053"));

        // A stored choice wins over the system language when the title screen starts.
        PlayerPrefs.SetInt("LastLanguage", (int)SystemLanguage.Chinese);
        Screens.Add<UI_Login>();
        Engine.Frame();
        Assert.Equal("Chinese", Localization.instance.currentLanguage);
    }

    // The menu with the top bar's tabs over the level screen and a hidden shop.
    static (UI_Shop, UI_CommonTop) ShopBehindTheTabs()
    {
        Menu();
        UI_Shop shop = Screens.Add<UI_Shop>(false);
        // Two tab toggles and two content objects give the shop a tab for each page.
        shop.TabsButtons = Screens.Widgets<UIToggle>(shop, "Tab", 2);
        shop.TabsContents = new[] { new GameObject("Gifts"), new GameObject("Equips") };
        // ShowTop and ShowLevel open the main menu directly, without the curtain.
        UIManager.ShowTop();
        UIManager.ShowLevel();
        UI_CommonTop top = UIManager.Instance.GetComponentInChildren<UI_CommonTop>();
        return (shop, top);
    }

    [Fact]
    public void MainMenuTabsSwitchScreensOnceTheCurtainHasClosed()
    {
        (UI_Shop shop, UI_CommonTop top) = ShopBehindTheTabs();

        top.ShowShop();
        top.ShowLevel();                      // a second tap while the curtain closes is dropped
        Engine.Frames(3);
        Assert.False(shop.gameObject.activeSelf);
        Engine.Seconds(0.5f);
        Assert.True(shop.gameObject.activeSelf);
        Assert.False(Shown<UI_Level>());
        // BtnSets holds the three tab highlights. The shop is the first, and the level select the
        // third.
        Assert.Equal(new[] { true, false, false }, top.BtnSets.Select(b => b.activeSelf));

        Engine.Seconds(1f);                   // the curtain opens again before the next tab
        top.ShowLevel();
        Engine.Seconds(0.5f);
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(Shown<UI_Level>());
        Assert.Equal(new[] { false, false, true }, top.BtnSets.Select(b => b.activeSelf));
    }

    [Fact]
    public void ReturnToTitleSavesAndShowsTheTitleScreen()
    {
        Menu();
        GameInfoManager.Instance.StartNewGame();
        UI_Login login = Screens.Add<UI_Login>(false);
        UIManager.ShowTop();
        UIManager.ShowLevel();
        GameInfoManager.Instance.Infos.Gold = 77;

        // ReturnMain saves before leaving. Zeroing the gold and reloading proves that 77 reached
        // the save.
        UIManager.Instance.GetComponentInChildren<UI_CommonTop>().ReturnMain();
        Engine.Seconds(0.5f);
        Assert.True(login.gameObject.activeSelf);
        Assert.False(Shown<UI_CommonTop>() || Shown<UI_Level>() || Shown<UI_Map>());
        GameInfoManager.Instance.Infos.Gold = 0;
        GameInfoManager.Instance.LoadGameInfo();
        Assert.Equal(77, GameInfoManager.Instance.Infos.Gold);
    }

    // A level marker on the easy map, its config id set as the scene sets it.
    static UI_MapItem Marker(int sceneId)
    {
        UI_Map map = UIManager.Instance.GetComponentsInChildren<UI_Map>(true)[0];
        // The marker is placed under the easy map and activated only after its id and its
        // PathToPre child are set, so its setup reads them.
        UI_MapItem marker = Screens.Add<UI_MapItem>(false, map.mapEasy.transform);
        marker.SceneID = sceneId;
        Screens.Widget<Transform>(marker, "PathToPre");
        marker.gameObject.SetActive(true);
        return marker;
    }

    // A new game with the main menu open on the level select, markers for levels 1 and 2.
    static (UI_Level, UI_MapItem, UI_MapItem) LevelSelect()
    {
        GameInfoManager.Instance.StartNewGame();
        // On a new game only level 1 is open. Both markers exist before ShowLevel, so the level
        // screen sets them up when it opens.
        UI_MapItem open = Marker(1), locked = Marker(2);
        UIManager.ShowTop();
        UIManager.ShowLevel();
        Engine.Frame();
        return (UI_Level.Instance, open, locked);
    }

    [Fact]
    public void LevelSelectHidesALockedLevelAndSelectsAnOpenOne()
    {
        Menu();
        (UI_Level level, UI_MapItem open, UI_MapItem locked) = LevelSelect();
        Assert.False(locked.gameObject.activeSelf);
        // A locked level is hidden and its name masked.
        Assert.Equal("???", locked.labelName.text);
        Assert.True(open.gameObject.activeSelf);
        Assert.Equal("Broken Village", open.labelName.text);
        Assert.Equal(string.Empty, level.infoTitle.text);

        open.Selected();
        Assert.Equal("Broken Village", level.infoTitle.text);
        Assert.Equal("No record yet.", level.infoDetail.text);
        Assert.Equal("kaishi--anniu--1", level.btnStart.spriteName);
        Assert.False(level.goSelectRole.activeSelf);
        open.Selected();                      // the second tap opens the hero choice
        Assert.True(level.goSelectRole.activeSelf);
    }

    static void Tick(UIToggle toggle, EventDelegate.Callback handler)
    {
        // The handler stays registered (not one-shot). Setting value to true raises onChange,
        // which calls it.
        EventDelegate.Add(toggle.onChange, handler, false);
        toggle.value = true;
    }

    [Fact]
    public void HeroChoiceRefusesWithoutLevelHeroesOrGemsThenSpendsGemsAndLoadsTheLevel()
    {
        UI_MsgBox box = Menu();
        UI_Loading loading = Screens.Add<UI_Loading>(false);
        (UI_Level level, UI_MapItem open, _) = LevelSelect();

        // Each refusal is shown as a tip in the message box, in this order: no level, then no
        // hero, then not enough gems.
        level.StartScene();
        Assert.Equal("Choose a level first.", LastTip(box));
        open.Selected();
        level.StartScene();
        Assert.Equal("Choose at least one hero.", LastTip(box));

        Tick(level.tgWarrior, level.SetWarrior);
        Tick(level.tgWizard, level.SetWizard);
        Assert.Equal(string.Empty, level.msg.text);        // two heroes are free
        Tick(level.tgSummoner, level.SetSummoner);
        Tick(level.tgBoxer, level.SetBoxer);               // two gems a hero past the second
        // Two heroes past the free two cost 4 gems, and 2 are owned here.
        Assert.Equal("所选角色需要4个方正黄宝石，当前拥有2个", level.msg.text);
        level.StartScene();
        Assert.Equal("Not enough gems to bring these heroes.", LastTip(box));

        GameInfoManager.Instance.Infos.Stones[0] = 5;
        level.StartScene();
        // The loading screen waits for the curtain. Five gems minus the 4 spent leaves 1, and all
        // four heroes come along to level 1.
        Assert.False(loading.gameObject.activeSelf);
        Engine.Seconds(0.5f);
        Assert.Equal(1, GameInfoManager.Instance.Infos.Stones[0]);
        Assert.Equal(new[] { true, true, true, true }, PlayerManager.Instance.RolesEnable);
        Assert.Equal(1, LoadScene.Instance.levelIndex);
        Assert.True(loading.gameObject.activeSelf);
        Assert.False(Shown<UI_Level>() || Shown<UI_CommonTop>());
    }

    [Fact]
    public void LoadingScreenFillsThenHandsOverToTheHud()
    {
        Menu();
        GameInfoManager.Instance.StartNewGame();
        UI_Loading loading = Screens.Add<UI_Loading>(false);
        UI_InGameUI hud = Screens.Add<UI_InGameUI>(false);
        Dress.Hero(PlayerType.WARRIOR);
        PlayerManager.Instance.RolesEnable[(int)PlayerType.WARRIOR] = true;

        TestWorld.Push(GAME_EVENT_ID.GE_LOAD_SCENE, "1", "1");
        Assert.True(loading.gameObject.activeSelf);
        // Finds which of the keys Tips_00 to Tips_04 gives the tip shown. First throws if none
        // matches.
        Assert.StartsWith("Tips_", Enumerable.Range(0, 5).Select(i => "Tips_0" + i).First(k => Localization.instance.Get(k) == loading.lblTips.text));
        Engine.Seconds(5f);
        // After 5 seconds the bar is about half full.
        Assert.InRange(loading.slider.value, 0.45f, 0.55f);
        Engine.Seconds(5.5f);                  // loaded: the countdown runs one more second
        Assert.True(loading.gameObject.activeSelf);
        Assert.False(hud.gameObject.activeSelf);
        // In all, the loading screen stays up for about 11.7 seconds before the HUD replaces it.
        Engine.Seconds(1.2f);
        Assert.False(loading.gameObject.activeSelf);
        Assert.True(hud.gameObject.activeSelf);
    }

    // The results screen as the scene holds it: ten gem labels a side, the icon tweens, the rating
    // panel inside the win panel, the star tween's end wired to FinishIconTweenScale.
    static (UI_EndGame, UpdateRatingStarWin) Results()
    {
        UI_EndGame end = Screens.EndGame();
        EventDelegate.Add(end.winScoreIcon.GetComponent<TweenScale>().onFinished, end.FinishIconTweenScale, false);
        // The win panel is hidden before the rating panel is added under it, so the rating panel
        // shows only when the win panel does.
        end.WinGo.SetActive(false);
        UpdateRatingStarWin rating = Screens.Add<UpdateRatingStarWin>(true, end.WinGo.transform);
        return (end, rating);
    }

    [Fact]
    public void ResultsScreenRatesTheWinMarksTheNewRecordAndFinishReturnsToTheMapWithTheNextLevelOpen()
    {
        Menu();
        (UI_Level level, UI_MapItem played, UI_MapItem next) = LevelSelect();
        (UI_EndGame end, UpdateRatingStarWin rating) = Results();
        // Hiding the main menu screens mimics being inside a level when the results open.
        UIManager.HideTop();
        UIManager.HideLevel();
        LoadScene.Instance.levelIndex = 1;
        TempBagSystem.Instance.Gold = 200;
        TempBagSystem.Instance.Stones[3] = 2;
        int gold = GameInfoManager.Instance.Infos.Gold;

        UIManager.ShowEndGameUI(true);
        Assert.True(end.WinGo.activeSelf);
        Assert.False(end.btnFinish.activeSelf);
        Engine.Seconds(5f);
        Assert.True(end.btnFinish.activeSelf);
        Assert.True(rating.newRecord.gameObject.activeSelf);
        Assert.EndsWith("3", rating.ResultStar.text);
        Assert.Equal("2", end.winGems[3].text);
        // Three stars add 10% of 200 per star: 200 + 3 × 20 = 260.
        Assert.Equal(260, TempBagSystem.Instance.Gold);      // 10% more gold a star

        // Finish commits the temp bag (the gold and the two type-3 gems), returns to the level
        // select and opens the next level. The played marker shows its S rating.
        end.Finish();
        Engine.Frame();
        Assert.False(end.gameObject.activeSelf);
        Assert.True(Shown<UI_Level>() && Shown<UI_CommonTop>());
        Assert.Equal(gold + 260, GameInfoManager.Instance.Infos.Gold);
        Assert.Equal(2, GameInfoManager.Instance.Infos.Stones[3]);
        Assert.True(next.isOpen && next.gameObject.activeSelf);
        Assert.Equal("RateS", played.starIcon.spriteName);

        played.Selected();                    // the record is typed out, then its medal shows
        Assert.False(level.starIcon.gameObject.activeSelf);
        Engine.Seconds(8f);
        Assert.StartsWith("Best record", level.infoDetail.text);
        Assert.EndsWith(GameInfoManager.Instance.Infos.recordTime[1], level.infoDetail.text);
        Assert.True(level.starIcon.gameObject.activeSelf);
        Assert.Equal("jiangzhang --3", level.starIcon.spriteName);

        // The same stars again are no new record.
        UIManager.ShowEndGameUI(true);
        Assert.False(RatingSystem.Instance.IsNewRecord);
    }

    [Fact]
    public void ATabTappedWhileTheCurtainOpensClosesItAgainAndSwitches()
    {
        (UI_Shop shop, UI_CommonTop top) = ShopBehindTheTabs();

        top.ShowShop();
        Engine.Seconds(0.9f);                 // closed at 0.3 s, opening again from 0.8 s
        // The shop is already shown at 0.9 seconds, and the curtain is opening again. A tab tapped
        // now is not dropped.
        Assert.True(shop.gameObject.activeSelf);
        top.ShowLevel();
        Engine.Seconds(0.5f);
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(Shown<UI_Level>());
    }

    [Fact]
    public void StartSendsTheChosenDifficultyAndADoubleTapSpendsTheGemsOnce()
    {
        Menu();
        (UI_Level level, UI_MapItem open, _) = LevelSelect();
        // Putting the three difficulty toggles in one group makes them exclusive, so ticking hard
        // sends difficulty 3.
        foreach (UIToggle toggle in new[] { level.toggleEasy, level.toggleNormal, level.toggleHard })
            toggle.group = 3;
        Tick(level.toggleHard, level.ChangeHardType);
        open.Selected();
        Tick(level.tgWarrior, level.SetWarrior);
        Tick(level.tgWizard, level.SetWizard);
        Tick(level.tgSummoner, level.SetSummoner);
        Tick(level.tgBoxer, level.SetBoxer);
        // With 8 gems and a cost of 4, the result is 4 if the start ran once and 0 if the second
        // tap had been taken too.
        GameInfoManager.Instance.Infos.Stones[0] = 8;

        level.StartScene();
        level.StartScene();                   // dropped while the curtain closes
        Engine.Seconds(0.5f);
        Assert.Equal(4, GameInfoManager.Instance.Infos.Stones[0]);
        Assert.Equal(1, LoadScene.Instance.levelIndex);
        Assert.Equal(3, LoadScene.Instance.levelHard);
    }
}
