/*
 * Equipment detail popup. ShowEquip stores the item, and UpdateUI uses CheckCompare to look for an
 * item worn in the same slot by the matching role. If one is found, the current panel moves right
 * and a compare panel slides in from the left; otherwise the current panel is centred and the
 * compare panel is hidden. Hide tweens both panels off screen and deactivates the popup when the
 * current panel's tween ends.
 */
using UnityEngine;

public class UI_EquipDetail : MonoBehaviour 
{
	public static UI_EquipDetail Instance = null;
	
	public UnityEngine.GameObject Mask;

	public UI_EquipDetailInfo equipInfoCurr;

	public UI_EquipDetailInfo equipInfoCompare;

	public UIButton btnEquipToRole;

	public UIButton btnAddStone;

	private Equipment equipComp = null;

	private PlayerAttribute pAttr = null;

	private GameBaseInfo infos = null;

	private Equipment equipCurr = null;

	/// <summary>
	/// Local positions: right and left are the display spots, leftFrom is where the compare slide
	/// starts, and hideRight and hideLeft are the off-screen targets.
	/// </summary>
	private Vector3 right = new Vector3(200, 0, 0);
	
	private Vector3 left = new Vector3(-270, 0, 0);

	private Vector3 leftFrom = new Vector3(-1000, 0, 0);
	
	private Vector3 hideRight = new Vector3(1000, 0, 0);
	
	private Vector3 hideLeft = new Vector3(-1000, 0, 0);

	#region [For NGUI]
	void Awake()
	{
		Instance = this;
	}

	public void Hide()
	{
		TweenPosition tweenPos = TweenPosition.Begin(equipInfoCurr.gameObject, 1f, hideRight);
        // The true argument makes the callback one-shot in NGUI, so later tweens on this panel do
        // not deactivate the popup again.
        EventDelegate.Add(tweenPos.onFinished, new EventDelegate.Callback(HideWhenFinish), true);
		
		TweenPosition.Begin(equipInfoCompare.gameObject, 1f, hideLeft);
		
		Mask.SetActive(false);
	}

	public void HideWhenFinish()
	{
        this.gameObject.SetActive(false);
	}

    void StopAnims()
    {
        if (equipInfoCurr != null)
        {
            TweenPosition tweenCurr = equipInfoCurr.GetComponent<TweenPosition>();
            if (tweenCurr != null)
            {
                tweenCurr.enabled = false;
            }
        }

        if (equipInfoCompare != null)
        {
            TweenPosition tweenCmp = equipInfoCompare.GetComponent<TweenPosition>();
            if (tweenCmp != null)
            {
                tweenCmp.enabled = false;
            }
        }
    }

	void UpdateUI()
	{
		Mask.SetActive(true);

        // Stopping leftover tweens first keeps an unfinished Hide from dragging the panels off
        // after the positions are set here.
        StopAnims();

		bool isCompare = CheckCompare();
		
		if (isCompare)
		{
			equipInfoCurr.transform.localPosition = right;
			equipInfoCurr.UpdateUI(ref equipCurr);

            equipInfoCompare.transform.localPosition = leftFrom;

            equipInfoCompare.gameObject.SetActive(true);
            TweenPosition.Begin(equipInfoCompare.gameObject, 0.5f, left);

			equipInfoCompare.UpdateUI(ref equipComp);
		}
		else
		{
			equipInfoCurr.transform.localPosition = Vector3.zero;

			equipInfoCurr.UpdateUI(ref equipCurr);

            equipInfoCompare.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the equip.
	/// </summary>
	/// <param name="orgEquip">Org equip.</param>
	public void ShowEquip(ref Equipment orgEquip)
	{
		if (orgEquip == null)
		{
			LogManager.LogWarning("UI_EquipDetail.UpdateInfo装备数据为空！");

			return;
		}

		equipCurr = orgEquip;
		
		UpdateUI();

		// The equip button shows only for unequipped items, and the stone button shows only when
		// the item has slots.
		ToggleBtn(btnEquipToRole, !orgEquip.IsEquiped);
		ToggleBtn(btnAddStone, orgEquip.GetSlotNum() > 0);
	}

	public void ShowEquipWithoutBtn(ref Equipment orgEquip)
	{
		equipCurr = orgEquip;
		
		UpdateUI();

		btnEquipToRole.gameObject.SetActive(false);
		btnAddStone.gameObject.SetActive(false);
	}

	void ToggleBtn(UIButton btn, bool enable)
	{
		btn.gameObject.SetActive(enable);
		btn.enabled = enable;

        // Besides hiding the button, this disables the component and tints its sprite black when
        // the button is off.
        UISprite back = btn.gameObject.GetComponent<UISprite>();
        back.color = enable ? Color.white : Color.black;
	}

	/// <summary>
	/// Checks the compare.
	/// </summary>
	bool CheckCompare()
	{
		bool isCompare = false;
		
		// Equipped items are never compared, and their equip button is turned off.
		if (!equipCurr.IsEquiped)
		{
			infos = GameInfoManager.Instance.Infos;
			// Cleared so a role from an earlier call is not reused. equipComp is left as it is but
			// read only when isCompare is true.
			pAttr = null;

			switch (equipCurr.EnableRoleType)
			{
				case PlayerType.WARRIOR:
					pAttr = infos.W_Attribute;
					break;
				case PlayerType.WIZARD:
					pAttr = infos.Wi_Attribute;
					break;
				case PlayerType.SUMMONER:
					pAttr = infos.S_Attribute;
					break;
				case PlayerType.BOXER:
					pAttr = infos.B_Attribute;
					break;
				case PlayerType.ANY_ONE:
                    // Any-role items compare against the role shown in UI_RoleView, and only while
                    // that view is enabled.
                    if(UI_RoleView.Instance != null && UI_RoleView.Instance.IsEnable())
                        pAttr = UI_RoleView.Instance.pAttr;
					break;
			};

			if (pAttr != null)
			{
				switch (equipCurr.IType)
				{
				case ItemType.Clothes:
					if (pAttr.Clothes != null)
					{
						isCompare = true;
						equipComp = pAttr.Clothes;
					}
					break;
				case ItemType.Weapon:
					if (pAttr.Weapon != null)
					{
						isCompare = true;
						equipComp = pAttr.Weapon;
					}
					break;
				case ItemType.Necklace:
					if (pAttr.Necklace != null)
					{
						isCompare = true;
						equipComp = pAttr.Necklace;
					}
					break;
				case ItemType.Ring:
					if (pAttr.Ring != null)
					{
						isCompare = true;
						equipComp = pAttr.Ring;
					}
					break;
				}

				// If the worn item is this same item (equal Guid), there is nothing to compare.
				if (isCompare && equipComp.Guid == equipCurr.Guid)
				{
					isCompare = false;
					equipComp = null;
				}
			}
		}
		else
		{
			ToggleBtn(btnEquipToRole, false);
		}
		
		return isCompare;
	}

	#endregion
}
