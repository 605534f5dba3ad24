/*
 * Runs a stone-combining panel. OnEnable fills the count labels from GameInfoManager, and the
 * toggles pick a stone type. StartCombine checks the choice and the gold, then asks for
 * confirmation in a message box that calls back StartProgress by name. StartProgress sets a
 * two-second real-time deadline, and FixedUpdate spins stoneResRoot until that deadline passes.
 * FinishCombine then asks GameInfoManager to combine and refreshes the display. currIndex is
 * shared state: GetSelectStone sets it in ToggleStone and StartCombine, and FinishCombine reads it
 * later, so the selection at confirm time decides what is combined.
 */
using UnityEngine;

public class UI_CombineStone : MonoBehaviour 
{
	/// <summary>
	/// Length of the spin in seconds. It is measured against realtimeSinceStartup, so
	/// Time.timeScale does not stretch it.
	/// </summary>
	const float MaxTime = 2f;

	public UIToggle[] toggleStones = new UIToggle[10];

	public UILabel[] lblNums = new UILabel[10];

	public GameObject stoneResRoot;

	public UISprite stoneResult;

	public UISprite[] stoneSources;

	public UIButton btnCombine;

	private int currIndex;

	private bool startProgress;

	private float finishTime;

	private float rSpeed;

	#region [For NGUI]

	private void Start()
	{
		btnCombine.isEnabled = false;
	}

	private void FixedUpdate()
	{
        if (startProgress)
            UpdateProgress();
	}

	private void OnEnable()
	{
		UpdateStoneNum();
	}

	private void UpdateStoneNum()
	{
		for (int i = 0; i < Define.MaxStoneType; i++)
		{
			if (lblNums[i] != null)
				lblNums[i].text = GameInfoManager.Instance.GetStoneNum(i).ToString();
		}

		if (Utility.IsFinishGuide(GuideType.CombStoneOpen))
		{
			Utility.NeedGuide(GuideType.CombStoneSelectStone);
		}
	}

	public void StartCombine()
	{
		currIndex = GetSelectStone();
        bool enable = CheckEnable(currIndex);

		if (enable)
		{
			int needGold = GameInfoManager.Instance.GetCombineStoneGold(currIndex);

			if (Utility.CheckGoldEnough(needGold))
			{
				UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"), 
				                             string.Format(Utility.I18NText("Msg_018"), needGold), 
				                             gameObject, "StartProgress");
				Utility.FinishGuide(GuideType.CombStoneGen);
			}
		}
	}


	public void ToggleStone()
	{
		currIndex = GetSelectStone();

		stoneResult.spriteName = "Icon-Quest";

		UpdateCombineStoneInfo();

		if (currIndex == 0)
		{
			Utility.FinishGuide(GuideType.CombStoneSelectStone);
		}
	}

	public void Exit()
	{
		if (startProgress)
		{
			UI_MsgBox.Instance.ShowType2(Utility.I18NText("UI_116"));
	
			return;
		}

		UIManager.HideCombineStone();
	}

	#endregion

	void UpdateCombineStoneInfo()
	{
		// -1 means no toggle is on, and the source slots keep whatever they showed before.
		if(currIndex == -1) return;

		string icon = GetStoneIcon(currIndex);
		int stoneNum = GameInfoManager.Instance.GetStoneNum(currIndex);
		
		// Fills three source slots with one icon per owned stone. For example, owning 2 stones
		// fills slots 0 and 1 and blanks slot 2.
		for (int i = 0; i < 3; i++)
		{
			if (i < stoneNum)
			{
				stoneSources[i].spriteName = icon;
			}
			else
			{
				stoneSources[i].spriteName = string.Empty;
			}
		}
	}

	int GetSelectStone()
	{
		int index = -1;

		// Keeps the last toggle that is on, so if several are on the highest index wins.
		for (int i = 0; i < Define.MaxStoneType; i++)
		{
			if (toggleStones[i] != null && toggleStones[i].value)
			{
				index = i;
			}
		}

		// Also enables the combine button only when a toggle is on, so every lookup of the
		// selection updates the button.
		btnCombine.isEnabled = index == -1 ? false : true;

		return index;
	}

	string GetStoneIcon(int stoneIndex)
	{
		string icon = "Icon-Quest";

		// Indices 0–4 map to SA01–SA05 and 5–9 map to SH01–SH05. Any other value, such as -1,
		// falls back to Icon-Quest.
		switch (stoneIndex)
		{
			case 0:
				icon = "SA01";
				break;
			case 1:
				icon = "SA02";
				break;
			case 2:
				icon = "SA03";
				break;
			case 3:
				icon = "SA04";
				break;
			case 4:
				icon = "SA05";
				break;
			case 5:
				icon = "SH01";
				break;
			case 6:
				icon = "SH02";
				break;
			case 7:
				icon = "SH03";
				break;
			case 8:
				icon = "SH04";
				break;
			case 9:
				icon = "SH05";
				break;
		}
		return icon;
	}

	void PreviewCombinedStone()
	{
		// The result is shown as the next index up. For example, index 2 (SA03) previews index 3
		// (SA04).
		int index = currIndex + 1;

		stoneResult.spriteName = GetStoneIcon(index);
	}

	bool CheckEnable(int index)
	{
        bool enable = false;
		if (index == -1)
		{
			UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_011"));
		}
		else
		{
            int stoneNum = GameInfoManager.Instance.GetStoneNum(index);
			
			if (stoneNum < Define.CombineStoneMinNum)
			{
				UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_012"));
			}
			else
			{
                enable = true;
			}
		}

        // Indices 4 and 9 are the last of their groups and have no next index, so they are refused
        // even when the checks above passed. A top stone with too few stones gets both messages.
        if (index == 4 || index == 9)
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_014"));
            enable = false;
        }
        return enable;
	}

	void StartProgress()
	{
		stoneResult.spriteName = "Icon-Quest";

		startProgress = true;
		finishTime = Time.realtimeSinceStartup + MaxTime;
		// With fixedDeltaTime 0.02, 1/0.02*2 = 100 fixed steps fill two seconds, and 360/100*6 =
		// 21.6 degrees per step gives six full turns.
		rSpeed = 360f / (1f / Time.fixedDeltaTime * 2) * 6;

		AudioManager.PlaySoundUI(Define.Sound_UI_XuanZhuan);
	}

	void UpdateProgress()
	{
		if (Time.realtimeSinceStartup >= finishTime)
		{
			// Resetting the rotation leaves the result sprite upright once the spin ends.
			stoneResRoot.transform.localRotation = Quaternion.identity;
			startProgress = false;
			FinishCombine();
		}
		else
		{
			stoneResRoot.transform.Rotate(0, 0, rSpeed);
		}
	}

	void FinishCombine()
	{
		bool combined = GameInfoManager.Instance.CombineStone(currIndex);

		if (combined)
		{
			ShowSuccessParticle();
			PreviewCombinedStone();
			
			int stoneIndex = currIndex + 1;
			UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_013"), Utility.I18NText("StoneName" + stoneIndex)));

			UpdateStoneNum();

			AudioManager.PlaySoundUI(Define.Sound_UI_CombineStone);
		}

		// Pushed whether or not the combine succeeded.
		CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_STONE);
	}

	void ShowSuccessParticle()
	{
		GameObject particle = GameGoManager.Instance.GetParticleByName("UI/CombinedStoneSuccess");

        Utility.ChangeRQFront(particle);

		particle.transform.parent = stoneResult.transform;
		// Parenting to the result sprite with a zero local position centres the effect on it.
		particle.transform.localPosition = Vector3.zero;
	}
}
