/*
 * Shows the details of one Equipment in a panel. UpdateUI stores the item in the equip property
 * and rebuilds the icon, the name, two attribute text blocks and the stone slots. AddStone and
 * EquipToRole then act on that stored item and close the panel through UI_EquipDetail.Instance, so
 * UpdateUI has to run before either of them.
 */
using UnityEngine;

public class UI_EquipDetailInfo : MonoBehaviour {

	public UILabel attrBase;			//基本属性
	public UILabel attrExtra;			//额外属性
	public UISprite itemIcon;			//物品图标
	public UILabel name;				//名称
	public UISprite[] slots = new UISprite[5];				//法宝孔位
	public UISprite[] stones = new UISprite[5];				//已镶嵌宝石显示

	private Equipment equip { get; set; }



	public void Hide()
    {
        UI_EquipDetail.Instance.Hide();
    }

	/// <summary>
	/// 镶嵌宝石
	/// </summary>
	public void AddStone()
	{
		// Stones.Length is the number of slots the item has, not the number of stones set in it.
		// An item with no slots gets a message box instead of the stone window.
		if (equip.Stones.Length > 0)
		{
			Hide();
			UIManager.ShowSetStone();
			// The stone window is shown first and then given the item stored by the last UpdateUI
			// call.
			UI_SetStone.Instance.SetEquip(equip);

			//新手引导 打开镶嵌界面
			Utility.FinishGuide(GuideType.SetStoneOpenWindow);
		}
		else
		{
			UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_049"));
		}
	}


	public void EquipToRole()
	{
		// Equipping is handed to the bag screen, which must exist and be active. The panel hides
		// only when that hand-off happens.
		if (UI_Bag.Instance != null && UI_Bag.Instance.gameObject.activeSelf)
		{
			UI_Bag.Instance.EquipToRole();
			Hide();
		}
		else
		{
			UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_050"));
		}
	}

	/// <summary>
	/// 更新UI
	/// </summary>
	public void UpdateUI(ref Equipment equipSrc)
    {
        // A null item leaves equip and every label unchanged, still showing the previous item.
        if (equipSrc == null)
        {
            return;
        }

        equip = equipSrc;

        itemIcon.spriteName = equip.EquipCfg.iconName;
		name.text = equip.ColorName ();

		//攻防属性
		attrBase.text = Utility.I18NText("UI_068") + "\n";	//基本属性
		// Both labels restart from their heading line on each call, so lines from an earlier item
		// never pile up. Below the heading, only stats greater than zero add a line.
		attrExtra.text = Utility.I18NText("UI_108") + "\n";	//额外属性

		if (equip.Hp > 0)
		{
			attrBase.text += Utility.I18NText("UI_069") + ": " + equip.Hp + "\n";
		}

		if (equip.Mp > 0)
		{
			attrBase.text += Utility.I18NText("UI_076") + ": " + equip.Mp + "\n";
		}
		
		if (equip.CriHitRate > 0)
		{
			// Rates use two decimals, so 0.5 shows as "0.50".
			attrBase.text += Utility.I18NText("UI_070") + ": " + equip.CriHitRate.ToString("0.00") + "\n";
		}

        //闪避
        if (equip.MissRate > 0)
        {
            attrBase.text += Utility.I18NText("UI_075") + ": " + equip.MissRate.ToString("0.00") + "\n";
        }

        //攻
        if (equip.AttackMax > 0)
        {
            // The attack line appears only when AttackMax is positive and reads as a range: a
            // minimum of 10 and a maximum of 25 gives "10-25".
            attrBase.text += Utility.I18NText("UI_109") + ": " + equip.AttackMin + "-" + equip.AttackMax + "\n";
        }

        //防
        if (equip.Defence > 0)
        {
            attrBase.text += Utility.I18NText("UI_110") + ": " + equip.Defence + "\n";
        }

		//命中
		if (equip.HitRate > 0)
		{
			attrBase.text += Utility.I18NText("UI_072") + ": " + equip.HitRate.ToString("0.00") + "\n";
		}


		//衍生属性

		//眩晕
		if (equip.Stun > 0)
		{
			attrExtra.text += Utility.I18NText("UI_111") + ": " + equip.Stun + "\n";
		}

		//恐惧
		if (equip.Fear > 0)
		{
			attrExtra.text += Utility.I18NText("UI_112") + ": " + equip.Fear + "\n";
		}

		if (equip.Slow > 0)
		{
			attrExtra.text += Utility.I18NText("UI_115") + ": " + equip.Slow + "\n";
		}

		//灼烧
		if (equip.Burning > 0)
		{
			attrExtra.text += Utility.I18NText("UI_113") + ": " + equip.Burning + "\n";
		}
		
		if (equip.BrokenBody > 0)
		{
			// This is the only extra stat shown with a percent sign.
			attrExtra.text += Utility.I18NText("UI_114") + ": " + equip.BrokenBody + "%\n";
		}

		//判断镶嵌数
		int slotNum = equip.Stones.Length;
		// A slot sprite is shown for each index below the slot count, and a stone sprite only
		// where that slot holds a non-null stone. For example, 3 slots with a stone only in slot 0
		// shows slots 0 to 2 and one stone.
		for (int i = 0; i < Define.MaxSlotNum; i++)
		{
			slots[i].gameObject.SetActive(i < slotNum);

			if (i < slotNum && equip.Stones[i] != null)
			{
				stones[i].spriteName=equip.Stones[i].CFG.spriteName;
				stones[i].gameObject.SetActive(true);
			}
			else
			{
				stones[i].gameObject.SetActive(false);
			}
		}

		//新手引导
		if (Utility.IsFinishGuide(GuideType.SetStoneSelectItem))
		{
			//引导镶嵌界面打开按钮可以点击
			Utility.NeedGuide(GuideType.SetStoneOpenWindow);
		}
	}
}
