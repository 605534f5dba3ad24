/*
 * Holds label, sprite and object references for a level entry and subscribes to GE_FINISH_LEVEL at
 * Start; its handler takes no action on that event.
 */
using UnityEngine;

public class UI_UpdateLevel : MonoBehaviour {

	public UILabel name;

	public UILabel record;

	public UISprite pic;

	public GameObject disable;

	public UILabel newLevel;

	// Use this for initialization
	void Start () {
		CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
	}

	void OnDestroy () {
		CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
	}

	public void HandlerEvents(GAME_EVENT_ID gameEventId, System.Collections.Generic.List<string> vParam)
	{
		if (gameEventId == GAME_EVENT_ID.GE_FINISH_LEVEL)
		{

		}

	}

}
