/*
 * Runs levels in response to start, exit and finish events. A start event clears the previous
 * level's state, collects every configuration row whose level id matches, and opens wave zero.
 * Each wave is the set of rows whose waveId equals a counter that advances once per opening. Every
 * row in an opened wave gets a child object carrying a ColliderGenMonster component, and all such
 * objects sit under one root that is created on first use. When a wave index matches no rows, the
 * level is marked as done spawning.
 */
using System;
using System.Collections.Generic;
using DBSystem;
using Google2u;
using UnityEngine;
#pragma warning disable


public class LevelManager
{
    /// <summary>
    /// The static initializer runs the constructor exactly once, so the three event handlers are
    /// registered once, on first access to the class.
    /// </summary>
    private static readonly LevelManager instance = new LevelManager();

    /// <summary>
    /// Set to true when a wave index matches no rows, which makes NeedOpenNextWave return false.
    /// ClearLevelCfg sets it back to false.
    /// </summary>
    private bool StartCountingFinish { get; set; }

    public int AllMonsterNum { get; set; }
    public int DeadMonsterNum { get; set; }

    public int CurrentLevelIndex { get; set; }
    public int CurrentLevelHard { get; set; }

    /// <summary>
    /// This is compared against the elapsed time since waveStartTime. It is only raised in AutoGen,
    /// and ClearLevelCfg sets it to 0.
    /// </summary>
    public int TimeForNextWave { get; set; }

    /// <summary>
    /// Holds the index of the next wave to open. FlashNextWave passes the current value and then
    /// increments it, so the first call opens wave 0 and leaves 1.
    /// </summary>
    public int CurrentWaveIndex { get; set; }

    public int CurrentLevelTime { get; set; }

    public float waveStartTime { get; set; }

    public List<DBC_SCENE_MONSTERS_CFG> CurrentWaveInfo { get; set; }

    public int LevelMonsterNum { get; set; }

    /// <summary>
    /// Unlike CurrentLevelIndex, ClearLevelCfg never zeroes this, so it still holds the last level
    /// that was started.
    /// </summary>
    public int RecordLevelIndex { get; set; }

    private DBC.COMMON_DBC levelConfigs;

    public static LevelManager Instance
    {
        get { return instance; }
    }

    private GameObject allColliderRoot;

    private List<DBC_SCENE_MONSTERS_CFG> LevelWaves = new List<DBC_SCENE_MONSTERS_CFG>();

    public LevelManager()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_START_LEVEL)
        {
            LogManager.Log("Recv StartLevel Events");
            // A start event must carry exactly two parameters, the level index followed by the
            // difficulty. Any other count is ignored, and a non-numeric value makes
            // Convert.ToInt32 throw.
            if (vParam.Count == 2)
            {
                GameInfoManager.Instance.StartLevel();
                int levelIndex = Convert.ToInt32(vParam[0]);
                int levelHard = Convert.ToInt32(vParam[1]);
                StartLevel(levelIndex, levelHard);
                LogManager.Log("StartLevel(levelIndex, levelHard);");
                RatingSystem.Instance.StartRating();
            }
        }
        else if (gameEventId == GAME_EVENT_ID.GE_EXIT_LEVEL)
        {
            ResetGame();
            GameInfoManager.Instance.EnterMenu();
        }
        else if (gameEventId == GAME_EVENT_ID.GE_FINISH_LEVEL)
        {
            MonsterGenerator.Instance.DestroyAllNPC();
        }
    }

    public void loadLevelConfig()
    {
        levelConfigs = DBSystem.CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENE_MONSTERS);
        if (levelConfigs == null)
        {
            LogManager.Log("找不到关卡配置文件...");
        }

        // -1 means no level has started yet. StartLevel overwrites it.
        CurrentLevelIndex = -1;
    }

    /// <summary>
    /// The configuration is loaded only while levelConfigs is null, so repeated calls do not reload
    /// it.
    /// </summary>
    public void Initial()
    {
        if (levelConfigs == null)
        {
            loadLevelConfig();
        }
    }

    public void StartLevel(int levelIndex, int hard)
    {
        // Clearing has to come first because ClearLevelCfg sets CurrentLevelIndex to 0, and the
        // assignment below then replaces that value.
        ClearLevelCfg();

        if (Tower.Instance != null)
        {
            Tower.Instance.reset(hard);
        }

        CurrentLevelIndex = levelIndex;
        CurrentLevelHard = hard;
        RecordLevelIndex = levelIndex;
        // This filters rows by CurrentLevelIndex, so it must follow the assignment. It also needs
        // levelConfigs to be loaded through Initial beforehand.
        LoadLevelWavesInfo();
        LogManager.Log("开始第" + CurrentLevelIndex + "关...");
        BulletTimeSystem.Instance.Reset();
        // Opens wave 0 immediately when the level starts.
        FlashNextWave();
    }

    //清除
    public void ClearLevelCfg()
    {
        PlayerManager.Instance.reset();
        MonsterGenerator.Instance.DestroyAllNPC();
        if (CurrentWaveInfo != null)
        {
            CurrentWaveInfo.Clear();
        }
        else
        {
            CurrentWaveInfo = new List<DBC_SCENE_MONSTERS_CFG>();
        }
        if (LevelWaves != null)
        {
            LevelWaves.Clear();
        }
        else
        {
            LevelWaves = new List<DBC_SCENE_MONSTERS_CFG>();
        }

        CurrentLevelIndex = 0;
        TimeForNextWave = 0;
        CurrentWaveIndex = 0;

        waveStartTime = TimeSystem.Instance.GetTimeNow();

        CurrentLevelTime = 0;

        DeadMonsterNum = AllMonsterNum = 0;
        StartCountingFinish = false;
    }


    //读取该级别每个波次的内容
    private void LoadLevelWavesInfo()
    {
        LevelMonsterNum = 0;
        LevelWaves = new List<DBC_SCENE_MONSTERS_CFG>();
        // Each null entry adds one to count. For example, with indices 0 to 4 and a null at index
        // 2, the loop also reads index 5.
        var count = levelConfigs.Dicts.Count;

        //获取该等级对应的怪物信息列表
        for (int i = 0; i < count; i++)
        {
            DBC_SCENE_MONSTERS_CFG levelCfg = (DBC_SCENE_MONSTERS_CFG)levelConfigs.Dicts[i];

            if (levelCfg == null)
            {
                count += 1;
                continue;
            }

            if (levelCfg.levelId == CurrentLevelIndex)
            {
                LevelWaves.Add(levelCfg);
                // This is the total of num across all rows for the level. For example, rows with
                // num 3 and 5 give 8.
                LevelMonsterNum += levelCfg.num;
            }
        }
        LogManager.Log("levelIndex:" + CurrentLevelIndex + " HardType:" + CurrentLevelHard + "count:" + LevelWaves.Count);
    }

    public void Tick()
    {
    }

    private bool NeedOpenNextWave()
    {
        // This returns true once the elapsed time reaches TimeForNextWave and spawning has not
        // finished. While TimeForNextWave is 0, it is true immediately.
        if (TimeSystem.Instance.GetTimeNow() - waveStartTime >= TimeForNextWave && !StartCountingFinish)
        {
            return true;
        }
        return false;
    }

    public bool FlashNextWave()
    {
        return NextWave(CurrentWaveIndex++);
    }

    public bool NextWave(int waveIndex)
    {
        bool waveFound = ReadWaveInfo(waveIndex);
        if (waveFound == false) //当前关卡所有波次刷新完毕，等待所有怪物死亡
        {
            // CurrentWaveIndex was already advanced and is not rolled back, so later calls keep
            // moving past the last wave.
            StartCountingFinish = true;
            LogManager.Log("所有怪物已经生成");
            return false;
        }

        GenCollider(waveIndex);
        return true;
    }

    private void GenCollider(int waveIndex)
    {
        if (allColliderRoot == null)
        {
            // The root is named after the current scene configuration and is reused for every
            // later wave.
            allColliderRoot = new GameObject(LoadScene.Instance.currentSceneCfg.name + "_GenColliders");
        }

        foreach (var cfg in CurrentWaveInfo)
        {
            GameObject colliderObj = new GameObject("collider_" + cfg.id);
            colliderObj.transform.parent = allColliderRoot.transform;
            // The position is local to the shared root.
            colliderObj.transform.localPosition = cfg.ColliderPos();
            ColliderGenMonster colliderGenMonster = colliderObj.AddComponent<ColliderGenMonster>();
            colliderGenMonster.LevelCfg = cfg;
            LogManager.Log("开始刷新第" + waveIndex + "波怪物...|离下一波怪物刷新还有" + TimeForNextWave + "秒...");
        }
    }

    private void AutoGen(int waveIndex)
    {
        foreach (var cfg in CurrentWaveInfo)
        {
            waveStartTime = TimeSystem.Instance.GetTimeNow();
            // This keeps the largest waveTime seen. For example, starting from 0 with rows whose
            // waveTime is 10 and then 25, the result is 25. waveStartTime is restarted for every
            // row.
            TimeForNextWave = cfg.waveTime > TimeForNextWave ? cfg.waveTime : TimeForNextWave;

            GenMonster(cfg);
            LogManager.Log("开始刷新第" + waveIndex + "波怪物...|离下一波怪物刷新还有" + TimeForNextWave + "秒...");
        }
    }

    //刷新怪物
    public void GenMonster(DBC_SCENE_MONSTERS_CFG cfg)
    {
        // Spawning is requested through a GE_NEW_MONSTER event carrying the row id. AllMonsterNum
        // grows by that row's num.
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_NEW_MONSTER, cfg.id);
        AllMonsterNum += cfg.num;
    }

    //读取该波次刷新的怪物信息
    private bool ReadWaveInfo(int waveIndex)
    {
        if (LevelWaves == null)
        {
            return false;
        }
        // The list is replaced on every call, so GenCollider sees only this wave's rows.
        CurrentWaveInfo = new List<DBC_SCENE_MONSTERS_CFG>();
        foreach (var cfg in LevelWaves)
        {
            if (cfg.waveId == waveIndex)
            {
                CurrentWaveInfo.Add(cfg);
            }
        }

        LogManager.Log("wave index:" + waveIndex + " count:" + CurrentWaveInfo.Count);
        // Returns false when no row matches, which NextWave treats as all waves being spawned.
        return !(CurrentWaveInfo.Count == 0);
    }

    private void ResetGame()
    {
        // Exiting removes the NPCs and resets the player, but it leaves the wave lists and
        // counters as they are.
        MonsterGenerator.Instance.DestroyAllNPC();
        PlayerManager.Instance.reset();
    }
}
