/*
 * Drives one bag entry: UpdateInfo fills its labels from the held Item, adding icon, stone count,
 * score and quality for Equipment. Each frame, Update pulses the selection sprite while selected,
 * refreshes the lock display and toggles ChildRoot by height. Selection goes through UI_Bag, and
 * TurnOn/TurnOff inform UI_Bag and UI_RoleView. Unlocking shows a gold-cost confirmation whose
 * callback clears the lock once gold is deducted.
 */
using UnityEngine;

public class UI_ItemDetail : MonoBehaviour
{
	public GameObject ChildRoot;
	public UILabel name;

	public UISprite icon;

	public UILabel gold;

	public UILabel quality;
	public UILabel score;
	public UILabel stones;

	public Item itemInfo;

	public UISprite spriteSelected;
	private bool isSelected;
	private float spriteAlpha;

	public GameObject LockNode;
	public UILabel LockTime;
	/// <summary>
	/// Lock state last seen by this view; if it is still true after the item unlocks,
	/// UpdateLockEffect plays the unlock notice once and clears it.
	/// </summary>
	public bool isLocked;
	
	/// <summary>
	/// Alpha change per second; at 2, a fade from 0 to 1 takes about half a second.
	/// </summary>
	float alphaDelta = 2.0f;

	void Update()
	{
		UpdateSelectedEffect();
		UpdateLockEffect();

		UpdateChildEnable();
	}

	private void UpdateChildEnable()
	{
		//如果子孩子不可见，可以使节点飘到10000，手动处理可见和隐藏
		float posY = transform.position.y;
		// The window is exclusive, so y 10000 shows the children and y 0 hides them.
		ChildRoot.SetActive(posY > 9998 && posY < 10002);
	}

	public void UpdateInfo(Item item)
	{
		itemInfo = item;

		UpdateInfo();

		// Taken from the new item so that an unlock notice only follows a lock seen in this entry.
		isLocked = item.IsLocked;
	}

	public void UpdateInfo()
	{
		if (itemInfo == null)
		{
			return;
		}

		name.text = itemInfo.ColorName();
		gold.text = itemInfo.Gold.ToString();
		
		Equipment equip = itemInfo as Equipment;
		if (equip != null)
		{
			icon.spriteName = equip.EquipCfg.iconName;
			stones.text = equip.GetAddStoneCount() + "/" + equip.Stones.Length;
			score.text = equip.Score.ToString();
			quality.text = equip.GetQualityName();


		}
	}

	void UpdateSelectedEffect()
	{
		if (IsSelected())
		{
			// Alpha may pass an edge for one frame before turning; at 0.98 with a 0.02 s frame it
			// reaches 1.02, then starts falling.
			if (spriteAlpha > 1)
			{
				alphaDelta = -2.0f;
			}
			else if (spriteAlpha < 0)
			{
				alphaDelta = 2.0f;
			}

			spriteAlpha += alphaDelta * Time.deltaTime;

			spriteSelected.alpha = spriteAlpha;
		}
	}

	void InitAlpha()
	{
		spriteAlpha = 0;
		alphaDelta = 2.0f;
	}

	public bool IsSelected()
	{
		return isSelected;
	}

	public void Selected()
	{
		UI_Bag.Instance.ToggleSelectedItem(this);
		Utility.FinishGuide(GuideType.RubbishSelectItem);
	}

	public void Toggle()
	{
		if (isSelected)
		{
			TurnOff();
		}
		else
		{
			TurnOn();
		}
	}

	public void TurnOn()
	{
		isSelected = true;
		spriteSelected.gameObject.SetActive(true);

		// Each selection restarts the pulse from transparent.
		InitAlpha();

		// Selection requires Equipment, because this direct cast throws for other Item types.
		UI_RoleView.Instance.CompareEquipment((Equipment)itemInfo);
		UI_Bag.Instance.EnableItemBtns();

	}

	public void TurnOff()
	{
		isSelected = false;
		spriteSelected.gameObject.SetActive(false);

		UI_Bag.Instance.ClearLastItem();

		UI_RoleView.Instance.DisableCompare();
	}

	void UpdateLockEffect()
	{
		// Lock display only updates on frames that SkipTick lets through.
		if (itemInfo == null || Utility.SkipTick())
		{
			return;
		}

		LockNode.SetActive(itemInfo.IsLocked);

		if (LockNode.activeSelf)
		{
			LockTime.text = itemInfo.GetLockLeftTime();
		}
		else
		{
			// The item unlocked since the last check, so notify, play the effect under this entry
			// and request a bag refresh.
			if (isLocked)
			{
				UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_044"), itemInfo.ColorName()));

				//播一个套接石孔的特效
				GameObject eff = GameGoManager.Instance.GetParticleByName("UI/CombinedStoneSuccess");
				Utility.ChangeRQFront(eff);
				eff.transform.parent = gameObject.transform;
				eff.transform.localPosition = Vector3.zero;

				isLocked = false;

				CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);
			}
		}
	}


	public void AskUnlock()
	{
		int gold = GetUnlockGold(itemInfo);

		// The confirm dialog calls AskUnlockConfirm on this object by name.
		if (gold <= GameInfoManager.Instance.Infos.Gold)
		{
			UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"),
				string.Format(Utility.I18NText("Msg_045"  ), itemInfo.ColorName(), gold),
				gameObject,"AskUnlockConfirm");
		}
		else
		{
			UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_046")
				, GameInfoManager.Instance.Infos.Gold, gold));
		}

	}

	public void AskUnlockConfirm()
	{
		int gold = GetUnlockGold(itemInfo);

		// The lock clears only if the gold was deducted, and UpdateLockEffect then shows the
		// notice.
		if(GameInfoManager.Instance.ReduceGold(gold))
		{
			itemInfo.IsLocked = false;
		}
			
	}

	int GetUnlockGold(Item itemInfo)
	{
		Equipment equip = itemInfo as Equipment;
		if (equip == null)
		{
			return 0;
		}

		int gold = 0;
		string key = string.Empty;
		switch (equip.Quality)
		{
			case EquipQuality.White:
				key = "Gold_UnlockWhite";
				break;
			case EquipQuality.Blue:
				key = "Gold_UnlockGreen";
				break;
			case EquipQuality.Yellow:
				key = "Gold_UnlockYellow";
				break;
			case EquipQuality.DarkGold:
				key = "Gold_UnlockDarkGold";
				break;
			case EquipQuality.Purple:
				key = "Gold_UnlockPurple";
				break;
			default:
				break;
		}

		// The cost is parsed from the localized text, which must be a whole number or
		// Convert.ToInt32 throws.
		gold = System.Convert.ToInt32(Utility.I18NText(key));
	
		return gold;
	}


}
