/*
 * Manages a reward lying in the level, which can be gold, an item or a stone type. Initial
 * registers three level events, builds a floating label that follows a child marker, and shows the
 * reward's name. The drop is collected when the current player comes within range, except while a
 * countdown is running, and that countdown adds the remaining seconds to the label. Collecting
 * grants every reward that is set; collecting, or any of the registered events, unregisters the
 * handlers and destroys the drop together with its marker and label.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusCollider : MonoBehaviour
{
    /// <summary>
    /// This is compared against a squared distance, so 4 gives a pickup radius of 2 units.
    /// </summary>
    const float GetDistance = 4f;
    public int Gold { get; set; }
    public Item Item { get; set; }
    public int StoneType { get; set; }

    public GameObject HudTarget;
    public bool finishCountDown = true;
    /// <summary>
    /// The countdown starts at 4 and ends once the value drops below 1, so the label shows 4s, 3s,
    /// 2s, 1s and never 0s.
    /// </summary>
    float maxTime = 4f;
    UILabel labelInfo;
    GameObject hud;

    #region MonoBehaviours
    void Awake()
    {
        // Zero gold and a stone type of -1 both mean "none", so only rewards assigned after Awake
        // are shown or granted.
        Gold = 0;
        StoneType = -1;
    }

    void Update()
    {
        if (!finishCountDown)
        {
            // This uses labelInfo, so Initial must have run before finishCountDown is set to
            // false.
            ShowCountDown();
            maxTime -= TimeSystem.Instance.GetDeltaTime();
            if (maxTime < 1)
            {
                finishCountDown = true;
                ShowLabel();
            }
        }
        CheckGetIt();        
    }
    #endregion

    #region Events
    void RegEvents()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_DESTROY_BONUS, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
    }

    void UnRegEvents()
    {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_DESTROY_BONUS, HandlerEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, HandlerEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
    }

    /// <summary>
    /// The event id and parameters are ignored: destroying the bonus, leaving the level and
    /// finishing the level all remove the drop without granting it.
    /// </summary>
    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        FinishCollider();
    }

    #endregion

    #region dispose
    void FinishCollider()
    {
        // Handlers are removed first so that a later event cannot reach this destroyed object.
        UnRegEvents();
        if (gameObject != null)
        {
            gameObject.SetActive(false);
            Destroy(HudTarget);
            Destroy(hud);
            Destroy(gameObject);
        }
    }
    #endregion

    #region labelInfo
    void initHudTarget()
    {
        HudTarget = new GameObject("HudTarget");
        HudTarget.transform.parent = gameObject.transform;
        HudTarget.transform.localPosition = new Vector3(0, 0.5f, 0);
        HudTarget.transform.localScale = Vector3.one;

        hud = Instantiate(UIManager.Instance.GetLabelNormal()) as GameObject;
        hud.SetActive(true);
        labelInfo = hud.GetComponentInChildren<UILabel>();
        hud.AddComponent<UIFollowTarget>().target = HudTarget.transform;

    }

    /// <summary>
    /// 生成掉落物时候执行
    /// </summary>
    public void Initial()
    {
        RegEvents();
        initHudTarget();
        ShowLabel();
    }

    void ShowLabel()
    {
        // Only one reward is named, checked in the order item, gold, stone; with none set, the
        // label stays empty.
        labelInfo.text = string.Empty;
        if (Item != null)
        {
            labelInfo.text = Item.ColorName();
        }
        else if (Gold > 0)
        {
            labelInfo.text = Gold + "G";

        }
        else if (StoneType >= 0)
        {
            labelInfo.text = Utility.I18NText("StoneName" + StoneType);
        }
        labelInfo.depth = -1;
    }
    
    void ShowCountDown()
    {
        ShowLabel();
        // The remaining time is truncated, so 2.7 seconds shows as (2s).
        labelInfo.text += "(" + ((int)maxTime) + "s)";
    }

    #endregion

    void CheckGetIt()
    {
        if(Utility.SkipTick()) return;
        if (PlayerManager.Instance.CurrentPlayer != null)
        {
            float distanceSqr = PlayerManager.Instance.CurrentPlayer.GetDistanceSqr(transform.position);
            if (distanceSqr < GetDistance)
            {
                GetIt();
            }
        }
    }

    /// <summary>
    /// 直接收取
    /// </summary>
    public void GetIt()
    {
        // While the countdown runs, nothing is collected. A drop holding several rewards grants
        // all of them at once.
        if (!finishCountDown) return;
        if (Gold > 0)
        {
            TempBagSystem.Instance.AddGold(Gold);
            PlayerManager.Instance.CurrentPlayer.ShowText(Utility.I18NText("Msg_061") + Gold, Color.white);
        }
        if (Item != null)
        {
            TempBagSystem.Instance.AddItem(Item);
            PlayerManager.Instance.CurrentPlayer.ShowText(Utility.I18NText("Msg_062") + Item.ColorName(), Color.white);
        }
        if(StoneType >= 0 )
        {
            TempBagSystem.Instance.AddStone(StoneType);
            PlayerManager.Instance.CurrentPlayer.ShowText(Utility.I18NText("Msg_062") + Utility.I18NText("StoneName" + StoneType), Color.white);
        }
        FinishCollider();
    }
}
