/*
 * Runs one tutorial step, chosen by GuideID. It listens for show and hide guide events, reacts
 * only to those whose first parameter matches its GuideID, and uses alreadyShow so repeated events
 * of the same kind do nothing. Showing activates the guide object, raises the depth of the
 * highlighted target's widgets above the rest, and pauses a running game. Hiding fades everything
 * out, lowers the depths again and resumes a paused game, and for steps listed in AutoGuides it
 * requests the next step by number.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Guide : MonoBehaviour {

    private bool alreadyShow = false;
    /// <summary>
    /// Sprites and labels fade to this alpha over two seconds when the guide hides. GuideGo is
    /// switched off once its own fade ends.
    /// </summary>
    private const float finalAlpha = 0.11F;
    /// <summary>
    /// Amount added to widget depth while highlighting. HideHightLight treats a depth below this
    /// value as already lowered.
    /// </summary>
    private const int DepthAdd = 100;

    public GuideType GuideID;
    public GameObject GuideGo;
    public UILabel Desc;
    public TweenPosition ArrowTp;
    public GameObject skipBtn;

    public Transform ArrowFrom;
    public Transform ArrowTo;

    public GameObject HightLightUI;
    public GameObject HightLightMask;

    //自动弹出系列
    private GuideType[] AutoGuides = {GuideType.SuccessReward,GuideType.RubbishSelectItem,GuideType.RubbishSelectWhite,GuideType.CombStoneSelectStone,GuideType.BtnCommonAttack};

    void Awake()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_SHOW_GUIDE, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_HIDE_GUIDE, HandlerEvents);
        GuideGo.SetActive(false);
    }

    void OnDestroy()
    {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_SHOW_GUIDE, HandlerEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_HIDE_GUIDE, HandlerEvents);
    }

    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
        TweenAlpha[] tweens = gameObject.GetComponentsInChildren<TweenAlpha>();
        foreach (TweenAlpha tween in tweens)
        {
            tween.enabled = false;
        }
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        // The first event parameter carries the guide type as an integer string.
        GuideType guideId = (GuideType)System.Convert.ToInt32(vParam[0]);
        if (guideId != GuideID) //处理都是自己的引导
            return;

        if (gameEventId == GAME_EVENT_ID.GE_SHOW_GUIDE)
        {
            if (alreadyShow)
                return;
            ShowGuide();
        }
        else if (gameEventId == GAME_EVENT_ID.GE_HIDE_GUIDE)
        {
            if (!alreadyShow)
                return;
            HideGuide();
            UpdateAutoGuide();
        }
    }

    private void ShowGuide()
    {
        alreadyShow = true;
        GuideGo.SetActive(true);
        ShowHightLight();

        if (GameInfoManager.Instance.IsGameRuning())
        {
            GameInfoManager.Instance.PauseGame();
        }
    }

    private void HideGuide()
    {
        // When the guide object is already inactive, hiding does nothing and alreadyShow keeps its
        // value.
        if (!GuideGo.activeSelf)
            return;

        alreadyShow = false;
        skipBtn.SetActive(false);

        UISprite[] sprites = GuideGo.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            TweenAlpha.Begin(sprite.gameObject, 2.0F, finalAlpha);
        }
        UILabel[] labels = GuideGo.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            TweenAlpha.Begin(label.gameObject, 2.0F, finalAlpha);
        }

        TweenAlpha fade = TweenAlpha.Begin(GuideGo.gameObject, 2.0F, finalAlpha);
        // The last argument makes this callback one-shot, so it is removed after the fade finishes
        // once.
        EventDelegate.Add(fade.onFinished, HideWhenFinish, true);


        HideHightLight();
        if (GameInfoManager.Instance.IsPause())
        {
            GameInfoManager.Instance.ResumeGame();
        }
    }

    private void HideWhenFinish()
    {
        GuideGo.SetActive(false);
    }

    private void Init()
    {
        // The text key is built from the numeric value of GuideID.
        Desc.text = Utility.I18NText("Guide_"+(int)GuideID);
        Desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        Desc.width = 450;
        Desc.height = 70;
        // Without both anchors, the arrow tween moves between its current position and a point 20
        // units below it.
        if (ArrowFrom != null && ArrowTo != null)
        {
            ArrowTp.from = ArrowFrom.localPosition;
            ArrowTp.to = ArrowTo.localPosition;
        }
        else
        {
            ArrowTp.from = ArrowTp.transform.localPosition;
            ArrowTp.to = ArrowTp.transform.localPosition - new Vector3(0, 20, 0);
        }
    }

    public void AskSkipAllGuide()
    {
        UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_024"),Utility.I18NText("Msg_056"),gameObject,"SkipAllGuide");
    }

    public void SkipAllGuide()
    {
        Utility.FinishGuide(GuideID);
        GameInfoManager.Instance.FinishAllGuide();
    }

    public void SkipMe()
    {
        Utility.FinishGuide(GuideID);
    }

    /// <summary>
    /// 显示高亮目标的UI
    /// </summary>
    public void ShowHightLight()
    {
        if (HightLightUI == null)
        {
            if (HightLightMask != null)
            {
                HightLightMask.SetActive(false);
            }
            return;
        }
        List<UIWidget> uis=new List<UIWidget>();

        uis.AddRange(HightLightUI.GetComponentsInChildren<UIWidget>());
        uis.AddRange(GuideGo.GetComponentsInChildren<UIWidget>());
        foreach (UIWidget w in uis)
        {
            // The mask itself is skipped, so only the target's and the guide's widgets rise above
            // it.
            if(w.gameObject==HightLightMask)
                continue;
            // Each call adds DepthAdd again, so depths would rise twice if shown twice without a
            // hide between. ShowGuide prevents this with alreadyShow.
            w.depth += DepthAdd;
        }
        if (HightLightMask != null)
        {
            HightLightMask.SetActive(true);
        }
    }

    /// <summary>
    /// 隐藏高亮目标的UI
    /// </summary>
    public void HideHightLight()
    {
        if (HightLightUI == null)
            return;
        List<UIWidget> uis = new List<UIWidget>();

        uis.AddRange(HightLightUI.GetComponentsInChildren<UIWidget>());
        uis.AddRange(GuideGo.GetComponentsInChildren<UIWidget>());
        foreach (UIWidget w in uis)
        {
            // Widgets already below DepthAdd are skipped, so a hide without a matching show cannot
            // push depth below zero. For example, depth 105 returns to 5, while depth 40 is left
            // unchanged.
            if (w.gameObject == HightLightMask||w.depth<DepthAdd)
                continue;
            w.depth -= DepthAdd;
        }
        if (HightLightMask != null)
        {
            HightLightMask.SetActive(false);
        }
    }

    private void UpdateAutoGuide()
    {
        for (int i = 0; i < AutoGuides.Length; i++)
        {
            if (AutoGuides[i] == GuideID)
            {
                // The next step is the enum value one higher, so each AutoGuides entry relies on
                // its successor being numbered right after it.
                GuideType nextGuide=(GuideType)((int)GuideID + 1);
                Utility.NeedGuide(nextGuide);
                return;
            }
        }
    }
}
