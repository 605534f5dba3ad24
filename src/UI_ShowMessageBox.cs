/*
 * Message popup. On start it registers for two events, then hides itself. GE_SHOW_MSG_KEY shows
 * the localized text for a key, and GE_SHOW_MSG_TEXT shows the given text as is. Each show plays
 * the animation and fades the label's alpha linearly from 1 to 0 over 5 real seconds, then
 * deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ShowMessageBox : MonoBehaviour {
    const int MaxShowTime = 5;
    const int StayColorTime = 1;


    public Animation anim;
    public UILabel msgTxt;

    bool startShowing;
    float startTime;
    // Use this for initialization
    void Start() {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_SHOW_MSG_KEY, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_SHOW_MSG_TEXT, HandlerEvents);

        // Registration happens before deactivation, and the handler reactivates the object in
        // ShowMsg.
        gameObject.SetActive(false);
    }

    void OnDestroy() {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_SHOW_MSG_KEY, HandlerEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_SHOW_MSG_TEXT, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam) {
        if (gameEventId == GAME_EVENT_ID.GE_SHOW_MSG_KEY) {
            // Events without parameters are ignored; only the first parameter is used.
            if (vParam.Count == 0) {
                return;
            }

            msgTxt.text = Localization.instance.Get(vParam[0]);
            ShowMsg();
        }
        else if (gameEventId == GAME_EVENT_ID.GE_SHOW_MSG_TEXT) {
            if (vParam.Count == 0) {
                return;
            }
            msgTxt.text = vParam[0];
            ShowMsg();
        }
    }

    void ShowMsg() {
        gameObject.SetActive(true);
        // A new message during a showing one restarts the timer and resets alpha to full.
        startTime = Time.realtimeSinceStartup;
        startShowing = true;
        Color color = msgTxt.color;
        color.a = 1;
        msgTxt.color = color;
        anim.Play();
    }

    // Update is called once per frame
    void Update() {
        if (startShowing) {
            float timeElapsed = Time.realtimeSinceStartup - startTime;
            if (timeElapsed <= MaxShowTime) {
                Color color = msgTxt.color;
                // timeElapsed is a float, so this divides as a float: at 2 s alpha is 0.6.
                color.a = (1 - timeElapsed / MaxShowTime);
                msgTxt.color = color;
            }
            else {
                // After 5 s the popup hides and stops updating until the next message.
                gameObject.SetActive(false);
                startShowing = false;
                startTime = 0;
            }
        }
    }
}
