/*
 * Drives the results screen shown when a level ends. ShowWindow computes stars, shows the win or
 * fail panel and types out the stats with a typewriter effect. Each typewriter callback then
 * reveals the icon tweens, the dropped items and the gems, and on a win it also shows the Finish
 * button. On a win the gold total is raised by 10% per star, and a FixedUpdate loop counts the
 * label up from the old value to the new one once StartRating4Score runs. Revive goes through a
 * pair of buy request and response events, and Finish or ExitLevel save progress and tear the
 * level down.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_EndGame : MonoBehaviour
{
    /// <summary>
    /// 剧情：第一次进入沉沦之地的剧情
    /// </summary>
    private static GameObject MessageChenLun;

    private bool JudgeWin = false;

    public GameObject WinGo;
    public GameObject FailGo;
    public GameObject ItemTemplate;

    // 成功信息
    public UILabel lblWinScoreData;
    public UILabel lblWinTitle;
    public UISprite winScoreIcon;
    public UIGrid winItemGrid;
    private TweenScale winIconScale;
    private TweenRotation winIconRotation;
    public GameObject btnVote;
    public GameObject btnFinish;

    // 失败信息
    public UIGrid failItemGrid;
    public GameObject failIcon;
    public UILabel lblFailScoreData;
    private TweenScale failIconScale;

    // 宝石
    public UILabel[] winGems;
    public UILabel[] failGems;

    /// <summary>
    /// 每帧处理数值跳动的Data
    /// </summary>
    private float maxGold;
    /// <summary>
    /// currGold starts as the pre-bonus gold and grows by goldDelta on each fixed step until it
    /// reaches maxGold, the post-bonus total.
    /// </summary>
    private float currGold;
    private float goldDelta;
    /// <summary>
    /// Gates the count-up in UpdateRating4Score; it is set only by StartRating4Score and cleared
    /// when the count reaches maxGold.
    /// </summary>
    private bool startRating4Score;

    // 动画处理
    public UISprite winScoreIconMove;
    private TweenScale winIconMoveScale;

    /// <summary>
    /// 整个物体容器
    /// </summary>
    private List<GameObject> allBonusItem = new List<GameObject>();

    /// <summary>
    /// 去掉最底部的文字部分。随分数跳动
    /// </summary>
    private string preDesc = string.Empty;

    /// <summary>
    /// The tweens are disabled here so they don't play when the screen loads; each one is later
    /// enabled and Reset so it replays from its start. The buy-response handler is registered once,
    /// for the life of this object.
    /// </summary>
    void Start()
    {
        lblWinTitle.text = Utility.I18NText("UI_001");
        winIconScale = winScoreIcon.GetComponent<TweenScale>();
        winIconScale.enabled = false;
        winIconRotation = winScoreIcon.GetComponent<TweenRotation>();
        winIconRotation.enabled = false;

        winIconMoveScale = winScoreIconMove.GetComponent<TweenScale>();
        winIconMoveScale.enabled = false;

        failIconScale = failIcon.GetComponent<TweenScale>();
        failIconScale.enabled = false;
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_BUY_RESPONSE, HandlerEvents);
    }

    void OnDisable()
    {
        // Runs whenever this component is disabled. For recorded level index 19 or 39, or 59 when
        // GetLevelEnable is true for it, the matching difficulty map is tweened over 1.5 seconds
        // from its current local position to a fixed point, and ShowMessageChenLun runs when the
        // tween ends.
        if (LevelManager.Instance.RecordLevelIndex == 19 || LevelManager.Instance.RecordLevelIndex == 39 ||
            (LevelManager.Instance.RecordLevelIndex == 59 &&
             GameInfoManager.Instance.GetLevelEnable(LevelManager.Instance.RecordLevelIndex)))
        {
            Debug.Log("引导沉沦之地");
            GameObject MapObj;
            Vector3 MapVec3;
            if (LevelManager.Instance.RecordLevelIndex == 19)
            {
                MapObj = UI_Map.Inst.mapEasy;
                MapVec3 = new Vector3(-151, 230, 0);
            }
            else if (LevelManager.Instance.RecordLevelIndex == 39)
            {
                MapObj = UI_Map.Inst.mapNormal;
                MapVec3 = new Vector3(-299, 249, 0);
            }
            else
            {
                MapObj = UI_Map.Inst.mapHard;
                MapVec3 = new Vector3(410, 114, 0);
            }
            TweenPosition tween = TweenPosition.Begin(MapObj, 1.5f, MapVec3);
            tween.from = MapObj.transform.localPosition;
            tween.to = MapVec3;
            tween.PlayForward();
            // The true argument registers ShowMessageChenLun as a one-shot delegate, so it is
            // removed after it fires once.
            EventDelegate.Add(tween.onFinished, ShowMessageChenLun, true);
        }
    }

    private void ShowMessageChenLun()
    {
        // Fetches the story message object from UIManager, shows it, and reparents it under the
        // map's message anchor, centred at local zero.
        MessageChenLun = UIManager.Instance.GetMesChenLun();
        MessageChenLun.SetActive(true);
        MessageChenLun.transform.parent = UI_Map.Inst.MessageChenLunParent.transform;
        MessageChenLun.transform.localPosition = Vector3.zero;
    }

    void FixedUpdate()
    {
        // Advances the gold count-up once per physics step, so its speed follows the fixed
        // timestep rather than the frame rate.
        UpdateRating4Score();
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_BUY_RESPONSE)
        {
            // The first parameter is the purchased product id. Only the revive id, the same string
            // that AskReLive sends, hides the results and revives the player; other purchases are
            // ignored here.
            string id = vParam[0];
            if (id == "cn.pritavio.thesaints2.shop_relive")
            {
                this.HideWindow();
                PlayerManager.Instance.ReLive();
            }
        }
    }

    /// <summary>
    /// 通关界面包含三个部分
    /// 1.胜负结果
    /// 2.评分
    /// 3.掉落物品
    /// </summary>
    public void ShowWindow(bool success)
    {
        // Stars must be computed first because CalcWinScore reads LevelStar.
        RatingSystem.Instance.CalcStarNum();

        WinGo.SetActive(success);
        FailGo.SetActive(!success);
        // Both sets of gem labels start at zero; the real counts are filled in only when ShowItems
        // runs after the typewriter finishes.
        ClearGems();

        if (success)
        {
            InitWinWindow();
            AudioManager.PlaySoundUI(Define.Sound_UI_Success);
        }
        else
        {
            InitFailWindow();
            AudioManager.PlaySoundUI(Define.Sound_UI_Fail);
        }

        System.GC.Collect();
    }

    private void HideWindow()
    {
        WinGo.SetActive(false);
        FailGo.SetActive(false);
    }

    private void ExitEndUI()
    {
        // Clears the level config, the player and the monsters, restores the menu UI, then raises
        // GE_FINISH_LEVEL for other listeners.
        LevelManager.Instance.ClearLevelCfg();
        PlayerManager.Instance.ClearCurrentPlayer();
        MonsterGenerator.Instance.Clear();
        UIManager.ShowAllMenuUI();
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_FINISH_LEVEL);
    }

    public void Finish()
    {
        // Unlike ExitLevel, Finish calls TempBagSystem.EndLevel before saving.
        TempBagSystem.Instance.EndLevel();
        GameInfoManager.Instance.SaveGameInfo();
        ExitEndUI();
    }

    public void Vote()
    {
    }

    #region 动画播放
    /// <summary>
    /// 接续打分材料后，播放
    /// </summary>
    private void FinishTypeWriteEffect()
    {
        // Called by name from the win typewriter once the stats are fully typed; it restarts the
        // star icon's scale tween from the beginning.
        winScoreIcon.gameObject.SetActive(true);
        winIconScale.enabled = true;
        winIconScale.Reset();
    }

    /// <summary>
    /// 图标缩放
    /// </summary>
    public void FinishIconTweenScale()
    {
        // Starts the rotation and the moving-icon scale, then reveals the dropped items, the gems
        // and the Finish button.
        winIconRotation.enabled = true;
        winIconRotation.Reset();

        winScoreIconMove.gameObject.SetActive(true);
        winIconMoveScale.enabled = true;
        winIconMoveScale.Reset();

        ShowAllBonus();
    }

    /// <summary>
    /// 播放掉落物品
    /// </summary>
    private void ShowAllBonus()
    {
        ShowItems(winItemGrid);
        ShowBtns();
    }

    private void ShowBtns()
    {
        btnFinish.SetActive(true);
    }

    public void ClickWinItems()
    {
        Utility.FinishGuide(GuideType.SuccessReward);
    }

    public void ExitLevel()
    {
        GameInfoManager.Instance.SaveGameInfo();
        ExitEndUI();
        JudgeWin = false;
    }
    public void AskReLive()
    {
        // Requests the revive purchase; the result comes back through HandlerEvents as
        // GE_BUY_RESPONSE carrying the same id.
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_relive");
    }
    #endregion

    #region 失败相关

    private void InitFailWindow()
    {
        // The old icon and item objects are cleared before the stats are typed again.
        HideOldFailUI();
        CalcFailScore();
    }

    private void HideOldFailUI()
    {
        failIcon.gameObject.SetActive(false);
        ClearOldItems(failItemGrid);
    }

    private void CalcFailScore()
    {
        string tmpDesc = Utility.I18NText("UI_002") + RatingSystem.Instance.GetCostTimeDesc();
        tmpDesc += "\n\r" + Utility.I18NText("UI_003") + RatingSystem.Instance.GetDoubleHitNum();
        tmpDesc += "\n\r" + Utility.I18NText("UI_004") + RatingSystem.Instance.GetHitDamage();
        tmpDesc += "\n\r" + Utility.I18NText("UI_005") + TempBagSystem.Instance.Gold;
        lblFailScoreData.text = tmpDesc;
        // A new TypewriterEffect is added each time the window is shown. Its speed is doubled for
        // the fail stats, and the callback string must match the name of
        // FinishTypeWriteEffect_FailWindow.
        TypewriterEffect effect = lblFailScoreData.gameObject.AddComponent<TypewriterEffect>();
        effect.charsPerSecond *= 2;
        effect.RegCallBack(this.gameObject, "FinishTypeWriteEffect_FailWindow");
    }

    /// <summary>
    /// 接续打分材料后，播放
    /// </summary>
    private void FinishTypeWriteEffect_FailWindow()
    {
        // Shows the fail icon tween, lists the items and gems, and requests the revive guide.
        failIcon.gameObject.SetActive(true);
        failIconScale.enabled = true;
        failIconScale.Reset();
        ShowItems(failItemGrid);

        //引导信息
        Utility.NeedGuide(GuideType.FailReLive);
    }

    public void ClickFailItems()
    {
        Utility.FinishGuide(GuideType.FailReward);
    }

    #endregion

    #region 胜利相关

    private void HideAllWinUI()
    {
        btnVote.SetActive(false);
        btnFinish.SetActive(false);
        winScoreIcon.gameObject.SetActive(false);
        winScoreIconMove.gameObject.SetActive(false);
        ClearOldItems(winItemGrid);
    }

    private void InitWinWindow()
    {
        HideAllWinUI();
        CalcWinScore();

        //记录通关
        RatingSystem.Instance.IsNewRecord = GameInfoManager.Instance.RecordLevelInfo(LoadScene.Instance.levelIndex);
    }

    private void CalcWinScore()
    {
        // preDesc holds every stat line up to the gold caption, so the count-up can redraw the
        // label by appending only the changing number.
        preDesc = Utility.I18NText("UI_002") + RatingSystem.Instance.GetCostTimeDesc() +
                                          "\n\r" + Utility.I18NText("UI_003") + RatingSystem.Instance.GetDoubleHitNum() +
                                          "\n\r" + Utility.I18NText("UI_004") + RatingSystem.Instance.GetHitDamage() +
                                          "\n\r" + Utility.I18NText("UI_005");

        // The first typed text shows the gold before the bonus, which becomes the start of the
        // count-up.
        lblWinScoreData.text = preDesc + TempBagSystem.Instance.Gold;
        TypewriterEffect effect = lblWinScoreData.gameObject.AddComponent<TypewriterEffect>();
        effect.RegCallBack(this.gameObject, "FinishTypeWriteEffect");

        //更新星星图片
        int nStar = RatingSystem.Instance.LevelStar;
        string SpriteName = Utility.GetSpriteName4StarInLevel(nStar);
        winScoreIcon.spriteName = winScoreIconMove.spriteName = SpriteName;

        currGold = TempBagSystem.Instance.Gold;
        // Gold grows by 10% per star and is written back to TempBagSystem. Example: 200 gold with
        // 3 stars gives 200 * 1.3 = 260. Convert.ToInt32 rounds to the nearest integer, with ties
        // going to even.
        TempBagSystem.Instance.Gold = System.Convert.ToInt32(System.Convert.ToSingle(TempBagSystem.Instance.Gold) * (1.0f + nStar * 0.1f));
        maxGold = TempBagSystem.Instance.Gold;
        // The step is one 150th of the new total, so how long the count-up runs depends on the
        // size of the bonus. With 200 and 260, goldDelta is about 1.733, and covering the gap of
        // 60 takes 35 fixed steps.
        goldDelta = maxGold / 150.0f;
    }
    #endregion

    private void ShowItems(UIGrid grid)
    {
        // Equipment marked IsEquiped is skipped. Every other item gets a template copy named after
        // its Guid, and the copy is tracked in allBonusItem.
        foreach (Item item in TempBagSystem.Instance.tempEquips)
        {
            Equipment tempEquip = item as Equipment;
            if (tempEquip != null && tempEquip.IsEquiped)
            {
                continue;
            }
            GameObject ItemObject = Instantiate(ItemTemplate) as GameObject;
            ItemObject.name = "1." + item.Guid;
            // After reparenting, local position and scale are reset so the grid's Reposition lays
            // the copies out at unit size.
            ItemObject.transform.parent = grid.transform;
            ItemObject.transform.localPosition = Vector3.zero;
            ItemObject.transform.localScale = Vector3.one;
            ItemObject.SetActive(true);
            UI_ItemDetailSimple EquipUIDetail = ItemObject.GetComponent<UI_ItemDetailSimple>();
            EquipUIDetail.UpdateInfo(item);
            allBonusItem.Add(ItemObject);
        }
        grid.Reposition();
        UpdateGems();
    }

    private void UpdateGems()
    {
        // Exactly ten gem counts are written to both label arrays, so each array and Stones need
        // at least ten entries.
        for (int i = 0; i < Define.MaxStoneType; i++)
        {
            winGems[i].text = TempBagSystem.Instance.Stones[i].ToString();
            failGems[i].text = TempBagSystem.Instance.Stones[i].ToString();
        }
    }

    private void ClearGems()
    {
        for (int i = 0; i < Define.MaxStoneType; i++)
        {
            winGems[i].text = "0";
            failGems[i].text = "0";
        }
    }

    private void ClearOldItems(UIGrid grid)
    {
        foreach (GameObject deleteObject in allBonusItem)
        {
            Destroy(deleteObject);
        }
        allBonusItem.Clear();
        grid.Reposition();
    }

    public void StartRating4Score()
    {
        // Counting starts only when the bonus raised the gold. With zero stars or zero gold,
        // maxGold equals currGold and the label keeps its typed value.
        if (maxGold > currGold)
        {
            startRating4Score = true;
        }
    }

    /// <summary>
    /// 标示金币从currGold到maxGold
    /// </summary>
    private void UpdateRating4Score()
    {
        if (startRating4Score)
        {
            // Each step shows the current value truncated to an int, then adds goldDelta. Once
            // currGold reaches or passes maxGold, the exact total is shown and counting stops, so
            // an overshoot is never displayed.
            if (currGold < maxGold)
            {
                lblWinScoreData.text = preDesc + (int)currGold;
                currGold += goldDelta;
            }
            else
            {
                lblWinScoreData.text = preDesc + (int)maxGold;
                startRating4Score = false;
            }
        }
    }
}
