/*
 * Drives a single message panel, reached through the static Instance set in Awake, that offers
 * four layouts: a confirm box with one callback (Type1), a plain notice (Type2), floating HUD text
 * (Type3), and a box with two action buttons plus cancel (Type4). Callbacks are stored as a target
 * GameObject and a method name. They are fired with SendMessage when a button handler such as
 * S1Enter runs, and the box is then hidden. Each Show method first clears the previous texts and
 * callback, so a stale target is not called.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MsgBox : MonoBehaviour {
	public static UI_MsgBox Instance;

    #region Type1
    public GameObject Type1Go;
    /// <summary>
    /// Target and method name for the Type1 confirm callback. Both are cleared by ReSetType1 and
    /// read only by S1Enter.
    /// </summary>
    private GameObject recvObj;
    private string recvFuncName;
    public UILabel Type1Title;
    public UILabel Type1Content;
    #endregion

    #region Type2
    public GameObject Type2Go;
    public UILabel Type2Title;
    public UILabel Type2Content;
    #endregion

    #region Type3
    public HUDText Type3Msgs;
    #endregion

    #region Type4
    public GameObject Type4Go;
    private GameObject recvObj4;
    private string recvFuncName4_1;  // 收到任务
    private string recvFuncName4_2;  // 任务完成
    public UILabel Type4_SpecialBtn; // 任务完成的文字："恭喜"
    public UILabel Type4Title;
    public UILabel Type4Content;
    #endregion

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_SHOW_MSG_KEY, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_SHOW_MSG_TEXT, HandlerEvents);
	}

    /// <summary>
    /// Keeps the confirm box closed whenever the panel is re-enabled, so a box left open earlier
    /// does not reappear.
    /// </summary>
    void OnEnable()
    {
        HideMsgBox1();
    }
	
    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        switch (gameEventId)
        {
            case GAME_EVENT_ID.GE_SHOW_MSG_KEY:
                break;
            case GAME_EVENT_ID.GE_SHOW_MSG_TEXT:
                break;
            default:
                break;
        }
    }

    #region Type1按钮响应
    public void ShowType1(string title, string text, GameObject obj, string funcName)
    {
        ReSetType1();
        Type1Title.text = title;
        Type1Content.text = text;
        recvObj = obj;
        recvFuncName = funcName;
        Type1Go.SetActive(true);
    }

    /// <summary>
    /// This two-argument overload takes no callback, so it opens the Type2 notice instead of the
    /// Type1 box.
    /// </summary>
    internal void ShowType1(string title, string text)
    {
        ShowType2(title, text);
    }

    public void S1Enter()
    {
        if (recvObj != null)
        {
            // SendMessage calls the named method on the components of recvObj. A null target skips
            // the call, but the box still closes.
            recvObj.SendMessage(recvFuncName);
        }
        HideMsgBox1();
    }

    public void S1Cancel()
    {
        HideMsgBox1();
        // Closing with cancel also resumes the game if it is paused.
        if (GameInfoManager.Instance.IsPause())
        {
            GameInfoManager.Instance.ResumeGame();
        }
    }

    private void HideMsgBox1()
    {
        Type1Go.SetActive(false);
    }

    private void ReSetType1()
    {
        Type1Title.text = string.Empty;
        Type1Content.text = string.Empty;
        recvObj = null;
        recvFuncName = string.Empty;
    }
    #endregion

    #region Type2按钮响应
    internal void ShowType2(string title, string text)
    {
        ReSetType2();
        Type2Title.text = title;
        Type2Content.text = text;
        Type2Go.SetActive(true);
    }

    public void S2Enter()
    {
        HideMsgBox2();
    }

    private void HideMsgBox2()
    {
        Type2Go.SetActive(false);
    }

    private void ReSetType2()
    {
        Type2Title.text = string.Empty;
        Type2Content.text = string.Empty;
    }
    #endregion

    #region Type3
    /// <summary>
    /// Despite its name, this overload belongs to Type3: it adds the message as white floating text
    /// to the HUDText with a 2-second duration instead of opening a box.
    /// </summary>
    public void ShowType2(string msg)
    {
        Type3Msgs.Add(msg, Color.white, 2.0f);
    }
    #endregion

    #region Type4按钮响应
    /// <summary>
    /// specialBtnName labels the second button, whose click sends specialFunc. The first button
    /// sends funcName1. Both messages go to obj.
    /// </summary>
    public void ShowType4(string title, string text, string specialBtnName, GameObject obj, string funcName1, string specialFunc)
    {
        ReSetType4();
        Type4Title.text = title;
        Type4Content.text = text;
        Type4_SpecialBtn.text = specialBtnName;
        recvObj4 = obj;
        recvFuncName4_1 = funcName1;
        recvFuncName4_2 = specialFunc;
        Type4Go.SetActive(true);
    }
    public void S4Enter1()
    {
        if (recvObj4 != null)
        {
            recvObj4.SendMessage(recvFuncName4_1);
        }
        HideMsgBox4();
    }
    public void S4Enter2()
    {
        if (recvObj4 != null)
        {
            recvObj4.SendMessage(recvFuncName4_2);
        }
        HideMsgBox4();
    }
    /// <summary>
    /// Cancel hides the box without calling either callback.
    /// </summary>
    public void S4Cancel()
    {
        HideMsgBox4();
    }

    private void HideMsgBox4()
    {
        Type4Go.SetActive(false);
    }

    private void ReSetType4()
    {
        Type4Title.text = string.Empty;
        Type4Content.text = string.Empty;
        recvObj4 = null;
        recvFuncName4_1 = string.Empty;
        recvFuncName4_2 = string.Empty;
    }
    #endregion
}
