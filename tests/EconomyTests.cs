/*
 * Checks the menu-side economy: gold, bag items, worn equipment and its stats, gems, the
 * rubbish-box merge, level loot and its lock timer, level records and tutorial guides. Each test
 * boots a world and starts a new game. Where persistence matters, it saves and then Restart
 * reboots on the same PlayerPrefs directory and loads. Prices and amounts come from localization
 * entries, and the comments beside the asserts trace the arithmetic from them. Some tests go
 * through screens added with Screens.Add, which need a UI_MsgBox in place to receive their
 * messages.
 */
using System.Collections;
using System.Linq;
using DBSystem;
using UnityEngine;
using Xunit;

// The menu-side economy, driven through the systems the screens call: GameInfoManager,
// GameBagInfo, EquipManager, RubbishBoxSystem, TempBagSystem and the heroes' PlayerAttribute.
public class EconomyTests
{
    /// <summary>
    /// A property, not a cached field, so each use after Restart reads whatever
    /// GameInfoManager.Instance is at that moment.
    /// </summary>
    static GameInfoManager Game { get { return GameInfoManager.Instance; } }

    // UI_Login.NewGame's part: a booted world and a new game.
    static GameInfoManager NewGame()
    {
        TestWorld.Boot();
        Game.StartNewGame();
        return Game;
    }

    // The systems restarted on the same PlayerPrefs file, then UI_Login.LoadData's part.
    static GameInfoManager Restart()
    {
        // The data directory is read before Boot and put back after it, so the loader finds the
        // PlayerPrefs written before the restart.
        string dir = Engine.PersistentDataPath;
        TestWorld.Boot();
        Engine.PersistentDataPath = dir;
        // Asserting the save first makes a missing save fail here, not somewhere inside
        // LoadGameInfo.
        Assert.True(Game.CheckSaveExist());
        Game.LoadGameInfo();
        return Game;
    }

    static Equipment AddEquip(PlayerType hero, ItemType type, EquipQuality quality)
    {
        // Only made and put in the bag; the caller decides whether a hero wears it.
        Equipment equip = EquipManager.Instance.NewEquip(hero, type, quality, EquipManager.EquipAttrType.OnlyHalf);
        Game.Bags.AddItem(equip);
        return equip;
    }

    [Fact]
    public void NewGameDressesTheFourHeroesWithDefaultsFromLocalizationAndSavesIt()
    {
        GameBaseInfo info = NewGame().Infos;

        PlayerAttribute[] heroes = { info.W_Attribute, info.Wi_Attribute, info.S_Attribute, info.B_Attribute };
        // The array follows PlayerType order 0 to 3, so index i is both the hero's slot and its
        // expected RoleType.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal((PlayerType)i, heroes[i].RoleType);
            foreach (Equipment e in new[] { heroes[i].Clothes, heroes[i].Weapon })
            {
                // Worn pieces must be the very objects the bag holds under their Guid, not copies.
                Assert.Same(e, Game.Bags.GetEquip(e.Guid));
                Assert.Equal(EquipQuality.White, e.Quality);
                Assert.Equal((PlayerType)i, e.EnableRoleType);
                Assert.True(e.IsEquiped);
                Assert.Equal((PlayerType)i, e.EquipedRoleType);
            }
            Assert.Equal(ItemType.Weapon, heroes[i].Weapon.IType);
            Assert.Equal(ItemType.Clothes, heroes[i].Clothes.IType);
        }
        // Four heroes with one clothes and one weapon each gives 8 bag items.
        Assert.Equal(8, Game.Bags.Items.Count);
        // DefaultValue_Gold 1000, bottles 3, two gems of each first tier; only level 1 is open.
        Assert.Equal(new[] { 1000, 300, 300, 2, 2 }, new[] { info.Gold, info.BloodBottle, info.ManaBottle, info.Stones[0], info.Stones[5] });
        // A sum of 1 with index 1 set means level 1 is the only open level.
        Assert.Equal(1, info.levelsEnable.Sum());
        Assert.Equal(1, info.levelsEnable[1]);

        // The item count is saved as a string under this key, so 8 items read back as "8".
        Assert.Equal("8", PlayerPrefs.GetString("GameItems_Num_"));
        Assert.True(Game.CheckSaveExist());
    }

    [Fact]
    public void LoadAfterRestartPutsBagEquipmentAndRubbishBack()
    {
        NewGame();
        // Jewellery any hero may wear (whatever hero it was made for), put on the wizard and the boxer.
        Equipment ring = AddEquip(PlayerType.SUMMONER, ItemType.Ring, EquipQuality.Purple);
        // The ring was made for the summoner, yet the wizard can wear it.
        Game.Infos.Wi_Attribute.ChangeEquip(ring);
        // Socket slot 0 with gem type 5, which costs 100 gold, as the later gold total shows.
        Assert.True(Game.SetEquipStone(ring.Guid, 0, 5));
        Equipment necklace = AddEquip(PlayerType.WARRIOR, ItemType.Necklace, EquipQuality.DarkGold);
        Game.Infos.B_Attribute.ChangeEquip(necklace);
        string warriorWeapon = Game.Infos.W_Attribute.Weapon.Guid;
        // The box takes the weapon out of the bag, so it does not count among the bag items after
        // loading.
        RubbishBoxSystem.Instance.RecvRubbish(AddEquip(PlayerType.WIZARD, ItemType.Weapon, EquipQuality.White));
        // The stats are recorded before saving, so the asserts after loading prove the equipment
        // bonuses were applied again on load.
        float wizardDefence = Game.Infos.Wi_Attribute.PhysicsDefence, boxerAttack = Game.Infos.B_Attribute.PhysicsAttackMin;
        Game.AddGold(234);
        Game.SaveGameInfo();

        GameInfoManager game = Restart();

        // Eight defaults plus the ring and the necklace gives 10 bag items.
        Assert.Equal(10, game.Bags.Items.Count);
        // 1000 − 100 for the gem + 234 = 1134.
        Assert.Equal(1134, game.Infos.Gold);
        Assert.Equal(1, RubbishBoxSystem.Instance.GetMaxBoxNum());
        // Compared by identity: the weapon worn after loading is the bag's object with that Guid.
        Assert.Same(game.Bags.GetEquip(warriorWeapon), game.Infos.W_Attribute.Weapon);
        // Rings and necklaces are worn by the hero kept in EquipedRoleType (GameBagInfo.RefreshEquipInfo).
        Assert.Same(game.Bags.GetEquip(ring.Guid), game.Infos.Wi_Attribute.Ring);
        Assert.Same(game.Bags.GetEquip(necklace.Guid), game.Infos.B_Attribute.Necklace);
        Assert.Equal(5, game.Infos.Wi_Attribute.Ring.Stones[0].StoneType);
        Assert.Equal(wizardDefence, game.Infos.Wi_Attribute.PhysicsDefence);
        Assert.Equal(boxerAttack, game.Infos.B_Attribute.PhysicsAttackMin);
    }

    [Fact]
    public void ACorruptSaveCountsAsNoSave()
    {
        NewGame();
        // Truncated JSON under the save key; CheckSaveExist treats an unparsable save the same as
        // no save.
        PlayerPrefs.SetString(GameInfoManager.SaveInfoKey, "{\"Gold\":");
        Assert.False(Game.CheckSaveExist());
    }

    [Fact]
    public void EquippingAWeaponChangesTheHerosStatsAndTakesTheOldOneOff()
    {
        PlayerAttribute warrior = NewGame().Infos.W_Attribute;
        Equipment old = warrior.Weapon;
        // Values taken before the swap, used as the baseline for the stat deltas.
        float attack = warrior.PhysicsAttackMin, magic = warrior.MagicAttackMax;
        Equipment sword = AddEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.Purple);

        warrior.ChangeEquip(sword);

        Assert.Same(sword, warrior.Weapon);
        Assert.True(sword.IsEquiped);
        Assert.False(old.IsEquiped);
        // Physical min attack follows the weapon's AttackMin, and magic max follows its AttackMax:
        // each changes by new minus old.
        Assert.Equal(attack - old.AttackMin + sword.AttackMin, warrior.PhysicsAttackMin);
        Assert.Equal(magic - old.AttackMax + sword.AttackMax, warrior.MagicAttackMax);

        // Unloading leaves the slot empty and does not put the old weapon back, so attack drops by
        // the old weapon's share too.
        warrior.UnLoadEquip(sword);
        Assert.Null(warrior.Weapon);
        Assert.False(sword.IsEquiped);
        Assert.Equal(attack - old.AttackMin, warrior.PhysicsAttackMin);
    }

    [Fact]
    public void SellingAnItemPaysItsGoldOnce()
    {
        NewGame();
        Equipment item = AddEquip(PlayerType.BOXER, ItemType.Weapon, EquipQuality.Yellow);
        // A positive price is checked first, so the gold asserts below can tell a payment from
        // none.
        Assert.True(item.Gold > 0);

        Game.SellItem(item);
        Assert.Null(Game.Bags.GetEquip(item.Guid));
        Assert.Equal(1000 + item.Gold, Game.Infos.Gold);

        // An item no longer in the bag pays nothing.
        Game.SellItem(item);
        // The second sale finds no item in the bag, so gold stays at 1000 plus one price.
        Assert.Equal(1000 + item.Gold, Game.Infos.Gold);
    }

    [Fact]
    public void PotionStockCostsGoldIsCappedAndIsRefusedWhenGoldIsShort()
    {
        GameBaseInfo info = NewGame().Infos;

        // Gold_Once4Bottle 300 buys Once_BottleNum 300, up to Max_BottleNum 900.
        Assert.True(Game.BuyBloodBottle());
        // One purchase: 300 + 300 bottles, and 1000 − 300 = 700 gold.
        Assert.Equal(600, info.BloodBottle);
        Assert.Equal(700, info.Gold);
        Assert.True(Game.BuyBloodBottle());
        Assert.True(Game.BuyBloodBottle());
        // Two more purchases reach the cap of 900 and leave 100 gold.
        Assert.Equal(900, info.BloodBottle);
        Assert.Equal(100, info.Gold);

        // 100 gold is under the 300 price, so the mana purchase is refused and neither stock nor
        // gold changes.
        Assert.False(Game.BuyyManaBottle());
        Assert.Equal(300, info.ManaBottle);
        Assert.Equal(100, info.Gold);

        // Nothing in this test calls SaveGameInfo, so the 900 read back after Restart was written
        // by the buying path.
        Assert.Equal(900, Restart().Infos.BloodBottle);
    }

    [Fact]
    public void AGemSocketedIntoWornEquipmentRaisesTheHeroAndComesOutForHalfThePrice()
    {
        GameBaseInfo info = NewGame().Infos;
        PlayerAttribute warrior = info.W_Attribute;
        Equipment sword = AddEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.Purple);
        warrior.ChangeEquip(sword);
        float attack = warrior.PhysicsAttackMin;
        int swordAttack = sword.AttackMin;

        // Gem 0 adds 5 attack and costs Gold_AddStone01 100.
        Assert.True(Game.SetEquipStone(sword.Guid, 0, 0));
        Assert.Equal(0, sword.Stones[0].StoneType);
        Assert.Equal(swordAttack + 5, sword.AttackMin);
        Assert.Equal(attack + 5, warrior.PhysicsAttackMin);
        // 1000 − 100 = 900 gold, and the stock of gem 0 drops from 2 to 1.
        Assert.Equal(900, info.Gold);
        Assert.Equal(1, info.Stones[0]);

        // A full slot takes no second gem and costs nothing.
        Assert.False(Game.SetEquipStone(sword.Guid, 0, 0));
        Assert.Equal(900, info.Gold);

        // Removing the gem costs half, 900 − 50 = 850, and returns it to stock, 1 → 2.
        Assert.True(Game.UnSetEquipStone(sword.Guid, 0, 0));
        Assert.Null(sword.Stones[0]);
        Assert.Equal(attack, warrior.PhysicsAttackMin);
        Assert.Equal(850, info.Gold);
        Assert.Equal(2, info.Stones[0]);

        info.Gold = 99;
        // 99 gold is one short of the 100 price, so the socket is refused and the gem stays in
        // stock.
        Assert.False(Game.SetEquipStone(sword.Guid, 0, 0));
        Assert.Equal(2, info.Stones[0]);
    }

    [Fact]
    public void ThreeGemsCombineIntoTheNextLevelButNotPastTheTop()
    {
        GameBaseInfo info = NewGame().Infos;
        // With 4 gems of level 0, one combine uses 3 and leaves 1.
        info.Stones[0] = 4;

        Assert.True(Game.CombineStone(0));
        Assert.Equal(1, info.Stones[0]);
        Assert.Equal(1, info.Stones[1]);
        // The cost of the combine is 1000 − 800 = 200 gold.
        Assert.Equal(800, info.Gold);    // Gold_CombineStone01

        info.Gold = 0;
        info.Stones[2] = 3;
        // With no gold, the combine is refused and the three level-2 gems stay.
        Assert.False(Game.CombineStone(2));
        Assert.Equal(3, info.Stones[2]);

        // The top-level refusal is the combine screen's: Msg_014, nothing spent.
        info.Gold = 5000;
        // Level 9 is the top; three of them and plenty of gold isolate the top-level refusal from
        // the other checks.
        info.Stones[9] = 3;
        // The message box is added before the combine screen, so the refusal message has a box to
        // land in.
        UI_MsgBox box = Screens.Add<UI_MsgBox>();
        UI_CombineStone screen = Screens.Add<UI_CombineStone>();
        // Selecting toggle 9 is how the screen learns which level to combine.
        screen.toggleStones[9].value = true;
        screen.StartCombine();
        Assert.Equal(3, info.Stones[9]);
        Assert.Equal(5000, info.Gold);
        Assert.Contains(box.Type3Msgs.mList, e => e.text == Localization.instance.Get("Msg_014"));
    }

    [Fact]
    public void FiveItemsInTheRubbishBoxMergeIntoOneOfTheNextQuality()
    {
        NewGame();
        RubbishBoxSystem box = RubbishBoxSystem.Instance;
        // Four whites go into the box, which takes each out of the bag.
        for (int i = 0; i < 4; i++)
            box.RecvRubbish(AddEquip(PlayerType.SUMMONER, ItemType.Clothes, EquipQuality.White));
        Assert.Equal(8, Game.Bags.Items.Count);
        Assert.Equal(4, box.GetMaxBoxNum());
        // StartCombineAll returns how many merges it made: none with only four items.
        Assert.Equal(0, box.StartCombineAll(EquipQuality.White));

        box.RecvRubbish(AddEquip(PlayerType.SUMMONER, ItemType.Clothes, EquipQuality.White));
        // The fifth white makes one merge.
        Assert.Equal(1, box.StartCombineAll(EquipQuality.White));

        Assert.Equal(0, box.GetMaxBoxNum());
        Assert.Single(Game.Bags.Items.Values, e => e.Quality == EquipQuality.Blue);
        // Eight defaults plus the new blue item gives the saved count of 9, and the box's saved
        // count for quality 0 is back to 0.
        Assert.Equal("9", PlayerPrefs.GetString("GameItems_Num_"));
        Assert.Equal(0, PlayerPrefs.GetInt("RubbishBoxNum_0"));
    }

    [Fact]
    public void ShopEquipmentIsBoughtWithGoldAndRefusedWhenShort()
    {
        NewGame();
        // UI_Shop.BuyEquip: the price from Gold_Shop_Equip001, then a random hero's piece at HalfBase.
        int price = System.Convert.ToInt32(Localization.instance.Get("Gold_Shop_Equip001"));
        // A new game's 1000 gold is under the shop price, so ReduceGold refuses and leaves the
        // gold untouched.
        Assert.False(Game.ReduceGold(price));
        Assert.Equal(1000, Game.Infos.Gold);

        Game.AddGold(price);
        // Topped up by exactly the price, the purchase goes through and gold ends back at 1000.
        Assert.True(Game.ReduceGold(price));
        Equipment bought = EquipManager.Instance.NewEquip(PlayerType.WIZARD, ItemType.Weapon, EquipQuality.Yellow, EquipManager.EquipAttrType.HalfBase);
        Game.Bags.AddItem(bought);
        Game.SaveGameInfo();

        Assert.Equal(1000, Game.Infos.Gold);
        Assert.Equal(PlayerType.WIZARD, bought.EnableRoleType);
        Assert.True(bought.AttackMax > 0);
        // The quality is read from the save after Restart, so this proves the bought item was
        // written.
        Assert.Equal(EquipQuality.Yellow, Restart().Bags.GetEquip(bought.Guid).Quality);
    }

    // The bag's item card (UI_ItemDetail) showing item.
    static UI_ItemDetail Card(Item item)
    {
        // The card is added as a screen and filled for the item, as the bag does when an item is
        // picked.
        UI_ItemDetail card = Screens.Add<UI_ItemDetail>();
        card.UpdateInfo(item);
        return card;
    }

    [Fact]
    public void LevelLootStaysLockedUntilItsTimeOrUntilGoldUnlocksIt()
    {
        NewGame();
        UI_MsgBox box = Screens.Add<UI_MsgBox>();
        Equipment waited = EquipManager.Instance.NewEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.White);
        Equipment paid = EquipManager.Instance.NewEquip(PlayerType.WARRIOR, ItemType.Clothes, EquipQuality.White);
        TempBagSystem.Instance.AddItem(waited);
        TempBagSystem.Instance.AddItem(paid);
        TempBagSystem.Instance.AddGold(40);
        // Ending the level moves the loot and the 40 gold into the game, so gold is 1000 + 40 =
        // 1040.
        TempBagSystem.Instance.EndLevel();

        Assert.Equal(1040, Game.Infos.Gold);
        Assert.Same(paid, Game.Bags.GetEquip(paid.Guid));
        // Define.LockTime_White: ten seconds.
        Assert.True(paid.IsLocked);
        // The lock time left is formatted as hours:minutes:seconds.
        Assert.Equal("00:00:10", paid.GetLockLeftTime());

        // Gold_UnlockWhite: 10, and exactly that is enough.
        Game.Infos.Gold = 10;
        // AskUnlock opens the confirm dialog and S1Enter accepts it; with 10 gold against a price
        // of 10, gold ends at 0.
        Card(paid).AskUnlock();
        box.S1Enter();
        Assert.False(paid.IsLocked);
        Assert.Equal(0, Game.Infos.Gold);

        // The card is left showing the waited item while 10.5 seconds of engine time pass, just
        // past its 10-second lock.
        Card(waited);
        Engine.Seconds(10.5f);
        Assert.False(waited.IsLocked);
        Assert.Equal("00:00:00", waited.GetLockLeftTime());
        // The newest type-3 message announces the unlock, using the item's coloured name.
        Assert.Equal(waited.ColorName() + " is now unlocked.", box.Type3Msgs.mList.Last().text);
    }

    [Fact]
    public void ALevelsResultOpensTheNextLevelAndIsKeptOnlyWhenBetter()
    {
        NewGame();
        RatingSystem rating = RatingSystem.Instance;
        rating.StartRating();
        // A best combo of 25 and 300 damage taken go into CalcStarNum, which gives 3 stars.
        rating.ChangeMaxDoubleHit(25);
        rating.AddBeHitDamage(300);
        rating.CalcStarNum();

        // Recording level 1 opens level 2 only.
        Assert.True(Game.RecordLevelInfo(1));
        Assert.True(Game.GetLevelEnable(2));
        Assert.False(Game.GetLevelEnable(3));
        Assert.Equal(3, Game.GetLevelStar(1));
        Assert.True(Game.IsLevelHaveRecord(1));
        Assert.False(Game.IsLevelHaveRecord(2));
        string desc = Game.GetLevelRecordDesc(1);
        Assert.StartsWith("Best record", desc);
        Assert.Contains("Best combo: 25", desc);
        Assert.Contains("Damage taken: 300", desc);

        // The same stars again are no new record: the kept one stays.
        rating.StartRating();
        // A better combo of 60 still gets false from RecordLevelInfo, and the kept description
        // keeps reading 25.
        rating.ChangeMaxDoubleHit(60);
        rating.CalcStarNum();
        Assert.False(Game.RecordLevelInfo(1));
        Assert.Contains("Best combo: 25", Game.GetLevelRecordDesc(1));
    }

    [Fact]
    public void TutorialGuidesAreNeededUntilFinishedAndResetBringsThemBack()
    {
        NewGame();
        // A new game needs every guide.
        Assert.True(Game.CheckNeedGuide(GuideType.SelectLevel));

        Game.FinishGuide(GuideType.SelectLevel);
        Game.SaveGameInfo();
        // A finished guide stays finished through save and Restart, while the guides not finished
        // are still needed.
        Assert.False(Restart().CheckNeedGuide(GuideType.SelectLevel));
        Assert.True(Game.CheckNeedGuide(GuideType.StartGame));

        // ResetGuide makes guides needed again, and FinishAllGuide clears them all.
        Game.ResetGuide();
        Assert.True(Game.CheckNeedGuide(GuideType.SelectLevel));
        Game.FinishAllGuide();
        Assert.False(Game.CheckNeedGuide(GuideType.StartGame));
    }

    [Fact]
    public void AHeroAndSlotWithoutTableRowsGiveNoEquipment()
    {
        NewGame();
        Hashtable rows = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP).Dicts;
        // ToList copies the matches first, because removing keys from a Hashtable while
        // enumerating its Values throws.
        foreach (DBC_EQUIP row in rows.Values.Cast<DBC_EQUIP>().Where(r => r.roleType == (int)PlayerType.BOXER && r.itemType == (int)ItemType.Weapon).ToList())
            rows.Remove(row.id);
        // A new manager is built and initialised so it reads the table after the boxer's weapon
        // rows were removed.
        EquipManager equips = new EquipManager();
        equips.Initial();
        // With no rows for that hero and slot, both attribute types give null; the warrior's
        // weapon rows are untouched, so the warrior still gets a weapon.
        Assert.Null(equips.NewEquip(PlayerType.BOXER, ItemType.Weapon, EquipQuality.White));
        Assert.Null(equips.NewEquip(PlayerType.BOXER, ItemType.Weapon, EquipQuality.Blue, EquipManager.EquipAttrType.HalfBase));
        Assert.Equal(ItemType.Weapon, equips.NewEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.White).IType);
    }

    [Fact]
    public void LoadingACorruptSaveKeepsTheGameInfoAsNoSaveDoes()
    {
        GameBaseInfo info = NewGame().Infos;
        PlayerPrefs.SetString(GameInfoManager.SaveInfoKey, "{\"Gold\":");
        // Loading the corrupt save leaves the same Infos object in place, and it still works: 1000
        // + 5 = 1005.
        Game.LoadGameInfo();
        Assert.Same(info, Game.Infos);
        Game.AddGold(5);
        Assert.Equal(1005, Game.Infos.Gold);
    }
}
