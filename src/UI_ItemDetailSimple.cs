/*
 * Minimal bag entry that only shows an equipment icon and keeps a selected flag; turning it on or
 * off starts or stops the comparison in UI_RoleView, without any selection sprite or bag updates.
 */
using UnityEngine;

public class UI_ItemDetailSimple : MonoBehaviour
{
	public UISprite icon;


	public Item itemInfo;
	private bool isSelected;

	// Use this for initialization
	void Start()
	{

	}

	public void UpdateInfo(Item item)
	{
		itemInfo = item;

		Equipment equip = itemInfo as Equipment;
		if (equip != null)
		{
			icon.spriteName = equip.EquipCfg.iconName;
		}

		
	}

	public void Selected()
	{
		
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

		UI_RoleView.Instance.CompareEquipment((Equipment)itemInfo);

	}

	public void TurnOff()
	{
		isSelected = false;

		UI_RoleView.Instance.DisableCompare();
	}

	
}
