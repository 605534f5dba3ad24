/*
 * Shows and hides the game's screens and hands out the shared UI templates. It sits on the root of
 * all screens (allUIRoot): each screen is an object under it holding its UI_* script, shown by
 * activating that object and hidden by deactivating it; a screen missing under the root is only
 * logged. The static Show/Hide methods reach the instance set in Awake. When a level has loaded
 * (GE_START_LEVEL) the loading screen starts its countdown to the in-game UI; when the tower falls
 * (GE_GAME_OVER) the failed results open, once. A gold shortfall asks
 * the player through the message box and, on confirm, buys the gold pack that covers it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    /// <summary>
    /// True while the menu was last reached by leaving a level, false once the title screen shows.
    /// </summary>
    public static bool LastGameEnd;

    /// <summary>
    /// Root of every screen; health bars and damage labels are parented under it too.
    /// </summary>
    [HideInInspector]
    public GameObject allUIRoot;

    // Templates copied by their users.
    public GameObject damageNumTemplete;
    public GameObject monsterHPTemplete;
    public GameObject labelNormal;
    public GameObject levelTitle;
    /// <summary>
    /// Boss warning; it destroys itself after blinking, so each call gets a fresh copy.
    /// </summary>
    public GameObject bossWarnShine;

    // Single objects that their users move where they are needed.
    public GameObject mapSetEffect;
    public GameObject mapbs;
    public GameObject mesChenLun;
    public GameObject hpShine;
    public GameObject mpShine;

    /// <summary>
    /// Gold asked for by the last AskBuyGoldForRequired, bought when the player confirms.
    /// </summary>
    private int requiredGold;

    void Awake()
    {
        Instance = this;
        allUIRoot = gameObject;
    }

    void Start()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_GAME_OVER, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_START_LEVEL)
        {
            UI_Loading loading = GetScreen<UI_Loading>();
            if (loading != null)
            {
                loading.CountDown();
            }
        }
        else if (gameEventId == GAME_EVENT_ID.GE_GAME_OVER)
        {
            // The tower falls: the level is lost as when the last hero falls. A results screen
            // already open is left as it is.
            UI_EndGame endGame = GetScreen<UI_EndGame>();
            if (endGame != null && !endGame.gameObject.activeSelf)
            {
                ShowEndGameUI(false);
            }
        }
    }

    #region Screens
    /// <summary>
    /// The first object under the root, active or not, that holds a T.
    /// </summary>
    private static T GetScreen<T>() where T : Component
    {
        T[] screens = Instance.allUIRoot.GetComponentsInChildren<T>(true);
        if (screens.Length == 0)
        {
            LogManager.LogWarning("UIManager: no screen " + typeof(T).Name);
            return null;
        }
        return screens[0];
    }

    private static void SetScreen<T>(bool show) where T : Component
    {
        T screen = GetScreen<T>();
        if (screen != null)
        {
            screen.gameObject.SetActive(show);
        }
    }

    public static void ShowLoginUI()
    {
        LastGameEnd = false;
        SetScreen<UI_Login>(true);
    }

    public static void HideLoginUI() { SetScreen<UI_Login>(false); }

    public static void ShowGameInfo() { SetScreen<UI_GameInfo>(true); }

    public static void HideGameInfo() { SetScreen<UI_GameInfo>(false); }

    public static void ShowTop() { SetScreen<UI_CommonTop>(true); }

    public static void HideTop() { SetScreen<UI_CommonTop>(false); }

    public static void ShowMap() { SetScreen<UI_Map>(true); }

    public static void HideMap() { SetScreen<UI_Map>(false); }

    public static void ShowLevel() { SetScreen<UI_Level>(true); }

    public static void HideLevel() { SetScreen<UI_Level>(false); }

    public static void ShowShop() { SetScreen<UI_Shop>(true); }

    public static void HideShop() { SetScreen<UI_Shop>(false); }

    public static void ShowBag() { SetScreen<UI_Bag>(true); }

    public static void HideBag() { SetScreen<UI_Bag>(false); }

    public static void ShowRole() { SetScreen<UI_RoleView>(true); }

    public static void HideRole() { SetScreen<UI_RoleView>(false); }

    public static void ShowEquipDetail() { SetScreen<UI_EquipDetail>(true); }

    public static void ShowSetStone() { SetScreen<UI_SetStone>(true); }

    public static void HideSetStone() { SetScreen<UI_SetStone>(false); }

    public static void ShowCombineStone() { SetScreen<UI_CombineStone>(true); }

    public static void HideCombineStone() { SetScreen<UI_CombineStone>(false); }

    public static void ShowRubbishBox() { SetScreen<UI_RubbishBox>(true); }

    public static void HideRubbishBox() { SetScreen<UI_RubbishBox>(false); }

    public static void ShowLoading() { SetScreen<UI_Loading>(true); }

    public static void ShowInGameUI() { SetScreen<UI_InGameUI>(true); }

    public static void ShowDoubleHit() { SetScreen<UI_DoubleHit>(true); }

    public static void HideDoubleHit() { SetScreen<UI_DoubleHit>(false); }

    /// <summary>
    /// Opens the results screen over the HUD and fills it for a win or a loss.
    /// </summary>
    public static void ShowEndGameUI(bool success)
    {
        UI_EndGame endGame = GetScreen<UI_EndGame>();
        if (endGame != null)
        {
            endGame.gameObject.SetActive(true);
            endGame.ShowWindow(success);
        }
    }

    /// <summary>
    /// Leaving a level: the HUD and results close and the main menu (top bar and level select)
    /// comes back.
    /// </summary>
    public static void ShowAllMenuUI()
    {
        LastGameEnd = true;
        SetScreen<UI_EndGame>(false);
        SetScreen<UI_InGameUI>(false);
        ShowTop();
        ShowLevel();
    }
    #endregion

    #region Templates
    public GameObject GetDamageNumTemplete() { return damageNumTemplete; }

    public GameObject GetMonsterHPTemplete() { return monsterHPTemplete; }

    public GameObject GetLabelNormal() { return labelNormal; }

    public GameObject GetLevelTitle() { return levelTitle; }

    public GameObject GetBossWarnShine() { return Instantiate(bossWarnShine) as GameObject; }

    public GameObject GetMapSetEffect() { return mapSetEffect; }

    public GameObject GetMapbs() { return mapbs; }

    public GameObject GetMesChenLun() { return mesChenLun; }

    public GameObject GetHpShine() { return hpShine; }

    public GameObject GetMpShine() { return mpShine; }
    #endregion

    #region Buy gold
    /// <summary>
    /// Asks whether to buy gold; on confirm the pack covering needGold is asked for.
    /// </summary>
    public void AskBuyGoldForRequired(int needGold, string text)
    {
        requiredGold = needGold;
        UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"), text, gameObject, "BuyGoldConfirm");
    }

    private void BuyGoldConfirm()
    {
        Utility.AutoBuyGold(requiredGold);
    }
    #endregion
}
