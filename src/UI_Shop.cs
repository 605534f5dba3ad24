/*
 * Runs the shop panel. The checked tab shows one content group, and the first checked toggle in
 * that group sets CurrCheckCode through a fixed name-to-code table; Buy, Preview and BuyEquip all
 * act on that code. Gift codes are not granted in Buy: it pushes GE_BUY_ASK, and Buy_Confirm
 * grants the reward when GE_BUY_RESPONSE arrives with the code. Equipment is paid for with in-game
 * gold and added to the bag immediately. Guide steps are finished or requested as tabs and items
 * are selected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Shop : MonoBehaviour
{

    /// <summary>
    /// Points at the most recently awakened shop.
    /// </summary>
    public static UI_Shop Instance;
    /// <summary>
    /// Rebuilt by RefreshTabs from the selected tab's content; null when no tab is checked.
    /// </summary>
    UIToggle[] AllItems;//所有可以购买的物体
    public UILabel[] ItemPrices;//物品价格标签
    public UILabel[] EquipPrices;
    public UIToggle[] TabsButtons;
    public GameObject[] TabsContents;
    [HideInInspector]
    string CurrCheckCode = string.Empty;

    static Dictionary<string, int> NewPlayerGift;
    static Dictionary<string, int> MoneyGift1;
    static Dictionary<string, int> MoneyGift2;
    static Dictionary<string, int> MoneyGift3;

    #region 初始化UI

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        InitPrice();
        // Prices are set only here in Start, so the labels are filled once for the panel's
        // lifetime, not on each enable.
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_BUY_RESPONSE, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_BUY_RESPONSE)
        {
            // The first parameter must carry the product code. A code that Buy_Confirm does not
            // know grants nothing but still plays the buy sound.
            string itemCode = vParam[0];
            Buy_Confirm(itemCode);
        }
    }

    void OnEnable()
    {
        // RefreshTabs already reruns RefreshCheckUp when a tab is checked; the second call clears
        // the code when no tab is checked.
        RefreshTabs();
        RefreshCheckUp();
        // Once the tab-change guide step is done, the panel asks for the equipment-selection step.
        if (Utility.IsFinishGuide(GuideType.ShopChangeTab))
        {
            Utility.NeedGuide(GuideType.ShopSetEquip);
        }
    }

    void ReSet()
    {
        CurrCheckCode = string.Empty;
    }
    #endregion
    public void RefreshCheckUp()
    {
        // Cleared first, so with no tab or no checked toggle nothing can be bought, and Preview
        // shows Msg_015.
        CurrCheckCode = string.Empty;
        if (AllItems == null) return;
        foreach (UIToggle r in AllItems)
        {
            // Only the first checked toggle counts.
            if (r.value)
            {
                CheckByUiName(r.name);
                break;
            }
        }
    }

    /// <summary>
    /// Names must match exactly, numeric prefix included, and any other name leaves the code empty.
    /// Equipment toggles are numbered one higher than their codes; for example, 0.Equip001 gives
    /// Shop_Equip000.
    /// </summary>
    void CheckByUiName(string uiName)
    {
        switch (uiName)
        {
            case "0.ItemNewPlayerGift":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_newgift";
                break;
            case "1.ItemMoneyGift1":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_moneygift1";
                break;
            case "2.ItemMoneyGift2":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_moneygift2";
                break;
            case "3.ItemMoneyGift3":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_moneygift3";
                break;
            case "4.ItemStoneGift1":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_stonegift1";
                break;
            case "5.ItemStoneGift2":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_stonegift2";
                break;
            case "6.ItemStoneGift3":
                CurrCheckCode = "cn.pritavio.thesaints2.shop_stonegift3";
                break;
            case "0.Equip001":
                CurrCheckCode = "Shop_Equip000";
                // Selecting the first equipment after the equipment-selection step is done
                // finishes the weapon-selection step and requests the weapon-purchase step.
                if (Utility.IsFinishGuide(GuideType.ShopSetEquip))
                {
                    Utility.FinishGuide(GuideType.ShopSetWeapon);
                    Utility.NeedGuide(GuideType.ShopBuyWeapon);
                }
                break;
            case "1.Equip002":
                CurrCheckCode = "Shop_Equip001";
                break;
            case "2.Equip003":
                CurrCheckCode = "Shop_Equip002";
                break;
            case "3.Equip004":
                CurrCheckCode = "Shop_Equip003";
                break;
            case "4.Equip005":
                CurrCheckCode = "Shop_Equip004";
                break;
            case "5.Equip006":
                CurrCheckCode = "Shop_Equip005";
                break;
            case "6.Equip007":
                CurrCheckCode = "Shop_Equip006";
                break;
            case "7.Equip008":
                CurrCheckCode = "Shop_Equip007";
                break;
            case "8.Equip009":
                CurrCheckCode = "Shop_Equip008";
                break;
            case "9.Equip010":
                CurrCheckCode = "Shop_Equip009";
                break;
            case "10.Equip011":
                CurrCheckCode = "Shop_Equip010";
                break;
            case "11.Equip012":
                CurrCheckCode = "Shop_Equip011";
                break;
            default:
                CurrCheckCode = string.Empty;
                break;
        }
    }


    /// <summary>
    /// Price keys pad the index to three digits. Item label 0 reads Gold_ShopItem000, and equipment
    /// label 0 reads Gold_Shop_Equip000, which is the same key BuyEquip builds from Shop_Equip000.
    /// </summary>
    void InitPrice()
    {
        //初始化标签
        if (ItemPrices == null) return;
        // This loop is reached only when ItemPrices is set. If ItemPrices is null, the method has
        // already returned, and the equipment labels below are left unset too.
        for (int i = 0; i < ItemPrices.Length; i++)
        {
            ItemPrices[i].text = Utility.I18NText("Gold_ShopItem" + i.ToString("000"));
        }
        //初始化标签
        if (EquipPrices == null) return;
        for (int i = 0; i < EquipPrices.Length; i++)
        {
            EquipPrices[i].text = Utility.I18NText("Gold_Shop_Equip" + i.ToString("000"));
        }
    }
    /// <summary>
    /// If several tab toggles are checked, the last one wins. With none checked, AllItems is
    /// cleared and the tab contents are left as they were.
    /// </summary>
    public void RefreshTabs()
    {
        int index = -1;
        for (int i = 0; i < TabsButtons.Length; i++)
        {
            if (TabsButtons[i].value)
            {
                index = i;
            }
        }
        AllItems = null;
        if (index == -1) return;
        for (int i = 0; i < TabsContents.Length; i++)
        {
            // Only the selected tab's content stays active.
            TabsContents[i].SetActive(i == index);
        }

        // Gathered after SetActive because GetComponentsInChildren skips inactive objects by
        // default.
        AllItems = TabsContents[index].GetComponentsInChildren<UIToggle>();
        RefreshCheckUp();

        // Checks the second tab button. Once the tab-change step is done, this finishes the
        // equipment-selection step and requests the weapon-selection step.
        if (TabsButtons[1].value && Utility.IsFinishGuide(GuideType.ShopChangeTab))
        {
            Utility.FinishGuide(GuideType.ShopSetEquip);
            if (Utility.IsFinishGuide(GuideType.ShopSetEquip))
            {
                Utility.NeedGuide(GuideType.ShopSetWeapon);
            }
        }
    }

    /// <summary>
    /// Grants a bought gift from its code. Amounts come from localized text parsed with
    /// Convert.ToInt32, so a non-numeric entry throws FormatException and nothing after it runs.
    /// The buy sound plays for every code, known or not.
    /// </summary>
    public void Buy_Confirm(string itemCode)
    {
        switch (itemCode)
        {
            #region NewGift
            case "cn.pritavio.thesaints2.shop_newgift":
                #region 加钱
                int GoldNew = Convert.ToInt32(Utility.I18NText("Msg_2001_1"));
                GameInfoManager.Instance.AddGold(GoldNew);
                #endregion
                #region 加石头
                int StoneNew = Convert.ToInt32(Utility.I18NText("Msg_2001_2"));
                GameInfoManager.Instance.AddStone(0, StoneNew);
                // The same amount goes to stone types 0 and 5, and the message receives that
                // amount twice, once for each type.
                GameInfoManager.Instance.AddStone(5, StoneNew);
                #endregion
                #region 文字提示

                // Two messages are shown, one for the gold and one for the stones.
                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_1"),GoldNew));
                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_2"),StoneNew,StoneNew));
                #endregion
                break;
            #endregion
            #region MoneyGift
            case "cn.pritavio.thesaints2.shop_moneygift1":
                #region 加钱
                int GoldMoney1 = Convert.ToInt32(Utility.I18NText("Msg_2002_1"));
                // Money gifts only add gold, and each one reuses the Msg_2000_1 message with its
                // own amount.
                GameInfoManager.Instance.AddGold(GoldMoney1);
                #endregion
                #region 文字提示

                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_1"),GoldMoney1));
                #endregion
                break;
            case "cn.pritavio.thesaints2.shop_moneygift2":
                #region 加钱
                int GoldMoney2 = Convert.ToInt32(Utility.I18NText("Msg_2003_1"));
                GameInfoManager.Instance.AddGold(GoldMoney2);
                #endregion
                #region 文字提示

                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_1"),GoldMoney2));
                #endregion
                break;
            case "cn.pritavio.thesaints2.shop_moneygift3":
                #region 加钱
                int GoldMoney3 = Convert.ToInt32(Utility.I18NText("Msg_2004_1"));
                GameInfoManager.Instance.AddGold(GoldMoney3);
                #endregion
                #region 文字提示

                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_1"),GoldMoney3));
                #endregion
                break;
            #endregion
            #region StoneGift
            case "cn.pritavio.thesaints2.shop_stonegift1":
                #region 加石头
                int StoneNew1 = Convert.ToInt32(Utility.I18NText("Msg_2005_1"));
                GameInfoManager.Instance.AddStone(0, StoneNew1);
                GameInfoManager.Instance.AddStone(5, StoneNew1);
                #endregion
                #region 文字提示
                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_2"),StoneNew1,StoneNew1));
                #endregion
                break;
            case "cn.pritavio.thesaints2.shop_stonegift2":
                #region 加石头
                int StoneNew2 = Convert.ToInt32(Utility.I18NText("Msg_2006_1"));
                // This gift pairs stone types 2 and 7 and uses its own message key.
                GameInfoManager.Instance.AddStone(2, StoneNew2);
                GameInfoManager.Instance.AddStone(7, StoneNew2);
                #endregion
                #region 文字提示
                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_3"),StoneNew2,StoneNew2));
                #endregion
                break;
            case "cn.pritavio.thesaints2.shop_stonegift3":
                #region 加石头
                int StoneNew3 = Convert.ToInt32(Utility.I18NText("Msg_2007_1"));
                // Stone types 4 and 9, again with one amount for both.
                GameInfoManager.Instance.AddStone(4, StoneNew3);
                GameInfoManager.Instance.AddStone(9, StoneNew3);
                #endregion
                #region 文字提示
                UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_2000_4"),StoneNew3,StoneNew3));
                #endregion
                break;
            #endregion
            default:
                break;
        }
        AudioManager.PlaySoundUI(Define.Sound_UI_Buy);
    }
    /// <summary>
    /// Acts on CurrCheckCode: gift codes only send a purchase request, equipment codes spend gold
    /// at once, and an empty or unknown code buys nothing.
    /// </summary>
    public void Buy()
    {
        switch (CurrCheckCode)
        {
            #region NewBie
            case "cn.pritavio.thesaints2.shop_newgift":
                BuyNewPlayerGift();
                break;
            #endregion
            #region StoneGift
            case "cn.pritavio.thesaints2.shop_stonegift1":
                BuyStoneGift1();
                break;
            case "cn.pritavio.thesaints2.shop_stonegift2":
                BuyStoneGift2();
                break;
            case "cn.pritavio.thesaints2.shop_stonegift3":
                BuyStoneGift3();
                break;

            #endregion
            #region MoneyGift
            case "cn.pritavio.thesaints2.shop_moneygift1":
                BuyMoneyGift1();
                break;
            case "cn.pritavio.thesaints2.shop_moneygift2":
                BuyMoneyGift2();
                break;
            case "cn.pritavio.thesaints2.shop_moneygift3":
                BuyMoneyGift3();
                break;
            #endregion
            #region Equip
            // Equipment codes follow a grid. Quality cycles Blue, Yellow, DarkGold by index mod 3,
            // and type steps Weapon, Clothes, Necklace, Ring by index divided by 3; for example,
            // Shop_Equip007 gives a Yellow Necklace.
            case "Shop_Equip000":
                BuyEquip(EquipQuality.Blue, ItemType.Weapon);
                break;
            case "Shop_Equip001":
                BuyEquip(EquipQuality.Yellow, ItemType.Weapon);
                break;
            case "Shop_Equip002":
                BuyEquip(EquipQuality.DarkGold, ItemType.Weapon);
                break;
            case "Shop_Equip003":
                BuyEquip(EquipQuality.Blue, ItemType.Clothes);
                break;
            case "Shop_Equip004":
                BuyEquip(EquipQuality.Yellow, ItemType.Clothes);
                break;
            case "Shop_Equip005":
                BuyEquip(EquipQuality.DarkGold, ItemType.Clothes);
                break;
            case "Shop_Equip006":
                BuyEquip(EquipQuality.Blue, ItemType.Necklace);
                break;
            case "Shop_Equip007":
                BuyEquip(EquipQuality.Yellow, ItemType.Necklace);
                break;
            case "Shop_Equip008":
                BuyEquip(EquipQuality.DarkGold, ItemType.Necklace);
                break;
            case "Shop_Equip009":
                BuyEquip(EquipQuality.Blue, ItemType.Ring);
                break;
            case "Shop_Equip010":
                BuyEquip(EquipQuality.Yellow, ItemType.Ring);
                break;
            case "Shop_Equip011":
                BuyEquip(EquipQuality.DarkGold, ItemType.Ring);
                break;
            #endregion
            default:
                break;
        }
        // Runs for every code, including an empty one, so the purchase guide step ends whenever
        // Buy is pressed.
        Utility.FinishGuide(GuideType.ShopBuyWeapon);
    }

    #region Buy
    void BuyNewPlayerGift()
    {
        // This only requests the purchase; Buy_Confirm gives the reward when the response event
        // returns this code.
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_newgift");
    }

    void BuyStoneGift1()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_stonegift1");
    }
    void BuyStoneGift2()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_stonegift2");
    }

    void BuyMoneyGift1()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_moneygift1");
    }
    void BuyMoneyGift2()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_moneygift2");
    }

    void BuyMoneyGift3()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_moneygift3");
    }
    void BuyStoneGift3()
    {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_stonegift3");
    }

    /// <summary>
    /// The price is read from the text key Gold_ plus CurrCheckCode, so it depends on the selected
    /// code rather than on the arguments. A zero or negative price stops silently. If the gold
    /// cannot be paid, a prompt to buy gold for that price opens and nothing is granted.
    /// </summary>
    public void BuyEquip(EquipQuality quality, ItemType iType)
    {
        #region 获取装备价格
        int price = Convert.ToInt32(Utility.I18NText("Gold_" + CurrCheckCode));
        #endregion
        if (price <= 0) return;
        bool BuyResult = GameInfoManager.Instance.ReduceGold(price);   
        if (!BuyResult)
        {
            UIManager.Instance.AskBuyGoldForRequired(price, Utility.I18NText("UI_119"));
            return;
        }
        #region 获取装备对象
        // Integer Random.Range excludes 4, so the equipment is made for a random player type with
        // a value from 0 to 3.
        PlayerType pt = (PlayerType)UnityEngine.Random.Range(0, 4);
        Equipment equip = EquipManager.Instance.NewEquip(pt, iType, quality, EquipManager.EquipAttrType.HalfBase);
        GameInfoManager.Instance.Bags.AddItem(equip);
        // Saved right after the gold is spent and the item is added, before any UI is shown.
        GameInfoManager.Instance.SaveGameInfo();
        #endregion
        // The detail panel is opened first and then filled, without buttons.
        UIManager.ShowEquipDetail();
        UI_EquipDetail.Instance.ShowEquipWithoutBtn(ref equip);
    }
    #endregion
    /// <summary>
    /// Shows the selected product's description under the UI_010 title. Equipment codes
    /// Shop_Equip000 to Shop_Equip011 map to Msg_2101 to Msg_2112, and having no selection shows
    /// Msg_015.
    /// </summary>
    public void Preview()
    {
        string title = Utility.I18NText("UI_010");
        #region 内购
        switch (CurrCheckCode)
        {
            #region NewBie
            case "cn.pritavio.thesaints2.shop_newgift":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2001"));
                break;
            #endregion
            #region MoneyGift
            case "cn.pritavio.thesaints2.shop_moneygift1":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2002"));
                break;
            case "cn.pritavio.thesaints2.shop_moneygift2":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2003"));
                break;
            case "cn.pritavio.thesaints2.shop_moneygift3":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2004"));
                break;
            #endregion
            #region StoneGift
            case "cn.pritavio.thesaints2.shop_stonegift1":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2005"));
                break;
            case "cn.pritavio.thesaints2.shop_stonegift2":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2006"));
                break;
            case "cn.pritavio.thesaints2.shop_stonegift3":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2007"));
                break;
            #endregion
            #region Equip
            case "Shop_Equip000":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2101"));
                break;
            case "Shop_Equip001":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2102"));
                break;
            case "Shop_Equip002":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2103"));
                break;
            case "Shop_Equip003":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2104"));
                break;
            case "Shop_Equip004":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2105"));
                break;
            case "Shop_Equip005":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2106"));
                break;
            case "Shop_Equip006":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2107"));
                break;
            case "Shop_Equip007":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2108"));
                break;
            case "Shop_Equip008":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2109"));
                break;
            case "Shop_Equip009":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2110"));
                break;
            case "Shop_Equip010":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2111"));
                break;
            case "Shop_Equip011":
                UI_MsgBox.Instance.ShowType1(title, Utility.I18NText("Msg_2112"));
                break;
            #endregion
            default:
                UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_015"));
                break;
        }
        #endregion
    }

}
