/*
 * Drives level loading. A GE_LOAD_SCENE event looks up the level's scene config, starts an
 * asynchronous scene load and shows the loading UI. On each later frame, Update preloads one
 * config resource, one monster prefab and one player model. Loading ends only when the scene load
 * is done and at least ten seconds have passed; then the camera is set up and the start events are
 * pushed. Exit and finish events destroy the scene root and unload unused assets, and a lighter
 * path loads a scene by name and runs its callbacks when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DBSystem;
using DBC;

public class LoadScene : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last LoadScene to awake is the one other code reaches.
    /// </summary>
    public static LoadScene Instance;
    /// <summary>
    /// Pending level load; while non-null, Update keeps polling it and preloading each frame.
    /// </summary>
    AsyncOperation async;
    float progress = 0f;
    [HideInInspector]
    public int levelIndex;
    [HideInInspector]
    public int levelHard;
    /// <summary>
    /// Config row of the level being loaded; stays null when the index lookup misses, and then no
    /// load starts.
    /// </summary>
    public DBC_SCENE_CONFIG currentSceneCfg;
    bool isSceneLoad;
    /// <summary>
    /// Real time at which loading began, read from realtimeSinceStartup, which Time.timeScale does
    /// not affect.
    /// </summary>
    float startTime;
    /// <summary>
    /// Root object named "Scene" in the loaded level; it is found once the load is done and
    /// destroyed when the level is left.
    /// </summary>
    GameObject sceneGo;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        this.isSceneLoad = false;

        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_LOAD_SCENE, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_GAME_OVER, HandlerEvents);

    }

    /// <summary>
    /// For GE_LOAD_SCENE, vParam holds the level index and then the difficulty as strings, e.g.
    /// ["3","1"] loads level 3 at difficulty 1; Convert.ToInt32 throws on non-numeric text.
    /// </summary>
    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId==GAME_EVENT_ID.GE_LOAD_SCENE)
        {
            this.levelIndex = Convert.ToInt32(vParam[0]);
            this.levelHard = Convert.ToInt32(vParam[1]);

            COMMON_DBC dbc = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENECONFIG);
            this.currentSceneCfg = dbc.Search_Index_EQU<DBC_SCENE_CONFIG>(this.levelIndex);
            if (currentSceneCfg==null)
            {
                return ;
            }

            StartLoading();
            
            
        }
        else if (gameEventId == GAME_EVENT_ID.GE_EXIT_LEVEL || gameEventId == GAME_EVENT_ID.GE_GAME_OVER || gameEventId == GAME_EVENT_ID.GE_FINISH_LEVEL)
        {
            if (sceneGo != null)
            {
                GameObject.Destroy(this.sceneGo);
            }
            //在返回大厅的时候清除角色动画资源
            Resources.UnloadUnusedAssets();
            // The scene root is destroyed first so UnloadUnusedAssets can free what only it
            // referenced, and DoubleHitSystem is then reset for the next level.
            DoubleHitSystem.Instance.ReSet();
        }
    }

    /// <summary>
    /// StartCoroutine runs loadScene up to its first yield, so async is already set when this
    /// returns and Update begins polling on the next frame. The timer and preload lists are reset
    /// here, so each level gets a fresh ten-second minimum and preload pass.
    /// </summary>
    void StartLoading()
    {
        if (currentSceneCfg==null)
        {
            return ;
        }
        StartCoroutine(loadScene(currentSceneCfg.sceneLoadName));
        UIManager.ShowLoading();
        startTime = Time.realtimeSinceStartup;
        InitPreLoadConfig();
        sceneGo = null;
    }

    /// <summary>
    /// Only stores the AsyncOperation in async for Update to poll.
    /// </summary>
    IEnumerator loadScene(string sceneName)
    {
        async = Application.LoadLevelAsync(sceneName);
        yield return async;
    }

    /// <summary>
    /// Clearing async stops Update's polling, so this runs once per load; the camera is initialised
    /// before GE_START_GAME and GE_START_LEVEL are pushed, and the game resumes last.
    /// </summary>
    void StopLoading()
    {
        this.async = null;
        this.isSceneLoad = true;
        SceneCamera.Instance.InitCamera();

        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_START_GAME, this.levelIndex);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_START_LEVEL, this.levelIndex.ToString(), this.levelHard.ToString());
        GameInfoManager.Instance.ResumeGame();

    }

    /// <summary>
    /// If the scene is done at 3 s, preloading still runs one step per frame until 10 s, and then
    /// StopLoading runs. The by-name load is checked separately.
    /// </summary>
    void Update()
    {
        if (this.async != null)
        {
            if (!this.async.isDone || !SkipLoadScene())
            {
                PreLoad();
            }
            else
            {
                StopLoading();
            }
            
        }

        if(asyncSingle!=null && asyncSingle.isDone )
        {
            StopLoadingSingle();
        }
    }

    /// <summary>
    /// This is a minimum load time, not a timeout, because Update also requires isDone before
    /// finishing.
    /// </summary>
    private bool SkipLoadScene()
    {
        return Time.realtimeSinceStartup - startTime > Define.MinLoadSceneTime;
    }

    /// <summary>
    /// Spreads Resources.Load across frames. Once the scene is done, it looks for the "Scene" root,
    /// logging an error every frame until one exists, and adds CombineScene if missing.
    /// </summary>
    private void PreLoad()
    {
        PreLoadConfig();
        PreLoadSceneMonster();
        PreLoadPlayers();

        if (this.async.isDone)
        {
            if (this.sceneGo==null)
            {
                sceneGo = GameObject.Find("Scene");
            }
            if (this.sceneGo == null)
            {
                LogManager.LogError("请将场景父节点命名为Scene！！！");
                return;
            }
            else
            {
                CombineScene combineScene = this.sceneGo.GetComponent<CombineScene>();
                if (combineScene == null)
                {
                    sceneGo.AddComponent<CombineScene>();
                }
            }
        }
    }

    //玩家角色是个特殊情况，因为完成动态改变装备后需要预加载装备资源
    int playerIndex = 0;
    /// <summary>
    /// Loads one class's clothes model per call and advances playerIndex; past 4 it does nothing
    /// until InitPreLoadConfig resets it to 0. Empty paths are skipped.
    /// </summary>
    private void PreLoadPlayers()
    {
        if (playerIndex > 4)
        {
            return;
        }
        string resPath = string.Empty;
        switch (playerIndex++)
        {
            case 0:
                resPath = GameInfoManager.Instance.Infos.W_Attribute.Clothes.EquipCfg.modelName;
                break;
            case 1:
                resPath = GameInfoManager.Instance.Infos.Wi_Attribute.Clothes.EquipCfg.modelName;
                break;
            case 2:
                resPath = GameInfoManager.Instance.Infos.S_Attribute.Clothes.EquipCfg.modelName;
                break;
            case 3:
                resPath = GameInfoManager.Instance.Infos.B_Attribute.Clothes.EquipCfg.modelName;
                break;
            default:
                break;
        }
        if (string.IsNullOrEmpty(resPath))
        {
            return;
        }
        // A failed load is only logged, so one bad path never stops the loading loop.
        try
        {
            Resources.Load(resPath);
        }
        catch (System.Exception)
        {
            LogManager.LogError("预加载出错：" + resPath);
        }
    }

    /// <summary>
    /// Distinct monster prefab paths for the current level, read in order by PreLoadSceneMonster
    /// through mLoadIndex.
    /// </summary>
    List<string> monstersResPath = new List<string>();
    private int mLoadIndex;
    /// <summary>
    /// Keeps scene-monster rows whose levelId matches, gathers each enemy id once, then maps ids to
    /// prefab paths, dropping ids without a monster config.
    /// </summary>
    private void InitPreLoadConfig()
    {
        monstersResPath.Clear();
        mLoadIndex = 0;
        playerIndex = 0;

        List<int> monstersIds = new List<int>();
        COMMON_DBC dbcMonsters = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENE_MONSTERS);
        for (int count = dbcMonsters.Dicts.Count, i = 0; i < count; i++)
        {
            DBC_SCENE_MONSTERS_CFG sceneMonsterCfg = (DBC_SCENE_MONSTERS_CFG)dbcMonsters.Dicts[i];
            // A null row raises the loop bound by one, so the scan goes one index further for each
            // gap.
            if (sceneMonsterCfg == null)
            {
                count++;
            }
            else if (sceneMonsterCfg.levelId == levelIndex)
            {
                int[] iEnemyIds = sceneMonsterCfg.GetAllEnemyIds();
                foreach (int iId in iEnemyIds)
                {
                    if (!monstersIds.Contains(iId))
                    {
                        monstersIds.Add(iId);
                    }
                }
            }
        }

        foreach (int iId in monstersIds)
        {
            DBC_MONSTER_CFG mCfg = MonsterGenerator.Instance.getMonsterConfig(iId);
            if (mCfg!=null)
            {
                monstersResPath.Add(mCfg.prefabPath);
            }
        }
    }

    private void PreLoadSceneMonster()
    {
        if (mLoadIndex < monstersResPath.Count)
        {
            string resPath = monstersResPath[mLoadIndex++];
            try
            {
                Resources.Load(resPath);
            }
            catch (System.Exception)
            {
                LogManager.LogError("预加载出错：" + resPath);
            }
        }
    }

    /// <summary>
    /// Never reset, so the DB_PRELOAD table is walked only once per run across all levels;
    /// loadCount is the next row index.
    /// </summary>
    bool alreadyFinishPreload = false;
    private int loadCount;
    private COMMON_DBC allPreload;
    private void PreLoadConfig()
    {
        if (!alreadyFinishPreload)
        {
            if (allPreload == null)
            {
                allPreload = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_PRELOAD);
            }
            // Finished when loadCount reaches the entry count; rows that are missing or have empty
            // paths still advance loadCount.
            if (loadCount == allPreload.Dicts.Count)
            {
                alreadyFinishPreload = true;
            }
            else
            {
                DBC_PRELOAD preload = allPreload.Search_Index_EQU<DBC_PRELOAD>(loadCount);
                if(preload!=null && !string.IsNullOrEmpty(preload.loadPath ))
                {
                    try
                    {
                        Resources.Load(preload.loadPath);
                    }
                    catch (System.Exception)
                    {
                        LogManager.LogError("预加载出错：" + preload.loadPath);
                    }
                }
                loadCount++;
            }
        }
    }

    /// <summary>
    /// Separate state for LoadSceneByName, which shows no loading UI and has no minimum time.
    /// </summary>
    AsyncOperation asyncSingle;
    GameObject sceneGoSingle;
    IEnumerator loadSceneSingle(string sceneName)
    {
        asyncSingle= Application.LoadLevelAsync(sceneName);
        yield return asyncSingle;
    }

    /// <summary>
    /// Clearing asyncSingle first makes this run once per load; the callbacks run even when no
    /// "Scene" root is found.
    /// </summary>
    void StopLoadingSingle()
    {
        this.asyncSingle = null;
        
        sceneGoSingle = GameObject.Find("Scene");
        if (sceneGoSingle == null)
        {
            Debug.LogError("请将场景父节点命名为Scene！！！");
        }
        else
        {
            sceneGoSingle.AddComponent<CombineScene>();
        }


        if (onSeceLoadFinished != null && onSeceLoadFinished.Count > 0)
        {
            EventDelegate.Execute(onSeceLoadFinished);
        }
    }

    /// <summary>
    /// Callbacks added through the two-argument LoadSceneByName are one-shot and removed after they
    /// run.
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> onSeceLoadFinished = new List<EventDelegate>();

    internal void LoadSceneByName(string sceneName)
    {
        StartCoroutine(loadSceneSingle(sceneName));
    }

    internal void LoadSceneByName(string sceneName, EventDelegate.Callback callBack)
    {
        LoadSceneByName(sceneName);
        EventDelegate.Add(onSeceLoadFinished, callBack, true);
    }

    /// <summary>
    /// Deactivates and then destroys the root from the last by-name load; SetActive hides it at
    /// once, while Destroy only takes effect at the end of the frame.
    /// </summary>
    internal void UnLoadScene(string sceneName)
    {
        if (sceneGoSingle!=null)
        {
            sceneGoSingle.SetActive(false);
            GameObject.Destroy(sceneGoSingle);
        }
    }
}
