/*
 * Holds the player's persistent progress (Infos, Bags) and the current game state, and saves both
 * as JSON in PlayerPrefs through the JsonFx reader and writer. Initial must be called before level
 * and menu events can change the state: finishing or exiting a level saves and then returns to
 * MENU, and entering the menu sets MENU. Pausing and resuming set Time.timeScale only while bullet
 * time is not playing. Most gold, stone, bottle and equipment-stone operations change Infos and
 * then write only the base info to PlayerPrefs. The full SaveGameInfo, which also saves the bag
 * and rubbish box and flushes to disk, runs on level end, on a new game and on a buff purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameInfoManager
{
    /// <summary>
    /// Upper limit for each buff level raised by BuyBuff.
    /// </summary>
    private const int MaxBuffLevel = 3;

    public static readonly GameInfoManager Instance = new GameInfoManager();

    /// <summary>
    /// PlayerPrefs key that holds the serialized GameBaseInfo JSON.
    /// </summary>
    public static string SaveInfoKey = "TheSaintsSaveKey";

    public static string VersionKey = "Version";

    private GameStats gameStats;

    /// <summary>
    /// The two buff selection slots hold BuffType values as ints, and -1 marks an empty slot. They
    /// are not saved.
    /// </summary>
    public int buff01 = -1;

    public int buff02 = -1;

    public GameInfoManager()
    {
        this.Infos = new GameBaseInfo();
        this.Bags = new GameBagInfo();
        this.gameStats = GameStats.EMPTY;
    }

    public GameBaseInfo Infos { get; set; }

    public GameBagInfo Bags { get; set; }

    public GameStats CurrentGameStats()
    {
        return this.gameStats;
    }

    /// <summary>
    /// Until this runs, no event changes gameStats. All five event ids are routed to HandlerEvents.
    /// </summary>
    public void Initial()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, new CEventSystem.EventHandler(this.HandlerEvents));
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_GAME_OVER, new CEventSystem.EventHandler(this.HandlerEvents));
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, new CEventSystem.EventHandler(this.HandlerEvents));
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, new CEventSystem.EventHandler(this.HandlerEvents));
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_ENTER_MENU, new CEventSystem.EventHandler(this.HandlerEvents));
    }

    /// <summary>
    /// Finish and exit both save everything before switching to MENU. Enter-menu only switches
    /// state, and any other id leaves the state unchanged.
    /// </summary>
    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_FINISH_LEVEL)
        {
            SaveGameInfo();
            Return2MainMenu();
        }
        else if (gameEventId == GAME_EVENT_ID.GE_EXIT_LEVEL)
        {
            SaveGameInfo();
            Return2MainMenu();
        }
        else if (gameEventId == GAME_EVENT_ID.GE_ENTER_MENU)
        {
            EnterMenu();
        }
    }

    public bool IsGameRuning()
    {
        return this.gameStats == GameStats.RUN;
    }

    /// <summary>
    /// During bullet time the time scale is left alone so the bullet-time system keeps control of
    /// it. Only gameStats records the pause.
    /// </summary>
    public void PauseGame()
    {
        this.gameStats = GameStats.PAUSE;
        if (!BulletTimeSystem.Instance.IsPlaying)
        {
            Time.timeScale = 0f;
        }
    }

    public bool IsPause()
    {
        return this.gameStats == GameStats.PAUSE;
    }

    public void Return2MainMenu()
    {
        this.gameStats = GameStats.MENU;
    }

    public void ResumeGame()
    {
        this.gameStats = GameStats.RUN;
        if (!BulletTimeSystem.Instance.IsPlaying)
        {
            Time.timeScale = 1f;
        }
    }

    public void StartLevel()
    {
        this.gameStats = GameStats.RUN;
    }

    public void EnterMenu()
    {
        this.gameStats = GameStats.MENU;
    }

    /// <summary>
    /// PlayerPrefs.GetString returns an empty string for a missing key, and Desrialize turns that
    /// into null. A parse failure also gives null, so only a readable save returns true.
    /// </summary>
    public bool CheckSaveExist()
    {
        string savedInfo = PlayerPrefs.GetString(GameInfoManager.SaveInfoKey);
        GameBaseInfo gameBaseInfo = null;
        gameBaseInfo = GameInfoManager.Desrialize<GameBaseInfo>(gameBaseInfo, savedInfo);
        return gameBaseInfo != null;
    }

    /// <summary>
    /// Unlocks the next level whenever levelIndex is within levelsEnable, even if no record is set.
    /// The records are overwritten only on a strictly higher star count: with a stored 2 and a new
    /// 3, all five record fields are replaced and true is returned, while a new 2 returns false.
    /// The record arrays are assumed to be at least as long as levelsEnable.
    /// </summary>
    public bool RecordLevelInfo(int levelIndex)
    {
        if (levelIndex < this.Infos.levelsEnable.Length)
        {
            if (levelIndex + 1 < this.Infos.levelsEnable.Length)
            {
                this.Infos.levelsEnable[levelIndex + 1] = 1;
            }
            if (RatingSystem.Instance.LevelStar > this.Infos.recordStar[levelIndex])
            {
                this.Infos.recordStar[levelIndex] = RatingSystem.Instance.LevelStar;
                this.Infos.recordDoubleHit[levelIndex] = (int)RatingSystem.Instance.maxDoubleHit;
                this.Infos.recordCostTime[levelIndex] = RatingSystem.Instance.costTime;
                this.Infos.recordBehit[levelIndex] = (int)RatingSystem.Instance.totalBehitDamage;
                this.Infos.recordTime[levelIndex] = DateTime.Now.ToString();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Indices past the end of recordStar give 0 stars.
    /// </summary>
    public int GetLevelStar(int levelId)
    {
        if (levelId < this.Infos.recordStar.Length)
        {
            return this.Infos.recordStar[levelId];
        }
        return 0;
    }

    /// <summary>
    /// Builds a multi-line text from localized format strings, one line per stat. Out-of-range ids
    /// give an empty string.
    /// </summary>
    public string GetLevelRecordDesc(int levelId)
    {
        string desc = string.Empty;
        if (levelId < this.Infos.recordStar.Length)
        {
            string title = Localization.instance.Get("Record_Title");
            string timeFormat = Localization.instance.Get("Record_Time");
            string behitFormat = Localization.instance.Get("Record_Behit");
            string doubleHitFormat = Localization.instance.Get("Record_DoubleHit");
            string starFormat = Localization.instance.Get("Record_AllStar");
            string recordTimeFormat = Localization.instance.Get("Record_GetRecordTime");
            desc = title + "\n\n";
            // The cast applies to the element before the division, so seconds are truncated and
            // then divided as integers: 150.7 s becomes 150, then 2 minutes.
            desc = desc + string.Format(timeFormat, (int)this.Infos.recordCostTime[levelId] / 60) + "\n";
            desc = desc + string.Format(doubleHitFormat, this.Infos.recordDoubleHit[levelId]) + "\n";
            desc = desc + string.Format(behitFormat, this.Infos.recordBehit[levelId]) + "\n";
            desc = desc + string.Format(starFormat, this.Infos.recordStar[levelId]) + "\n";
            desc += string.Format(recordTimeFormat, this.Infos.recordTime[levelId]);
        }
        return desc;
    }

    public bool IsLevelHaveRecord(int levelId)
    {
        return !string.IsNullOrEmpty(this.Infos.recordTime[levelId]);
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, not only the save key, then resets progress, bag and rubbish
    /// box. Each of the four classes gets one white clothes item and one white weapon, each added
    /// to the bag and then equipped. The new state is saved at the end.
    /// </summary>
    public void StartNewGame()
    {
        PlayerPrefs.DeleteAll();
        this.Infos.StartNewGame();
        this.Bags.Clear();
        RubbishBoxSystem.Instance.ResetData();
        Item item = EquipManager.Instance.NewEquip(PlayerType.WARRIOR, ItemType.Clothes, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.W_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.WIZARD, ItemType.Clothes, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.Wi_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.SUMMONER, ItemType.Clothes, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.S_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.BOXER, ItemType.Clothes, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.B_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.WARRIOR, ItemType.Weapon, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.W_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.WIZARD, ItemType.Weapon, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.Wi_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.SUMMONER, ItemType.Weapon, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.S_Attribute.ChangeEquip((Equipment)item);
        item = EquipManager.Instance.NewEquip(PlayerType.BOXER, ItemType.Weapon, EquipQuality.White, EquipManager.EquipAttrType.OnlyHalf);
        this.Bags.AddItem(item);
        this.Infos.B_Attribute.ChangeEquip((Equipment)item);
        this.SaveGameInfo();
    }

    /// <summary>
    /// When no readable save exists, the current Infos is kept and the bag and rubbish box are not
    /// loaded either.
    /// </summary>
    public void LoadGameInfo()
    {
        string savedInfo = PlayerPrefs.GetString(GameInfoManager.SaveInfoKey);
        GameBaseInfo savedInfos = GameInfoManager.Desrialize<GameBaseInfo>(null, savedInfo);
        if (savedInfos == null)
        {
            LogManager.Log("没有存档可以读取.");
            return;
        }
        this.Infos = savedInfos;
        this.Bags.Load();
        RubbishBoxSystem.Instance.LoadData();
    }

    /// <summary>
    /// Writes the base info, bag and rubbish box in that order. The final PlayerPrefs.Save flushes
    /// the writes to disk.
    /// </summary>
    public void SaveGameInfo()
    {
        this.SaveBaseInfo();
        LogManager.Log("Finish SaveBaseInfo.");
        this.Bags.Save();
        LogManager.Log("Finish Save Bags.");
        RubbishBoxSystem.Instance.SaveData();
        LogManager.Log("Finish Save RubbishBoxSystem.");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only sets the key. The data reaches disk on the next PlayerPrefs.Save or when the
    /// application quits.
    /// </summary>
    private void SaveBaseInfo()
    {
        string value = GameInfoManager.Serialize<GameBaseInfo>(this.Infos);
        PlayerPrefs.SetString(GameInfoManager.SaveInfoKey, value);
    }

    /// <summary>
    /// On any exception the error is logged and null is returned.
    /// </summary>
    public static string Serialize<T>(T obj)
    {
        try
        {
            return Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(obj);
        }
        catch (Exception ex)
        {
            LogManager.LogError(string.Concat(new string[]
            {
                "序列化失败,原因:",
                ex.Message,
                "| LineNumber:",
                Utility.ExceptionLineNum(ex).ToString()
            }));
        }
        return null;
    }

    /// <summary>
    /// The incoming obj is replaced on every path. A null or empty string, or a parse exception,
    /// gives default(T), which is null for reference types.
    /// </summary>
    public static T Desrialize<T>(T obj, string str)
    {
        try
        {
            if (!string.IsNullOrEmpty(str))
            {
                obj = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<T>(str);
            }
            else
            {
                obj = default(T);
            }
        }
        catch (Exception ex)
        {
            obj = default(T);
            LogManager.LogError(string.Concat(new string[]
            {
                "反序列化失败,原因:",
                ex.Message,
                "| LineNumber:",
                Utility.ExceptionLineNum(ex).ToString()
            }));
        }
        return obj;
    }

    /// <summary>
    /// When Infos or Guides is missing, or the index is past the end, this reports "not shown", so
    /// CheckNeedGuide answers true. Casting to uint makes a negative enum value huge, so it also
    /// fails the range check.
    /// </summary>
    private bool IsAlreadyShowTip(uint index)
    {
        if (this.Infos == null || this.Infos.Guides == null)
        {
            LogManager.LogError("请求引导索引错误");
            return false;
        }
        return index < this.Infos.Guides.Length && this.Infos.Guides[(int)index];
    }

    /// <summary>
    /// Out-of-range indices are ignored. The flag is not saved here.
    /// </summary>
    private void SetAlreadyShowTip(uint index)
    {
        if (index < this.Infos.Guides.Length)
        {
            this.Infos.Guides[(int)index] = true;
        }
    }

    public bool CheckNeedGuide(GuideType guideID)
    {
        uint index = (uint)guideID;
        return !this.IsAlreadyShowTip(index);
    }

    public void FinishGuide(GuideType guideID)
    {
        uint index = (uint)guideID;
        this.SetAlreadyShowTip(index);
    }

    public void ResetGuide()
    {
        for (int i = 0; i < this.Infos.Guides.Length; i++)
        {
            this.Infos.Guides[i] = false;
        }
    }

    public void FinishAllGuide()
    {
        for (int i = 0; i < this.Infos.Guides.Length; i++)
        {
            this.Infos.Guides[i] = true;
        }
    }

    /// <summary>
    /// A buff already in either slot is removed, otherwise it goes into the first empty slot. With
    /// buff01=2 and buff02=-1, toggling 5 sets buff02=5, then toggling 7 changes nothing because
    /// both slots are full, and toggling 2 clears buff01.
    /// </summary>
    public void ToggleSelectBuff(BuffType buffType)
    {
        int buffId = Convert.ToInt32(buffType);
        if (this.buff01 == buffId || this.buff02 == buffId)
        {
            this.CancelBuff(buffId);
        }
        else
        {
            this.AddBuff(buffId);
        }
    }

    private void CancelBuff(int buffId)
    {
        if (this.buff01 == buffId)
        {
            this.buff01 = -1;
        }
        else if (this.buff02 == buffId)
        {
            this.buff02 = -1;
        }
    }

    private void AddBuff(int buffId)
    {
        if (this.buff01 == -1)
        {
            this.buff01 = buffId;
        }
        else if (this.buff02 == -1)
        {
            this.buff02 = buffId;
        }
    }

    /// <summary>
    /// Raises the chosen buff's level by one up to MaxBuffLevel and charges no gold. A full save
    /// runs even when the level is already capped or the type has no case.
    /// </summary>
    internal void BuyBuff(BuffType buffType)
    {
        switch (buffType)
        {
            case BuffType.ATN:
                if (this.Infos.BuffATNLevel < MaxBuffLevel)
                {
                    this.Infos.BuffATNLevel++;
                }
                break;

            case BuffType.DEF:
                if (this.Infos.BuffDefLevel < MaxBuffLevel)
                {
                    this.Infos.BuffDefLevel++;
                }
                break;

            case BuffType.INT:
                if (this.Infos.BuffINTLevel < MaxBuffLevel)
                {
                    this.Infos.BuffINTLevel++;
                }
                break;

            case BuffType.RES:
                if (this.Infos.BuffRESLevel < MaxBuffLevel)
                {
                    this.Infos.BuffRESLevel++;
                }
                break;

            case BuffType.SuckBlood:
                if (this.Infos.BuffBLOODLevel < MaxBuffLevel)
                {
                    this.Infos.BuffBLOODLevel++;
                }
                break;

            case BuffType.SuckMana:
                if (this.Infos.BuffMANALevel < MaxBuffLevel)
                {
                    this.Infos.BuffMANALevel++;
                }
                break;
        }
        this.SaveGameInfo();
    }

    /// <summary>
    /// levelIndex here is one-based: level 1 reads levelsEnable[0].
    /// </summary>
    internal int GetLevelHard(int levelIndex)
    {
        return this.Infos.levelsEnable[levelIndex - 1];
    }

    /// <summary>
    /// True only when the entry is exactly 1. A missing Infos or an index past the end gives false.
    /// </summary>
    internal bool GetLevelEnable(int levelIndex)
    {
        if (this.Infos == null)
        {
            return false;
        }
        if (levelIndex < this.Infos.levelsEnable.Length && this.Infos.levelsEnable[levelIndex] == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// One-based like GetLevelHard, and the stored value never goes above 3.
    /// </summary>
    private void AddlevelHard(int levelIndex)
    {
        if (this.Infos.levelsEnable[levelIndex - 1] < 3)
        {
            this.Infos.levelsEnable[levelIndex - 1]++;
        }
    }

    /// <summary>
    /// Not saved and not capped. Callers persist it later.
    /// </summary>
    public void AddGold(int gold)
    {
        this.Infos.Gold += gold;
    }

    /// <summary>
    /// Spends gold only when the balance covers the amount, and does not save. CheckAndReduceGold
    /// does the same and also saves the base info.
    /// </summary>
    public bool ReduceGold(int gold)
    {
        if (this.Infos.Gold < gold)
        {
            return false;
        }
        this.Infos.Gold -= gold;
        return true;
    }

    /// <summary>
    /// The price is read before removal. Gold is added and the update events are pushed only when
    /// the bag actually removed the item.
    /// </summary>
    internal void SellItem(Item item)
    {
        int gold = item.Gold;
        bool removed = this.Bags.DelItem(item);
        if (removed)
        {
            this.AddGold(gold);
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_GOLD);
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);
        }
    }

    internal int GetStoneNum(int sType)
    {
        return this.Infos.Stones[sType];
    }

    /// <summary>
    /// Saves the base info and pushes GE_UPDATE_STONE. The count is not range-checked.
    /// </summary>
    internal void ReduceStone(int sType, int count)
    {
        this.Infos.Stones[sType] -= count;
        this.SaveBaseInfo();
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_STONE);
    }

    internal void AddStone(int sType, int count)
    {
        this.Infos.Stones[sType] += count;
        this.SaveBaseInfo();
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_STONE);
    }

    internal int GetGoldNum()
    {
        return this.Infos.Gold;
    }

    internal int GetBloodBottleNum()
    {
        return this.Infos.BloodBottle;
    }

    internal int GetManaBottleNum()
    {
        return this.Infos.ManaBottle;
    }

    public bool BuyBloodBottle()
    {
        return this.BuyBloodBottle(DynamicDefine.Gold_Once4Bottle);
    }

    public bool BuyyManaBottle()
    {
        return this.BuyyManaBottle(DynamicDefine.Gold_Once4Bottle);
    }

    /// <summary>
    /// Gold is spent first, then the count is clamped. If Once_BottleNum were 5 and Max_BottleNum
    /// 10, holding 8 would give 13, clamped to 10, and the full price is still paid.
    /// </summary>
    internal bool BuyBloodBottle(int costGold)
    {
        if (this.CheckAndReduceGold(costGold))
        {
            this.Infos.BloodBottle += DynamicDefine.Once_BottleNum;
            this.Infos.BloodBottle = ((this.Infos.BloodBottle <= DynamicDefine.Max_BottleNum) ? this.Infos.BloodBottle : DynamicDefine.Max_BottleNum);
            this.SaveBaseInfo();
            return true;
        }
        return false;
    }

    internal bool BuyyManaBottle(int costGold)
    {
        if (this.CheckAndReduceGold(costGold))
        {
            this.Infos.ManaBottle += DynamicDefine.Once_BottleNum;
            this.Infos.ManaBottle = ((this.Infos.ManaBottle <= DynamicDefine.Max_BottleNum) ? this.Infos.ManaBottle : DynamicDefine.Max_BottleNum);
            this.SaveBaseInfo();
            return true;
        }
        return false;
    }

    public bool CheckAndReduceGold(int goldNum)
    {
        if (this.Infos.Gold >= goldNum)
        {
            this.Infos.Gold -= goldNum;
            this.SaveBaseInfo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The float is truncated toward zero: 2.9 removes 2 bottles.
    /// </summary>
    internal void ReduceBloodBottle(float needHp)
    {
        this.Infos.BloodBottle -= (int)needHp;
        this.SaveBaseInfo();
    }

    internal void ReduceManaBottle(float needMana)
    {
        this.Infos.ManaBottle -= (int)needMana;
        this.SaveBaseInfo();
    }

    /// <summary>
    /// Refuses when the gold is too low. The gold and one stone are taken only if the bag accepted
    /// the stone, and the base info is saved either way.
    /// </summary>
    internal bool SetEquipStone(string guid, int slotIndex, int stoneIndex)
    {
        int cost = this.GetAddStoneGold(stoneIndex);
        int gold = this.Infos.Gold;
        if (cost > gold)
        {
            return false;
        }
        bool added = this.Bags.AddStone(guid, slotIndex, stoneIndex);
        if (added)
        {
            this.Infos.Gold -= cost;
            this.Infos.Stones[stoneIndex]--;
        }
        this.SaveBaseInfo();
        return added;
    }

    /// <summary>
    /// Costs half the insert price. On success the stone goes back to the inventory.
    /// </summary>
    internal bool UnSetEquipStone(string guid, int slotIndex, int stoneIndex)
    {
        int cost = this.GetReduceStoneGold(stoneIndex);
        int gold = this.Infos.Gold;
        if (cost > gold)
        {
            return false;
        }
        bool removed = this.Bags.ReduceStone(guid, slotIndex);
        if (removed)
        {
            this.Infos.Gold -= cost;
            this.Infos.Stones[stoneIndex]++;
        }
        this.SaveBaseInfo();
        return removed;
    }

    /// <summary>
    /// The grade cycles 1–5 over stone indices, so 2 and 7 both read the localized text
    /// "Gold_AddStone03", which is parsed as the price. Convert.ToInt32 throws FormatException if
    /// that text is not an integer.
    /// </summary>
    internal int GetAddStoneGold(int stoneIndex)
    {
        int grade = stoneIndex % 5 + 1;
        return Convert.ToInt32(Utility.I18NText("Gold_AddStone0" + grade.ToString()));
    }

    internal int GetReduceStoneGold(int stoneIndex)
    {
        // Integer division rounds down: a price of 25 gives 12.
        return this.GetAddStoneGold(stoneIndex) / 2;
    }

    internal int GetRubbishBoxGold(EquipQuality rQuality)
    {
        int grade = (int)rQuality % 5 + 1;
        return Convert.ToInt32(Utility.I18NText("Gold_RubbishBox0" + grade.ToString()));
    }

    internal int GetCombineStoneGold(int stoneIndex)
    {
        int grade = stoneIndex % 5 + 1;
        return Convert.ToInt32(Utility.I18NText("Gold_CombineStone0" + grade.ToString()));
    }

    /// <summary>
    /// Checks only gold. The caller must make sure there are at least CombineStoneMinNum stones of
    /// currIndex and that currIndex + 1 is a valid stone slot.
    /// </summary>
    internal bool CombineStone(int currIndex)
    {
        int addStoneGold = this.GetCombineStoneGold(currIndex);
        if (addStoneGold > this.Infos.Gold)
        {
            return false;
        }
        this.Infos.Gold -= addStoneGold;
        this.Infos.Stones[currIndex] -= Define.CombineStoneMinNum;
        this.Infos.Stones[currIndex + 1]++;
        this.SaveBaseInfo();
        return true;
    }
}
