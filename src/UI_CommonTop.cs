/*
 * Top bar that switches between the shop, bag and level panels. Each public button method passes a
 * private Start* callback to UIPassing.Inst.Show. That callback hides the other panels, shows the
 * chosen ones and lights the matching button set. ReturnMain instead hides every panel and the bar
 * itself, saves the game info and shows the login UI. The gold label refreshes on Start, on
 * OnEnable and on each GE_UPDATE_GOLD event. Enabling the bar also shows the map and selects the
 * level set, and disabling it hides the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CommonTop : MonoBehaviour
{
	/// <summary>
	/// Index 0 is the shop, 1 the bag and 2 the level, matching the ToggleButton calls below.
	/// </summary>
	public GameObject[] BtnSets = new GameObject[3];

	public UILabel gold;

	public TweenScale tweenScale;

	#region [For NGUI]
	private void Start()
	{
		CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_UPDATE_GOLD, HandlerEvents);
		
		UpdateUI();
	}

    private void OnEnable()
    {
        UpdateUI();
        ToggleButton(2);
        UIManager.ShowMap();

        // Asks for the shop-tab guide only when the stone-item guide is done and
        // UIManager.LastGameEnd is false.
        if (!UIManager.LastGameEnd && Utility.IsFinishGuide(GuideType.SetStoneSelectItem))
        {
            Utility.NeedGuide(GuideType.ShopChangeTab);
        }
    }

    private void OnDisable()
    {
        UIManager.HideMap();
    }

	public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
	{
		switch (gameEventId)
		{
			case GAME_EVENT_ID.GE_UPDATE_GOLD:
			{
				UpdateUI();
			}
			break;
		}
	}

	void UpdateUI()
	{
		UpdateGold();
	}

	void ToggleButton(int index)
	{
		// Exactly one set ends up active. The loop assumes BtnSets holds at least three entries.
		for (int i = 0; i < 3; i++)
		{
			BtnSets[i].SetActive(i == index);
		}
	}

	public void ShowShop()
    {
        UIPassing.Inst.Show(StartShowShop);
        Utility.FinishGuide(GuideType.ShopChangeTab);
    }

    private void StartShowShop()
    {
        UIManager.HideBag();
        UIManager.HideLevel();
        UIManager.HideRole();
        UIManager.ShowShop();
        ToggleButton(0);
    }

	public void ShowBag()
    {
        UIPassing.Inst.Show(StartShowBag);
    }

    private void StartShowBag()
    {
        UIManager.HideShop();
        UIManager.HideLevel();
        UIManager.ShowBag();
        UIManager.ShowRole();
        ToggleButton(1);
    }


	public void ShowLevel()
    {
        UIPassing.Inst.Show(StartShowLevel);
    }

    private void StartShowLevel()
    {
        UIManager.HideShop();
        UIManager.HideBag();
        UIManager.HideRole();

        UIManager.ShowLevel();
        ToggleButton(2);
    }

	public void ReturnMain()
	{
        UIPassing.Inst.Show(StartReturnMain);
	}

    private void StartReturnMain()
    {
        UIManager.HideBag();
        UIManager.HideShop();
        UIManager.HideLevel();
        UIManager.HideRole();
        UIManager.HideTop();

        // Saving happens before the login UI is shown.
        GameInfoManager.Instance.SaveGameInfo();

        UIManager.ShowLoginUI();
    }

	public void UpdateGold()
	{	
		string goldText = GameInfoManager.Instance.Infos.Gold.ToString();
		
		// Returning on equal text keeps the pop tween from replaying when the gold has not
		// changed.
		if (gold.text == goldText)
		{
			return;
		}

        gold.text = goldText;
		// Enabling and then resetting restarts the scale tween from its start.
		tweenScale.enabled = true;
		tweenScale.Reset();
	}

	#endregion
}
