/*
 * Counts monster deaths reported by the event system. After each death it shows how many of the
 * level's monsters remain and restarts a fade tween on that text.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GameTips : MonoBehaviour {

    private int deadMonsterNum = 0;
    public UILabel gNumTips;
    public TweenAlpha gNumAlpha;

    void Start()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_MONSTER_DEAD, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_MONSTER_DEAD)
        {
            deadMonsterNum++;

            ShowNumTips();
        }
    }

    void OnEnable()
    {
        // The count restarts whenever the object is enabled, while the handler registered in Start
        // stays in place.
        deadMonsterNum = 0;
    }

    void ShowNumTips()
    {
       gNumTips.gameObject.SetActive(true);
       int levelMonsterNum=LevelManager.Instance.LevelMonsterNum;
       // The format gets the remaining and total counts, so a level of 10 monsters with 3 dead
       // passes 7 and 10.
       gNumTips.text = string.Format(Utility.I18NText("UI_011"),levelMonsterNum-deadMonsterNum,levelMonsterNum);

       gNumAlpha.Reset();
       gNumAlpha.enabled = true;
    }
  
}
