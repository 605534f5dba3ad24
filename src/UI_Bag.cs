/*
 * Drives the bag screen: it shows stone counts, rubbish box fill, bottle counts and one row per
 * unequipped equipment in the bag. Three event system events trigger partial refreshes, while
 * OnEnable destroys every row and rebuilds from the bag data. One selected row, lastSelectedItem,
 * feeds the throw, sell, add stone, equip and detail actions. Each action checks the selection and
 * lock state, then opens a message box whose confirm callback is a method of this component named
 * by string. Unity calls OnEnable before Start, so the first UpdateStones call finds infos still
 * null and returns; Start then loads infos and refreshes again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Bag : MonoBehaviour
{
    /// <summary>
    /// Static reference set in Awake; it holds the most recently awakened instance and is not
    /// cleared in OnDestroy.
    /// </summary>
    public static UI_Bag Instance = null;

    /// <summary>
    /// Stays null until Start, and UpdateStones does nothing while it is null.
    /// </summary>
    private GameBaseInfo infos = null;
    /// <summary>
    /// Panel position and clip offset captured once in Start, so that ResetItemPanel can put the
    /// scroll view back where it started after bulk removals.
    /// </summary>
    private Vector3 itemPanelPos;
    private Vector2 itemClipOffset;
    //生命石
    public UILabel hpStone1 = null;
    public UILabel hpStone2 = null;
    public UILabel hpStone3 = null;
    public UILabel hpStone4 = null;
    public UILabel hpStone5 = null;
    //攻击石
    public UILabel attackStone1 = null;
    public UILabel attackStone2 = null;
    public UILabel attackStone3 = null;
    public UILabel attackStone4 = null;
    public UILabel attackStone5 = null;
    //道具
    public UIPanel itemPanel = null;
    public UIGrid itemParent = null;
    public GameObject ItemTemplate = null;

    /// <summary>
    /// Shown only while the number of item rows is even, as set by UpdateVirtualLineBox.
    /// </summary>
    public GameObject virtualItemBg = null;//用于两种物品排列时使用

    /// <summary>
    /// Third active grid child in name order, found once per rebuild, used as the highlight target
    /// of the RubbishSelectItem guide; ClearAllItems resets it so it is searched again.
    /// </summary>
    private GameObject firstItem;
    private UI_ItemDetail lastSelectedItem = null;//目前使用规则是只能一次操作一个物品
    //垃圾箱
    public UISprite RBoxNum = null;
    public UISprite RBoxFull = null;
    //物品操作按钮
    public UIButton rubbishBtn = null;
    public UIButton btnEquip = null;//装备->倒数第二个按钮
    private UILabel lblEquip = null;
    public UIButton btnDetail = null;//详情->倒数第3个按钮
    private UILabel lblDetail = null;
    public UIButton btnSell = null;//出售->再倒数第3个按钮
    private UILabel lblSell = null;
    public UIButton btnAddStone = null;//插宝石->最后一个按钮
    private UILabel lblAddStone = null;
    //药瓶
    public UILabel redNum = null;
    public UILabel blueNum = null;

    /// <summary>
    /// Maps each equipment Guid to its instantiated row; UpdateItems compares it with the bag to
    /// create new rows and destroy stale ones.
    /// </summary>
    private Dictionary<string, GameObject> oldItems = new Dictionary<string, GameObject>();

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Must run before any ResetItemPanel call, or the panel would be restored to a zero
        // position and offset.
        InitItemPanelPos();
        infos = GameInfoManager.Instance.Infos;
        UpdateUI();
        // The same three events with the same handler are removed in OnDestroy; keep both lists
        // paired so no handler outlives this object.
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_UPDATE_BAG, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_UPDATE_STONE, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_RUBBISH_BOX_UPDATE, HandlerEvents);
    }

    void OnDestroy()
    {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_UPDATE_BAG, HandlerEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_UPDATE_STONE, HandlerEvents);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_RUBBISH_BOX_UPDATE, HandlerEvents);
    }

    void OnEnable()
    {
        // Every time the bag is shown, all rows are destroyed and rebuilt, firstItem is reset and
        // the action buttons start disabled.
        ClearAllItems();
        UpdateUI();
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        // For a bag update, rows are refreshed before guides, because UpdateGuides reads firstItem
        // and oldItems as UpdateItems left them.
        switch (gameEventId)
        {
            case GAME_EVENT_ID.GE_UPDATE_BAG:
                UpdateItems();
                UpdateGuides();
                break;
            case GAME_EVENT_ID.GE_UPDATE_STONE:
                UpdateStones();
                break;
            case GAME_EVENT_ID.GE_RUBBISH_BOX_UPDATE:
                UpdateRubbishBox();
                break;
            default:
                break;
        }
    }

    void UpdateGuides()
    {
        // Points the RubbishSelectItem guide at firstItem only once the SetStoneGen guide is
        // finished, there are rows, and that row is not locked.
        if (Utility.IsFinishGuide(GuideType.SetStoneGen) && oldItems.Count > 0 && firstItem != null)
        {
            UI_ItemDetail itemDetail = firstItem.GetComponent<UI_ItemDetail>();
            if (itemDetail != null && !itemDetail.isLocked)
            {
                if (Utility.NeedGuide(GuideType.RubbishSelectItem))
                {
                    UI_Guide[] guides = gameObject.GetComponentsInChildren<UI_Guide>();
                    foreach (UI_Guide guide in guides)
                    {
                        if (guide.GuideID == GuideType.RubbishSelectItem)
                        {
                            guide.HightLightUI = firstItem;
                        }
                    }
                }
            }
        }
        // The counts must be strictly greater than the minimums; a count equal to
        // CombineRubbishMinNum or CombineStoneMinNum does not trigger the guide. The bool returned
        // by NeedGuide is ignored here.
        if (Utility.IsFinishGuide(GuideType.RubbishThrow) && RubbishBoxSystem.Instance.GetWhiteNum() > Define.CombineRubbishMinNum)
        {
            Utility.NeedGuide(GuideType.RubbishOpen);
        }
        if (Utility.IsFinishGuide(GuideType.SetStoneGen) && GameInfoManager.Instance.Infos.Stones[0] > Define.CombineStoneMinNum)
        {
            Utility.NeedGuide(GuideType.CombStoneOpen);
        }
    }

    void UpdateUI()
    {
        //update stone/item/rubbish
        UpdateStones();
        UpdateItems();
        UpdateRubbishBox();
        UpdateBottles();
    }

    /// <summary>
    /// Records the panel state as laid out in the scene.
    /// </summary>
    private void InitItemPanelPos()
    {
        itemPanelPos = itemPanel.transform.localPosition;
        itemClipOffset = itemPanel.clipOffset;
    }

    /// <summary>
    /// Sorts and repositions the grid first, then restores position and clip offset together, so
    /// the panel moves back to its starting scroll position.
    /// </summary>
    private void ResetItemPanel()
    {
        ReFreshItems();
        itemPanel.transform.localPosition = itemPanelPos;
        itemPanel.clipOffset = itemClipOffset;
    }

    /// <summary>
    /// Stones is read as ten slots: indices 0–4 go to the attack labels and 5–9 to the hp labels,
    /// so it needs at least ten entries.
    /// </summary>
    public void UpdateStones()
    {
        if (infos == null)
        {
            return;
        }
        attackStone1.text = infos.Stones[0].ToString();
        attackStone2.text = infos.Stones[1].ToString();
        attackStone3.text = infos.Stones[2].ToString();
        attackStone4.text = infos.Stones[3].ToString();
        attackStone5.text = infos.Stones[4].ToString();

        hpStone1.text = infos.Stones[5].ToString();
        hpStone2.text = infos.Stones[6].ToString();
        hpStone3.text = infos.Stones[7].ToString();
        hpStone4.text = infos.Stones[8].ToString();
        hpStone5.text = infos.Stones[9].ToString();
    }

    /// <summary>
    /// Equipped items are skipped and not added to itemInNew, so a row whose item became equipped
    /// is destroyed below. Rows already in oldItems are kept as they are and are not refreshed.
    /// </summary>
    private void UpdateItems()
    {
        List<string> itemInNew = new List<string>();
        Dictionary<string, Equipment> items = GameInfoManager.Instance.Bags.Items;
        foreach (Item item in items.Values)
        {
            Equipment equip = item as Equipment;
            if (equip != null)
            {
                if (equip.IsEquiped)//装备上的不显示
                {
                    continue;
                }
            }
            //build or update
            if (!oldItems.ContainsKey(equip.Guid))
            {
                // A row is created only for a Guid not yet shown.
                GameObject itemGo = UnityEngine.Object.Instantiate(ItemTemplate) as GameObject;
                // The grid sorts by name, so rows group by quality, then type, then Guid. Adding
                // 10 keeps the quality part two digits for qualities 0–89: quality 2 gives "12"
                // and quality 10 gives "20". Without it, "10" would sort before "2" as text.
                itemGo.name = ((int)equip.Quality + 10).ToString()+"."+((int)equip.IType).ToString()+"." + item.Guid;//为了区分最后一个物品选中行优化而添加的标签名
                itemGo.transform.parent = itemParent.transform;
                // The row is reset to zero position and unit scale under the grid; ReFreshItems
                // later places it.
                itemGo.transform.localPosition = Vector3.zero;
                itemGo.transform.localScale = Vector3.one;
                itemGo.SetActive(true);

                //init
                UI_ItemDetail itemDetail = itemGo.GetComponent<UI_ItemDetail>();
                // Loads the row's display from the item before the row is stored in oldItems.
                itemDetail.UpdateInfo(item);
                oldItems.Add(equip.Guid, itemGo);
            }
            itemInNew.Add(equip.Guid);
        }
        //delete useless item
        List<string> removedKeys = new List<string>();
        // Stale keys are gathered first and removed afterwards, because removing from a Dictionary
        // while enumerating it throws InvalidOperationException.
        foreach (string key in oldItems.Keys)
        {
            if (itemInNew.Contains(key))
            {
                continue;
            }

            GameObject itemGo = oldItems[key];
            // DestroyImmediate takes the row out of itemParent right away. With a deferred Destroy
            // it would still be counted in the child scan and in Reposition this frame.
            UnityEngine.Object.DestroyImmediate(itemGo);
            removedKeys.Add(key);
        }
        foreach (string key in removedKeys)
        {
            oldItems.Remove(key);
        }
        //寻找第一个物品
        if (firstItem == null)
        {
            // Only active children count; the sort uses the same name comparison as the grid, so
            // list order matches display order.
            List<Transform> activeItems = new List<Transform>();
            for (int i = 0; i < itemParent.transform.childCount; ++i)
            {
                Transform child = itemParent.transform.GetChild(i);
                bool active = child && NGUITools.GetActive(child.gameObject);
                if (active)
                {
                    activeItems.Add(child);
                }
            }
            activeItems.Sort(UIGrid.SortByName);
            if (activeItems.Count > 2)//最少要有两个物品，一个多功能按钮占位，一个物品占位
            {
                // Index 2 is the third active child in that order; the Count > 2 check guarantees
                // the index exists.
                UI_ItemDetail targetItem = activeItems[2].GetComponent<UI_ItemDetail>();
                if (targetItem != null)
                {
                    firstItem = activeItems[2].gameObject;
                }
            }
            
        }
        UpdateVirtualLineBox();
        ReFreshItems();
    }

    void UpdateVirtualLineBox() //修正垃圾桶虚化底座状态
    {
        // For example, 4 rows show the background and 5 rows hide it.
        virtualItemBg.SetActive(oldItems.Count%2==0);
    }

    /// <summary>
    /// DestroyImmediate is used so the grid has no old children left when UpdateUI rebuilds in
    /// OnEnable.
    /// </summary>
    private void ClearAllItems()
    {
        foreach (GameObject obj in oldItems.Values)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }
        oldItems.Clear();
        firstItem = null;
        DisableItemBtns();
    }

    private void ReFreshItems()
    {
        // Setting sorted makes Reposition order the children by name before laying them out.
        itemParent.sorted = true;
        itemParent.Reposition();
    }

    /// <summary>
    /// Does nothing when the Guid has no row.
    /// </summary>
    private void RemoveItem(string guid)
    {
        if (oldItems.ContainsKey(guid))
        {
            UnityEngine.Object.DestroyImmediate(oldItems[guid]);
            oldItems.Remove(guid);
            ReFreshItems();
        }
    }

    /// <summary>
    /// Clicking the selected row again only toggles it. Clicking another row turns the old one off,
    /// turns the new one on, and enables the rubbish button.
    /// </summary>
    public void ToggleSelectedItem(UI_ItemDetail itemDetail)
    {
        // The rubbish button is not updated on a toggle, so it stays enabled after the only
        // selection is toggled off; ThrowToRubbishBox then opens the rubbish box instead.
        if (lastSelectedItem == itemDetail)
        {
            lastSelectedItem.Toggle();
        }
        else
        {
            if (lastSelectedItem != null)
            {
                lastSelectedItem.TurnOff();
            }
            itemDetail.TurnOn();
            lastSelectedItem = itemDetail;
            UpdateRubbishBtn();
        }
    }

    public void UpdateSelectedItem()
    {
        if (IsSelectedItem())
        {
            lastSelectedItem.UpdateInfo();
        }
    }

    /// <summary>
    /// The reference alone is not enough, since a row can be turned off while still referenced.
    /// </summary>
    private bool IsSelectedItem()
    {
        return lastSelectedItem != null && lastSelectedItem.IsSelected();
    }

    /// <summary>
    /// Returns true when nothing is selected or the row has no item. For a locked item it asks to
    /// unlock and returns false, so the caller stops and the user has to repeat the action.
    /// </summary>
    private bool ItemNotLocked()
    {
        if (lastSelectedItem != null && lastSelectedItem.itemInfo != null )
        {
            if (lastSelectedItem.itemInfo.IsLocked)
            {
                lastSelectedItem.AskUnlock();
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;
    }

    public void ClearLastItem() //选中使用后使用的函数，修改lastSelect=null;
    {
        lastSelectedItem = null;
        DisableItemBtns();
    }

    /// <summary>
    /// Turns the row off but keeps the reference, so ReCheckLastItem can turn it back on.
    /// </summary>
    public void ResetLastItem()//选中物质被使用之后为解决ui变更问题而开发的
    {
        if (lastSelectedItem != null)
        {
            lastSelectedItem.TurnOff();
        }
        UpdateVirtualLineBox();
    }

    public void ReCheckLastItem()//该方法用于处理确认物品使用之后的动画效果
    {
        if (lastSelectedItem != null)
        {
            lastSelectedItem.TurnOn();
        }
    }

    /// <summary>
    /// Enabled whenever some row has been chosen, even if it has since been turned off.
    /// </summary>
    private void UpdateRubbishBtn()
    {
        rubbishBtn.isEnabled = lastSelectedItem != null;
    }

    /// <summary>
    /// Box counts 1–4 fill the gauge in 0.2 steps, so 3 gives 0.6. A count of 5 or more fills it
    /// and also shows RBoxFull. A count of 0 or less hides both sprites and leaves fillAmount
    /// untouched.
    /// </summary>
    private void UpdateRubbishBox()
    {
        int boxNum = RubbishBoxSystem.Instance.GetMaxBoxNum();
        RBoxNum.gameObject.SetActive(boxNum>0);
        RBoxFull.gameObject.SetActive(boxNum>4);
        if (boxNum <= 0)
        {
            return;
        }
        switch(boxNum)
        {
            case 1:
                RBoxNum.fillAmount = 0.2f;
                break;
            case 2:
                RBoxNum.fillAmount = 0.4f;
                break;
            case 3:
                RBoxNum.fillAmount = 0.6f;
                break;
            case 4:
                RBoxNum.fillAmount = 0.8f;
                break;
            default:
                RBoxNum.fillAmount = 1.0f;
                break;
        }
    }

    public void DisableItemBtns()
    {
        ToggleButtonEnable(false);
    }

    public void EnableItemBtns()
    {
        ToggleButtonEnable(true);
    }

    /// <summary>
    /// Each button's label is looked up on first use and cached; labels are white when enabled and
    /// gray when disabled.
    /// </summary>
    private void ToggleButtonEnable(bool enable)
    {
        btnEquip.isEnabled = enable;
        if (lblEquip == null)
        {
            lblEquip = btnEquip.GetComponentInChildren<UILabel>();
        }
        lblEquip.color = enable ? Color.white : Color.gray;

        btnDetail.isEnabled = enable;
        if (lblDetail == null)
        {
            lblDetail = btnDetail.GetComponentInChildren<UILabel>();
        }
        lblDetail.color = enable ? Color.white : Color.gray;

        btnSell.isEnabled = enable;
        if (lblSell == null)
        {
            lblSell = btnSell.GetComponentInChildren<UILabel>();
        }
        lblSell.color = enable ? Color.white : Color.gray;

        btnAddStone.isEnabled = enable;
        if (lblAddStone == null)
        {
            lblAddStone = btnAddStone.GetComponentInChildren<UILabel>();
        }
        lblAddStone.color = enable ? Color.white : Color.gray;
    }

    /// <summary>
    /// The confirm and alternative callbacks are passed as method names on this gameObject, so
    /// renaming ThrowToRubbishBoxConfirm or AskThrowAllToEquip breaks the dialog without a compile
    /// error.
    /// </summary>
    public void ThrowToRubbishBox()
    {
        if (IsSelectedItem())
        {
            if (ItemNotLocked())
            {
                Equipment equip = lastSelectedItem.itemInfo as Equipment;
                UI_MsgBox.Instance.ShowType4(Utility.I18NText("Msg_020"),//Are You Sure
                    string.Format(Utility.I18NText("Msg_021"), lastSelectedItem.itemInfo.Name),//这个道具放在你的垃圾箱将会保留30分钟
                    string.Format(Utility.I18NText("Msg_023"), Utility.I18NText(equip.Quality.ToString())), //或者选择使用3个白色的道具获取同类型的装备
                    gameObject, "ThrowToRubbishBoxConfirm",
                    "AskThrowAllToEquip");
                // The RubbishThrow guide is marked finished as soon as the dialog opens, whether
                // or not the throw is confirmed.
                Utility.FinishGuide(GuideType.RubbishThrow);
            }
           
        }
        else
        {
            // With no selection, the same button opens the rubbish box instead.
            UIManager.ShowRubbishBox();
            Utility.FinishGuide(GuideType.RubbishOpen);
        }
    }

    /// <summary>
    /// Runs after the dialog closes, so it checks the selection again before sending the item.
    /// </summary>
    private void ThrowToRubbishBoxConfirm()
    {
        if (IsSelectedItem())
        {
            RubbishBoxSystem.Instance.RecvRubbish(lastSelectedItem.itemInfo as Equipment);
            ResetLastItem();
            AudioManager.PlaySoundUI(Define.Sound_UI_RubbishBox);
        }
    }

    /// <summary>
    /// Second step of the throw dialog: it offers throwing every item of the selected item's
    /// quality.
    /// </summary>
    public void AskThrowAllToEquip()
    {
        Equipment equip = lastSelectedItem.itemInfo as Equipment;
        UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_024"),//Unsave Items
                    string.Format(Utility.I18NText("Msg_022"), Utility.I18NText(equip.Quality.ToString())),//扔进垃圾箱中30分钟,
                    gameObject, "ThrowAllToEquipConfirm");
    }

    public void ThrowAllToEquipConfirm()
    {
        Equipment equip = lastSelectedItem.itemInfo as Equipment;
        // The quality is read before ResetLastItem. The bulk throw includes the selected item, and
        // the panel is reset afterwards because many rows may disappear.
        EquipQuality quality = equip.Quality;
        ResetLastItem(); //修正一次扔掉多个物品，ui变换问题
        ThrowAllEquipToRubbishBox(quality);
        ResetItemPanel();
    }

    /// <summary>
    /// Follows the same flow as ThrowToRubbishBox: a lock check, then a two-choice dialog leading
    /// to SellItemConfirm or AskSellAllEquip.
    /// </summary>
    public void SellItem()
    {
        if (IsSelectedItem())
        {
            if (ItemNotLocked())
            {
                Equipment equip = lastSelectedItem.itemInfo as Equipment;
                UI_MsgBox.Instance.ShowType4(Utility.I18NText("Msg_025"),//Are You Sure
                    string.Format(Utility.I18NText("Msg_026"), Utility.I18NText(lastSelectedItem.itemInfo.Name)),//卖出这件道具吗？
                    string.Format(Utility.I18NText("Msg_027"),Utility.I18NText(equip.Quality.ToString())),//卖掉所有的同种装备吗
                    gameObject, "SellItemConfirm",
                    "AskSellAllEquip");
            }
        }
        else
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_028"));
        }
    }

    /// <summary>
    /// Invoked by name from the dialog; it checks the selection again because it may have changed
    /// while the dialog was open.
    /// </summary>
    private void SellItemConfirm()
    {
        if (IsSelectedItem())
        {
            GameInfoManager.Instance.SellItem(lastSelectedItem.itemInfo);
            ResetLastItem();
            AudioManager.PlaySoundUI(Define.Sound_UI_Sell);
        }
    }

    public void AskSellAllEquip()
    {
        Equipment equip = lastSelectedItem.itemInfo as Equipment;
        UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_024"),//Unsave Items
                    string.Format(Utility.I18NText("Msg_029"),Utility.I18NText(equip.Quality.ToString())),//你的所有装备会被出售
                    gameObject, "SellAllEquipConfirm");
    }

    /// <summary>
    /// Sells every unequipped item of the selected item's quality, including the selected one, then
    /// restores the panel position.
    /// </summary>
    public void SellAllEquipConfirm()
    {
        Equipment equip = lastSelectedItem.itemInfo as Equipment;
        EquipQuality quality = equip.Quality;
        ResetLastItem();
        SellAllEquip(quality);
        ResetItemPanel();
    }

    /// <summary>
    /// Only equipment with at least one entry in Stones opens the set-stone screen; otherwise a
    /// message is shown.
    /// </summary>
    public void AddStone()
    {
        if (IsSelectedItem())
        {
            if (ItemNotLocked())
            {
                Equipment equip = lastSelectedItem.itemInfo as Equipment;
                // The set-stone screen is shown first, and only then is SetEquip called on its
                // Instance.
                if (equip.Stones.Length > 0)
                {
                    UIManager.ShowSetStone();
                    UI_SetStone.Instance.SetEquip(equip);
                }
                else
                {
                    UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_030"));
                }
            }
        }
        else
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_028"));
        }
    }

    /// <summary>
    /// Equipping removes the row here directly and clears the selection, which also disables the
    /// action buttons.
    /// </summary>
    public void EquipToRole()
    {
        if (IsSelectedItem())
        {
            if (ItemNotLocked())
            {
                UI_RoleView.Instance.EquipToRole(lastSelectedItem.itemInfo);
                RemoveItem(lastSelectedItem.itemInfo.Guid);
                ClearLastItem();
            }
        }
        else
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_028"));
        }
    }

    /// <summary>
    /// Unlike the other actions, viewing details does not check the lock.
    /// </summary>
    public void ShowDetail()
    {
        if (IsSelectedItem())
        {
            UIManager.ShowEquipDetail();
            Equipment equip = lastSelectedItem.itemInfo as Equipment;
            UI_EquipDetail.Instance.ShowEquip(ref equip);
        }
        else
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_028"));
        }
    }

    public void CombineStones()
    {
        Utility.FinishGuide(GuideType.CombStoneOpen);
        UIManager.ShowCombineStone();
    }

    /// <summary>
    /// Gold is checked before the bottle cap; too little gold leads to the buy-gold prompt whatever
    /// the bottle count.
    /// </summary>
    public void AddBloodBottle()
    {
        if (GameInfoManager.Instance.Infos.Gold < DynamicDefine.Gold_Once4Bottle)
        {
            UIManager.Instance.AskBuyGoldForRequired(DynamicDefine.Gold_Once4Bottle, Utility.I18NText("UI_120"));
            return;
        }
        if (GameInfoManager.Instance.Infos.BloodBottle >= DynamicDefine.Max_BottleNum)
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_032"));
        }
        else
        {
            UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"),
                                         string.Format(Utility.I18NText("Msg_058"), DynamicDefine.Gold_Once4Bottle), gameObject, "AddBloodBottleConfirm");
        }
    }

    /// <summary>
    /// Gold is checked again because it can change while the dialog is open.
    /// </summary>
    public void AddBloodBottleConfirm()
    {
        if (GameInfoManager.Instance.Infos.Gold >= DynamicDefine.Gold_Once4Bottle)
        {
            GameInfoManager.Instance.BuyBloodBottle();
            UpdateBottles();
        }
    }

    /// <summary>
    /// Same flow as AddBloodBottle, for mana bottles.
    /// </summary>
    public void AddManaBottle()
    {
        if (GameInfoManager.Instance.Infos.Gold < DynamicDefine.Gold_Once4Bottle)
        {
            UIManager.Instance.AskBuyGoldForRequired(DynamicDefine.Gold_Once4Bottle, Utility.I18NText("UI_120"));
            return;
        }
        if (GameInfoManager.Instance.Infos.ManaBottle >= DynamicDefine.Max_BottleNum)
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_034"));
        }
        else
        {
            UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"),
                                         string.Format(Utility.I18NText("Msg_059"), DynamicDefine.Gold_Once4Bottle), gameObject, "AddManaBottleConfirm");
        }
    }

    /// <summary>
    /// Same gold recheck as AddBloodBottleConfirm.
    /// </summary>
    public void AddManaBottleConfirm()
    {
        if (GameInfoManager.Instance.Infos.Gold >= DynamicDefine.Gold_Once4Bottle)
        {
            GameInfoManager.Instance.BuyyManaBottle();
            UpdateBottles();
        }
    }

    /// <summary>
    /// Shows current/max, for example "3/5" when 3 bottles are held and Max_BottleNum is 5.
    /// </summary>
    private void UpdateBottles()
    {
        redNum.text = GameInfoManager.Instance.GetBloodBottleNum() + "/" + DynamicDefine.Max_BottleNum;
        blueNum.text = GameInfoManager.Instance.GetManaBottleNum() + "/" + DynamicDefine.Max_BottleNum;
    }

    /// <summary>
    /// Matching items are copied to a list first, so the selling loop does not enumerate the bag
    /// dictionary itself.
    /// </summary>
    void SellAllEquip(EquipQuality quality)
    {
        Dictionary<string, Equipment> items = GameInfoManager.Instance.Bags.Items;
        List<Equipment> equips = new List<Equipment>();
        foreach (Item item in items.Values)
        {
            Equipment equip = item as Equipment;
            if (equip != null)
            {
                if (equip.IsEquiped || equip.Quality!=quality)
                {
                    continue;
                }

                equips.Add(equip);
            }
        }

        // The count is taken before selling and goes into the result message. The game info is
        // saved once, after all sales.
        int count = equips.Count;
        foreach (Equipment equip in equips)
        {
            GameInfoManager.Instance.SellItem(equip);
        }
        UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_035"),count, Utility.I18NText(quality.ToString())));
        GameInfoManager.Instance.SaveGameInfo();

        AudioManager.PlaySoundUI(Define.Sound_UI_Sell);
    }

    /// <summary>
    /// Same selection rule as SellAllEquip, but each match goes to the rubbish box instead of being
    /// sold.
    /// </summary>
    void ThrowAllEquipToRubbishBox(EquipQuality quality)
    {
        Dictionary<string, Equipment> items = GameInfoManager.Instance.Bags.Items;
        List<Equipment> equips = new List<Equipment>();
        foreach (Item item in items.Values)
        {
            Equipment equip = item as Equipment;
            if (equip != null)
            {
                if (equip.IsEquiped || equip.Quality != quality)
                {
                    continue;
                }

                equips.Add(equip);
            }
        }

        // The count is taken before the items are sent and goes into the result message, followed
        // by a single save.
        int count = equips.Count;
        foreach (Equipment equip in equips)
        {
            RubbishBoxSystem.Instance.RecvRubbish(equip);
        }
        UI_MsgBox.Instance.ShowType2(string.Format(Utility.I18NText("Msg_036"), count, Utility.I18NText(quality.ToString())));
        GameInfoManager.Instance.SaveGameInfo();

        AudioManager.PlaySoundUI(Define.Sound_UI_RubbishBox);
    }
}
