/*
 * Tests of the bag, gem, shop, rubbish-box, guide, message-box and revive screens. NewGame boots
 * the world, starts a game and adds the message box, so each test calls it first. The builders
 * (Bag, EquipDetail, SetStone, Shop) then add screens through Screens, and Radio hooks their
 * toggles to the screen's handlers. Each test calls a handler, advances time with Engine.Frame or
 * Engine.Seconds, and checks GameInfoManager state, widget text or the message box through Item,
 * ShopItem, Tip and Text. Gold sums in the asserts treat a new game as holding 1000 gold.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The bag, gem, rubbish-box and shop screens, purchases and revive, guides and the message box.
// Each screen is wired as the scene holds it (tests/Screens.cs) and driven through the
// handler its button calls.
public class ShopScreenTests
{
    /// <summary>
    /// A getter that reads GameInfoManager.Instance on every access, so it always follows the game
    /// NewGame started last.
    /// </summary>
    static GameBaseInfo Infos { get { return GameInfoManager.Instance.Infos; } }

    // A new game in the booted world, with the message box (its dialogs hidden, as the scene holds them).
    static UI_MsgBox NewGame()
    {
        TestWorld.Boot();
        // Boot has to run first, because Wire needs UIManager.Instance; Wire then fills the
        // manager's unset public widget fields with new children.
        Screens.Wire(UIManager.Instance);
        GameInfoManager.Instance.StartNewGame();
        UI_MsgBox box = Screens.Add<UI_MsgBox>();
        // Screens.Add creates these dialogs active, and the tests check activeSelf to see a dialog
        // open, so the two are hidden first.
        box.Type2Go.SetActive(false);
        box.Type4Go.SetActive(false);
        return box;
    }

    static Equipment AddEquip(PlayerType hero, ItemType type, EquipQuality quality)
    {
        // Adding to Bags is what lets a bag screen built later list the piece, so tests call this
        // before Bag().
        Equipment equip = EquipManager.Instance.NewEquip(hero, type, quality, EquipManager.EquipAttrType.OnlyHalf);
        GameInfoManager.Instance.Bags.AddItem(equip);
        return equip;
    }

    // The bag tab: the bag (its item template an inactive item widget, each button with its label)
    // beside the hero view, the equipment detail hidden; the heroes' models dressed.
    static UI_Bag Bag()
    {
        foreach (PlayerType hero in new[] { PlayerType.WARRIOR, PlayerType.WIZARD, PlayerType.SUMMONER, PlayerType.BOXER })
            Dress.Hero(hero);
        // Added inactive so the button labels and the item template are in place before the bag
        // first enables; it is switched on further down.
        UI_Bag bag = Screens.Add<UI_Bag>(false);
        foreach (UIButton button in new[] { bag.btnEquip, bag.btnDetail, bag.btnSell, bag.btnAddStone })
            Screens.Widget<UILabel>(button, "Label");
        bag.ItemTemplate.SetActive(false);
        // The template gets its item script, and Wire fills that script's widgets as children of
        // the template.
        Screens.Wire(bag.ItemTemplate.AddComponent<UI_ItemDetail>());
        bag.gameObject.SetActive(true);
        Screens.Add<UI_RoleView>();
        EquipDetail();
        // One frame runs before the bag is returned, so tests read the screens after an update.
        Engine.Frame();
        return bag;
    }

    static UI_EquipDetail EquipDetail()
    {
        UI_EquipDetail detail = Screens.Add<UI_EquipDetail>(false);
        // Wire only fills fields on the object it is given, so the two nested info panels are
        // wired separately.
        Screens.Wire(detail.equipInfoCurr);
        Screens.Wire(detail.equipInfoCompare);
        detail.btnEquipToRole.gameObject.AddComponent<UISprite>();
        detail.btnAddStone.gameObject.AddComponent<UISprite>();
        return detail;
    }

    // The gem screen hidden; each gem sprite sits in its slot's toggle (hiding the slot hides it),
    // slots and gems are two radio groups whose taps call the screen's toggle handlers.
    static UI_SetStone SetStone()
    {
        UI_SetStone screen = Screens.Add<UI_SetStone>(false);
        // The loop assumes stones, slots and toggleSlots each hold at least five entries; Wire
        // only fills arrays the script already created.
        for (int i = 0; i < 5; i++)
        {
            screen.stones[i].transform.parent = screen.toggleSlots[i].transform;
            screen.slots[i].transform.parent = screen.toggleSlots[i].transform;
        }
        // Slots use group 1 and gems group 2, so choosing a gem leaves the chosen slot set.
        Radio(screen.toggleSlots, 1, screen.ToggleSlot);
        Radio(screen.toggleStones, 2, screen.ToggleStone);
        return screen;
    }

    static void Radio(UIToggle[] toggles, int group, EventDelegate.Callback onChange)
    {
        foreach (UIToggle toggle in toggles)
        {
            toggle.group = group;
            // The last argument false keeps the handler for every change, not only the first.
            EventDelegate.Add(toggle.onChange, onChange, false);
        }
    }

    // The shop hidden: a gift tab and an equipment tab (the first chosen), each item a toggle named
    // as the scene names it; tapping a tab or an item calls the shop's refresh.
    static UI_Shop Shop()
    {
        UI_Shop shop = Screens.Add<UI_Shop>(false);
        // Seven gift prices and twelve equipment prices, one for each item toggle built below.
        shop.ItemPrices = Screens.Widgets<UILabel>(shop, "ItemPrice", 7);
        shop.EquipPrices = Screens.Widgets<UILabel>(shop, "EquipPrice", 12);
        shop.TabsButtons = Screens.Widgets<UIToggle>(shop, "Tab", 2);
        // The first tab is set before Radio adds RefreshTabs, so setting it calls no handler.
        shop.TabsButtons[0].value = true;
        Radio(shop.TabsButtons, 1, shop.RefreshTabs);
        shop.TabsContents = new GameObject[2];
        string[][] items = {
            new[] { "0.ItemNewPlayerGift", "1.ItemMoneyGift1", "2.ItemMoneyGift2", "3.ItemMoneyGift3", "4.ItemStoneGift1", "5.ItemStoneGift2", "6.ItemStoneGift3" },
            Enumerable.Range(0, 12).Select(i => i + ".Equip" + (i + 1).ToString("000")).ToArray() };
        for (int tab = 0; tab < 2; tab++)
        {
            shop.TabsContents[tab] = Screens.Widget<Transform>(shop, "Content" + tab).gameObject;
            // ToArray builds the toggles inside this iteration, so the lambda reads the current
            // tab. Item toggles use group 2, apart from the tabs' group 1.
            Radio(items[tab].Select(n => Screens.Widget<UIToggle>(shop.TabsContents[tab].transform, n)).ToArray(), 2, shop.RefreshCheckUp);
        }
        return shop;
    }

    static UIToggle ShopItem(UI_Shop shop, string name)
    {
        // Inactive objects are searched too, since the tab not chosen hides its content. Single
        // throws if the name is missing or appears twice.
        return shop.GetComponentsInChildren<UIToggle>(true).Single(t => t.name == name);
    }

    static UI_ItemDetail Item(UI_Bag bag, Item item)
    {
        // Only active item widgets count. A null result means the bag no longer shows the item,
        // and the tests use that to check a piece has left it.
        return bag.itemParent.GetComponentsInChildren<UI_ItemDetail>().SingleOrDefault(i => i.itemInfo == item);
    }

    /// <summary>
    /// The text of the newest floating tip.
    /// </summary>
    static string Tip(UI_MsgBox box) { return box.Type3Msgs.mList.Last().text; }

    /// <summary>
    /// Asserting on localized text keeps the tests independent of the language loaded.
    /// </summary>
    static string Text(string key) { return Localization.instance.Get(key); }

    [Fact]
    public void BagSelectsAnItemEquipsItOnTheHeroAndSellsOneOrAllOfAQuality()
    {
        UI_MsgBox box = NewGame();
        Equipment sword = AddEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.Purple);
        Equipment ring = AddEquip(PlayerType.WIZARD, ItemType.Ring, EquipQuality.Blue);
        Equipment ring2 = AddEquip(PlayerType.BOXER, ItemType.Ring, EquipQuality.Blue);
        Equipment necklace = AddEquip(PlayerType.BOXER, ItemType.Necklace, EquipQuality.Blue);
        UI_Bag bag = Bag();
        Assert.Equal(4, bag.itemParent.GetComponentsInChildren<UI_ItemDetail>().Length);
        // The item's gold label shows the piece's Gold value.
        Assert.Equal(sword.Gold.ToString(), Item(bag, sword).gold.text);

        // Nothing chosen: the buttons are off and equipping asks for a choice.
        Assert.False(bag.btnEquip.isEnabled);
        bag.EquipToRole();
        Assert.Equal(Text("Msg_028"), Tip(box));

        Item(bag, sword).Selected();
        Assert.True(Item(bag, sword).IsSelected() && bag.btnEquip.isEnabled);
        // The weapon worn before is kept so the test can check it returns to the bag.
        Equipment old = Infos.W_Attribute.Weapon;
        bag.EquipToRole();
        // A frame passes so the bag can redraw after the swap.
        Engine.Frame();
        Assert.Same(sword, Infos.W_Attribute.Weapon);
        Assert.Null(Item(bag, sword));
        Assert.NotNull(Item(bag, old));
        Assert.False(bag.btnEquip.isEnabled);

        // Sell: the first choice sells the one item.
        Item(bag, ring).Selected();
        bag.SellItem();
        Assert.True(box.Type4Go.activeSelf);
        // The first choice of the type 4 dialog.
        box.S4Enter1();
        Engine.Frame();
        Assert.False(box.Type4Go.activeSelf);
        Assert.Null(GameInfoManager.Instance.Bags.GetEquip(ring.Guid));
        Assert.Null(Item(bag, ring));
        // Starting gold plus the sold ring's price.
        Assert.Equal(1000 + ring.Gold, Infos.Gold);

        // The second choice asks again, then sells every unworn item of that quality.
        Item(bag, ring2).Selected();
        bag.SellItem();
        box.S4Enter2();
        Assert.True(box.Type1Go.activeSelf);
        box.S1Enter();
        Engine.Frame();
        // ring2 and the necklace are both unworn Blue pieces, so both are sold and their prices
        // added.
        Assert.Equal(1000 + ring.Gold + ring2.Gold + necklace.Gold, Infos.Gold);
        // Only the weapon taken off the warrior is left.
        Assert.Same(old, bag.itemParent.GetComponentsInChildren<UI_ItemDetail>().Single().itemInfo);
    }

    [Fact]
    public void ALockedItemIsNotSoldButOffersAGoldUnlock()
    {
        UI_MsgBox box = NewGame();
        // Level loot comes into the bag locked for a while.
        Equipment loot = EquipManager.Instance.NewEquip(PlayerType.WARRIOR, ItemType.Clothes, EquipQuality.White);
        TempBagSystem.Instance.AddItem(loot);
        // Ending the level moves the loot into the bag.
        TempBagSystem.Instance.EndLevel();
        UI_Bag bag = Bag();

        Item(bag, loot).Selected();
        bag.SellItem();
        Assert.False(box.Type4Go.activeSelf);
        // A locked piece gets the unlock prompt instead of the sell dialog.
        Assert.True(box.Type1Go.activeSelf);
        box.S1Enter();
        Assert.False(loot.IsLocked);
        // The unlock price is the localized value of Gold_UnlockWhite read as an integer.
        Assert.Equal(1000 - System.Convert.ToInt32(Text("Gold_UnlockWhite")), Infos.Gold);
        Assert.Same(loot, GameInfoManager.Instance.Bags.GetEquip(loot.Guid));
    }

    [Fact]
    public void SetStoneScreenSocketsTheChosenGemWhenItsTurnEndsAndTakesItOut()
    {
        UI_MsgBox box = NewGame();
        Equipment sword = AddEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.Purple);
        UI_Bag bag = Bag();
        UI_SetStone screen = SetStone();
        Item(bag, sword).Selected();
        bag.AddStone();
        Engine.Frame();
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal(sword.ColorName(), screen.name.text);
        // A new game holds 2 gems of the first kind.
        Assert.Equal("2", screen.StoneNums[0].text);
        // This piece has one slot: the others are hidden.
        Assert.Single(sword.Stones);
        Assert.True(screen.toggleSlots[0].gameObject.activeSelf);
        Assert.False(screen.toggleSlots[1].gameObject.activeSelf);

        screen.toggleSlots[0].value = true;
        screen.toggleStones[0].value = true;
        screen.AddStone();
        box.S1Enter();
        // After one second the socketing is still running: the gem is not set yet and the root is
        // still turned.
        Engine.Seconds(1f);
        Assert.Null(sword.Stones[0]);
        Assert.NotEqual(Quaternion.identity, screen.SetRoot.localRotation);
        // At 2.2 seconds in all the turn has ended and the gem is socketed.
        Engine.Seconds(1.2f);
        Assert.Equal(Quaternion.identity, screen.SetRoot.localRotation);
        Assert.Equal(0, sword.Stones[0].StoneType);
        // Socketing cost 100, so 1000 becomes 900.
        Assert.Equal(900, Infos.Gold);
        Assert.Equal("1", screen.StoneNums[0].text);
        Assert.Equal("1", bag.attackStone1.text);
        Assert.Equal("1/1", Item(bag, sword).stones.text);

        // A full slot takes no second gem; taking it out costs half.
        screen.toggleSlots[0].value = true;
        // Slot 0 is already full, so this gives the Msg_007 tip.
        screen.AddStone();
        Assert.Equal(Text("Msg_007"), Tip(box));
        screen.ReduceStone();
        box.S1Enter();
        Assert.Null(sword.Stones[0]);
        // Taking the gem out costs half of 100, so 900 becomes 850, and the gem count goes back to
        // 2.
        Assert.Equal(850, Infos.Gold);
        Assert.Equal("2", bag.attackStone1.text);
    }

    [Fact]
    public void CombineStoneScreenTurnsThreeGemsIntoOneOfTheNextLevelWhenItsTurnEnds()
    {
        UI_MsgBox box = NewGame();
        Infos.Stones[0] = 4;
        UI_Bag bag = Bag();
        UI_CombineStone screen = Screens.Add<UI_CombineStone>(false);
        screen.stoneSources = Screens.Widgets<UISprite>(screen, "Source", 3);
        // Nothing is chosen yet, so StartCombine below gives the Msg_011 tip.
        Radio(screen.toggleStones, 1, screen.ToggleStone);
        bag.CombineStones();
        Engine.Frame();
        Assert.Equal("4", screen.lblNums[0].text);
        screen.StartCombine();
        Assert.Equal(Text("Msg_011"), Tip(box));

        screen.toggleStones[0].value = true;
        // Choosing the gem fills all three source sprites; the third is checked here.
        Assert.Equal("SA01", screen.stoneSources[2].spriteName);
        screen.StartCombine();
        // The confirm prompt quotes a cost of 200.
        Assert.Equal(string.Format(Text("Msg_018"), 200), box.Type1Content.text);
        box.S1Enter();
        Engine.Seconds(1f);
        // One second in, the spin is still running and no gems have been taken.
        Assert.Equal(4, Infos.Stones[0]);
        screen.Exit();
        // Leaving during the spin is refused with a tip, and the screen stays open.
        Assert.Equal(Text("UI_116"), Tip(box));
        Assert.True(screen.gameObject.activeSelf);

        Engine.Seconds(1.2f);
        // Three of the four gems are used up, so 1 is left, one gem of the next level is made, and
        // gold goes from 1000 to 800.
        Assert.Equal(1, Infos.Stones[0]);
        Assert.Equal(1, Infos.Stones[1]);
        Assert.Equal(800, Infos.Gold);
        Assert.Equal("SA02", screen.stoneResult.spriteName);
        Assert.Equal("1", screen.lblNums[1].text);
        Assert.Equal("1", bag.attackStone2.text);
        screen.Exit();
        Assert.False(screen.gameObject.activeSelf);
    }

    [Fact]
    public void ThrownItemsFillTheRubbishBoxWhoseScreenMergesFiveIntoOneOfTheNextQuality()
    {
        UI_MsgBox box = NewGame();
        Equipment[] junk = Enumerable.Range(0, 5).Select(i => AddEquip(PlayerType.SUMMONER, ItemType.Clothes, EquipQuality.White)).ToArray();
        UI_Bag bag = Bag();
        UI_RubbishBox screen = Screens.Add<UI_RubbishBox>(false);
        screen.ExistRubbishs = Screens.Widgets<UISprite>(screen, "Rubbish", 5);
        // The detail screen Bag() created; it is searched with inactive objects included because
        // it is still hidden.
        UI_EquipDetail detail = UIManager.Instance.GetComponentsInChildren<UI_EquipDetail>(true)[0];

        // The first choice throws the one item, the second every unworn item of its quality.
        Item(bag, junk[0]).Selected();
        bag.ThrowToRubbishBox();
        box.S4Enter1();
        Engine.Frame();
        Assert.Null(Item(bag, junk[0]));
        // One of the five places is now filled: 1/5 = 0.2.
        Assert.Equal(0.2f, bag.RBoxNum.fillAmount);
        Item(bag, junk[1]).Selected();
        bag.ThrowToRubbishBox();
        // The second choice, then its confirm, throws the four white pieces that are left.
        box.S4Enter2();
        box.S1Enter();
        Engine.Frame();
        Assert.All(junk, e => Assert.Null(Item(bag, e)));
        Assert.True(bag.RBoxFull.gameObject.activeSelf);

        // With nothing chosen the rubbish button opens the box.
        bag.ThrowToRubbishBox();
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal("5", screen.numWhite.text);
        screen.SetBlue();
        screen.StartCombine();
        // No blue pieces are in the box, so the tip Msg_037 appears.
        Assert.Equal(Text("Msg_037"), Tip(box));
        screen.SetWhite();
        // The fifth place shows the white sprite, so all five white pieces are ready to merge.
        Assert.Equal("lajihe--bai", screen.ExistRubbishs[4].spriteName);
        screen.StartCombine();
        box.S1Enter();
        Engine.Seconds(1f);
        // Still five after one second, while the merge spins.
        Assert.Equal("5", screen.numWhite.text);
        Engine.Seconds(1.2f);
        // Single also checks that exactly one Blue piece now exists.
        Equipment merged = GameInfoManager.Instance.Bags.Items.Values.Single(e => e.Quality == EquipQuality.Blue);
        Assert.Equal("0", screen.numWhite.text);
        // The merge cost 100.
        Assert.Equal(1000 - 100, Infos.Gold);
        Assert.Equal(merged.EquipCfg.iconName, screen.resultIcon.spriteName);
        Assert.True(detail.gameObject.activeSelf);
        Assert.Equal(merged.ColorName(), detail.equipInfoCurr.name.text);
    }

    [Fact]
    public void ShopSellsEquipmentForGoldAndOffersAGoldPackWhenShort()
    {
        UI_MsgBox box = NewGame();
        UI_EquipDetail detail = EquipDetail();
        UI_Shop shop = Shop();
        shop.gameObject.SetActive(true);
        Engine.Frame();
        // The first piece of equipment costs 2000.
        Assert.Equal("2000", shop.EquipPrices[0].text);
        // Setting the value fires RefreshTabs through Radio, which swaps the visible content.
        shop.TabsButtons[1].value = true;
        Assert.True(shop.TabsContents[1].activeSelf);
        Assert.False(shop.TabsContents[0].activeSelf);
        ShopItem(shop, "0.Equip001").value = true;
        int items = GameInfoManager.Instance.Bags.Items.Count;

        // 1000 gold is short of 2000: the smallest gold pack is offered, and billing leaves it unpaid.
        shop.Buy();
        Assert.True(box.Type1Go.activeSelf);
        // Paid is not set yet, so billing runs over a few frames and grants nothing.
        box.S1Enter();
        Engine.Frames(3);
        Assert.Equal(1000, Infos.Gold);
        Assert.Equal(items, GameInfoManager.Instance.Bags.Items.Count);

        Infos.Gold = 2500;
        shop.Buy();
        // 2500 less the 2000 price.
        Assert.Equal(500, Infos.Gold);
        Equipment bought = GameInfoManager.Instance.Bags.Items.Values.Single(e => e.Quality == EquipQuality.Blue);
        Assert.Equal(ItemType.Weapon, bought.IType);
        Assert.True(detail.gameObject.activeSelf);
        Assert.Equal(bought.ColorName(), detail.equipInfoCurr.name.text);
        // The detail opened after a purchase hides its equip button.
        Assert.False(detail.btnEquipToRole.gameObject.activeSelf);
    }

    [Fact]
    public void AGiftPackAskedForIsRefusedWhileUnpaidAndGrantedOncePaid()
    {
        UI_MsgBox box = NewGame();
        UI_Shop shop = Shop();
        shop.gameObject.SetActive(true);
        Engine.Frame();
        Assert.Equal("¥1", shop.ItemPrices[0].text);
        ShopItem(shop, "0.ItemNewPlayerGift").value = true;

        shop.Buy();
        // Billing gets three frames; while unpaid, gold and the 2 starting gems stay as they were.
        Engine.Frames(3);
        Assert.Equal(1000, Infos.Gold);
        Assert.Equal(2, Infos.Stones[0]);

        PayAiYouXi.Paid = true;
        shop.Buy();
        Engine.Frames(3);
        Assert.Equal(1000 + 2000, Infos.Gold);
        // The pack gives 3 gems of kind 0 and 3 of kind 5; kind 0 started at 2.
        Assert.Equal(2 + 3, Infos.Stones[0]);
        Assert.Equal(2 + 3, Infos.Stones[5]);
        Assert.Equal(string.Format(Text("Msg_2000_2"), 3, 3), Tip(box));
    }

    [Fact]
    public void MessageBoxConfirmRunsTheCallersHandlerCancelRunsNoneAndANoticeCloses()
    {
        UI_MsgBox box = NewGame();
        UI_Shop shop = Shop();
        shop.gameObject.SetActive(true);
        Engine.Frame();
        PayAiYouXi.Paid = true;

        // Type 1: the gold prompt's confirm buys the pack covering the need (6000: the 20000 pack).
        UIManager.Instance.AskBuyGoldForRequired(6000, "short");
        Assert.Equal(Text("Msg_003"), box.Type1Title.text);
        // Cancelling closes the dialog and buys nothing.
        box.S1Cancel();
        Engine.Frames(3);
        Assert.False(box.Type1Go.activeSelf);
        Assert.Equal(1000, Infos.Gold);
        UIManager.Instance.AskBuyGoldForRequired(6000, "short");
        box.S1Enter();
        Engine.Frames(3);
        Assert.False(box.Type1Go.activeSelf);
        Assert.Equal(1000 + 20000, Infos.Gold);

        // Type 2: a titled notice closed by its button; type 3: a floating tip.
        ShopItem(shop, "1.ItemMoneyGift1").value = true;
        // Previewing the chosen gift opens the titled type 2 notice.
        shop.Preview();
        Assert.True(box.Type2Go.activeSelf);
        Assert.Equal(Text("Msg_2002"), box.Type2Content.text);
        box.S2Enter();
        Assert.False(box.Type2Go.activeSelf);
        ShopItem(shop, "1.ItemMoneyGift1").value = false;
        // With no item chosen, preview gives the Msg_015 tip.
        shop.Preview();
        Assert.Equal(Text("Msg_015"), Tip(box));
    }

    [Fact]
    public void AGuideShowsWhenItsStepComesAndSkippingEndsItOrEveryGuide()
    {
        UI_MsgBox box = NewGame();
        // The ShopChangeTab guide is marked done before the ShopSetEquip guide is set up.
        GameInfoManager.Instance.FinishGuide(GuideType.ShopChangeTab);
        UI_Guide guide = Screens.Add<UI_Guide>(false);
        guide.GuideID = GuideType.ShopSetEquip;
        guide.gameObject.SetActive(true);
        // Enabled with its description set, but its panel stays hidden until the shop opens.
        Assert.False(guide.GuideGo.activeSelf);
        Assert.Equal(Text("Guide_" + (int)GuideType.ShopSetEquip), guide.Desc.text);

        // Opening the shop is the guide's step.
        Shop().gameObject.SetActive(true);
        Engine.Frame();
        Assert.True(guide.GuideGo.activeSelf);

        guide.SkipMe();
        Engine.Frame();
        Assert.False(guide.skipBtn.activeSelf);
        Assert.True(guide.GuideGo.activeSelf);   // fading out
        // The fade-out ends within 2.2 seconds, and the guide is then recorded as done.
        Engine.Seconds(2.2f);
        Assert.False(guide.GuideGo.activeSelf);
        Assert.True(Utility.IsFinishGuide(GuideType.ShopSetEquip));

        Assert.False(Utility.IsFinishGuide(GuideType.RubbishOpen));
        guide.AskSkipAllGuide();
        // Confirming the skip-all prompt marks guides that never showed as done too.
        box.S1Enter();
        Assert.True(Utility.IsFinishGuide(GuideType.RubbishOpen));
    }

    [Fact]
    public void ReviveAskedFromTheFailedResultsIsGrantedOnlyWhenPaid()
    {
        NewGame();
        UI_EndGame end = Screens.EndGame();
        // The wired damage-number template holds its label, as the prefab does.
        Screens.Widget<UILabel>(UIManager.Instance.damageNumTemplete.transform, "Label");
        PlayerManager.Instance.LoadPlayerInfo();
        Dress.Hero(PlayerType.WARRIOR);
        PlayerManager.Instance.RolesEnable[(int)PlayerType.WARRIOR] = true;
        TestWorld.Push(GAME_EVENT_ID.GE_LOAD_SCENE, "1", "1");
        // Eleven seconds let level 1 load before the hero is reached.
        Engine.Seconds(11f);
        Player hero = PlayerManager.Instance.CurrentPlayer;
        // Twice the hero's HP is enough to kill it, and three seconds later the failed results
        // show.
        hero.OnDamage(hero.Attribute.HP * 2);
        Engine.Seconds(3f);
        Assert.True(end.gameObject.activeSelf && end.FailGo.activeSelf);

        end.AskReLive();
        // Paid is not set yet, so the revive is refused and the hero stays dead.
        Engine.Frames(3);
        Assert.True(hero.IsDead());
        Assert.True(end.FailGo.activeSelf);

        PayAiYouXi.Paid = true;
        end.AskReLive();
        Engine.Frames(3);
        Assert.False(end.FailGo.activeSelf);
        Assert.False(hero.IsDead());
        // A paid revive restores full HP and closes the fail panel.
        Assert.Equal(hero.MaxHp, hero.CurrentHP);
    }

    [Fact]
    public void AnyHeroJewelleryIsNotComparedWithTheLastShownHerosWhileTheHeroViewIsClosed()
    {
        NewGame();
        Equipment worn = AddEquip(PlayerType.WARRIOR, ItemType.Ring, EquipQuality.Blue);
        // The warrior wears a blue ring, so there is a ring to compare against.
        Infos.W_Attribute.ChangeEquip(worn);
        Equipment sword = AddEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.Blue);
        Equipment ring = AddEquip(PlayerType.WIZARD, ItemType.Ring, EquipQuality.Blue);
        UI_EquipDetail detail = EquipDetail();
        UIManager.ShowEquipDetail();

        detail.ShowEquip(ref sword);
        // The warrior's own weapon is compared, so the compare panel shows.
        Assert.True(detail.equipInfoCompare.gameObject.activeSelf);
        detail.ShowEquip(ref ring);
        // A ring for the wizard is not set against the warrior's worn ring.
        Assert.False(detail.equipInfoCompare.gameObject.activeSelf);
    }

    [Fact]
    public void AGuideWithNothingToHighlightShowsAndPausesTheLevel()
    {
        NewGame();
        UI_Guide guide = Screens.Add<UI_Guide>(false);
        guide.GuideID = GuideType.BtnCommonAttack;
        guide.HightLightUI = null;
        // Both highlight targets are null, so the guide has nothing to highlight.
        guide.HightLightMask = null;
        guide.gameObject.SetActive(true);
        // Resuming first makes the pause check below depend on the guide.
        GameInfoManager.Instance.ResumeGame();

        TestWorld.Push(GAME_EVENT_ID.GE_SHOW_GUIDE, ((int)GuideType.BtnCommonAttack).ToString());
        Assert.True(guide.GuideGo.activeSelf);
        Assert.True(GameInfoManager.Instance.IsPause());
    }

    [Fact]
    public void ARubbishMergeTakesTheConfirmedQualityWhenAnotherIsPickedDuringTheSpin()
    {
        UI_MsgBox box = NewGame();
        for (int i = 0; i < 5; i++)
            RubbishBoxSystem.Instance.RecvRubbish(AddEquip(PlayerType.SUMMONER, ItemType.Clothes, EquipQuality.White));
        EquipDetail();
        UI_RubbishBox screen = Screens.Add<UI_RubbishBox>(false);
        screen.ExistRubbishs = Screens.Widgets<UISprite>(screen, "Rubbish", 5);
        UIManager.ShowRubbishBox();

        screen.SetWhite();
        screen.StartCombine();
        box.S1Enter();
        Engine.Seconds(1f);
        // Blue is chosen during the spin, yet the merge still takes the whites that were
        // confirmed.
        screen.SetBlue();
        Engine.Seconds(1.2f);
        Assert.Equal("0", screen.numWhite.text);
        Assert.Single(GameInfoManager.Instance.Bags.Items.Values, e => e.Quality == EquipQuality.Blue);
        Assert.Equal(1000 - 100, Infos.Gold);
    }

    [Fact]
    public void TheGemScreenAsksForASlotWhenTheChosenOneIsHiddenOnTheNextPiece()
    {
        UI_MsgBox box = NewGame();
        Equipment three = AddEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.Purple);
        // Three slots on one piece and one slot on the other.
        three.Stones = new Stone[3];
        Equipment one = AddEquip(PlayerType.WIZARD, ItemType.Weapon, EquipQuality.Purple);
        one.Stones = new Stone[1];
        UI_Bag bag = Bag();
        UI_SetStone screen = SetStone();
        Item(bag, three).Selected();
        bag.AddStone();
        Engine.Frame();
        // Slot 2 exists only on the three-slot piece; cancelling and hiding leave it chosen.
        screen.toggleSlots[2].value = true;
        screen.toggleStones[0].value = true;
        screen.AddStone();
        box.S1Cancel();
        screen.HideUI();

        Item(bag, one).Selected();
        bag.AddStone();
        Engine.Frame();
        // The one-slot piece hides slot 2, so adding asks for a slot with Msg_006 and sockets
        // nothing.
        Assert.False(screen.toggleSlots[2].gameObject.activeSelf);
        screen.AddStone();
        Assert.Equal(Text("Msg_006"), Tip(box));
        Assert.Null(one.Stones[0]);
    }
}
