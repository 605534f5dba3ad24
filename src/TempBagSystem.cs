/*
 * Holds the gold, ten stone counters and items gained during a level, then commits them to the
 * player's saved data. Initial registers for GE_START_LEVEL, whose handler clears the bag once
 * CEventSystem.Tick dispatches the event. EndLevel adds everything to GameInfoManager, stamping
 * each item's unlock time, then saves.
 */
using System.Collections.Generic;
using System;

// 临时容器保存关卡中的获得物品
// 这些物品在关卡完成后才写入背包
public class TempBagSystem
{
    public static readonly TempBagSystem Instance = new TempBagSystem();
    
    public int Gold{ get; set; }
    public int[] Stones = new int[Define.MaxStoneType];
    public List<Item> tempEquips = new List<Item>();

    public void Initial()
    {
        // 监听需要用到的事件,主要是开始新关卡和结束关卡
        RegEvents();

        Reset();
    }

    private void RegEvents()
    {
        // A delegate built from the same method and instance compares equal, so calling Initial
        // again registers no second handler.
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, new CEventSystem.EventHandler(HandlerEvents));
    }

    public void HandlerEvents( GAME_EVENT_ID gameEventId, List<string> vParam )
    {
        if (gameEventId == GAME_EVENT_ID.GE_START_LEVEL)
        {
            StartLevel();
        }
    }

    /// <summary>
    /// reset
    /// </summary>
    void Reset()
    {
        Gold = 0;
        tempEquips.Clear();
        for (int i = 0; i < Stones.Length; i++)
            Stones[i] = 0;
    }

    // start a new level
    public void StartLevel()
    {
        Reset();
    }

    // end a level
    public void EndLevel()
    {
        // EndLevel does not clear the bag; only the next level start empties it.
        for (int i = 0; i < Stones.Length; i++)
            GameInfoManager.Instance.AddStone(i, Stones[i]);

        GameInfoManager.Instance.AddGold(Gold);

        foreach (Item equip in tempEquips)
        {
            int lockTime = EquipManager.Instance.GetLockTimeByQuality(equip);
            // Unlock time is the network time now plus a per-quality lock in seconds.
            equip.UnLockTime = TimeSystem.Instance.GetNetTimeNow().AddSeconds(lockTime);

            GameInfoManager.Instance.Bags.AddItem(equip); // write to bag
        }

        GameInfoManager.Instance.SaveGameInfo();
    }

    public void AddStone(int stoneType)
    {
        // stoneType indexes Stones, so it must be 0 to 9; other values throw IndexOutOfRangeException.
        Stones[stoneType]++;
    }
    public void AddGold(int money)
    {
        Gold += money;
    }
    public void AddItem(Item equip)
    {
        tempEquips.Add(equip);
    }
}
