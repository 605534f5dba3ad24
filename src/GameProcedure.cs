/*
 * Holds the game's procedure state machine and the shared singletons every procedure uses.
 * InitStaticMemeber builds the menu and main procedures and initialises the data, level, spawning,
 * equipment, audio and logging systems. It must run before any procedure ticks, because the base
 * Tick uses the cached time and event systems. SetActiveProc only records the requested procedure.
 * TickActive performs the actual switch on its next call, releasing the old procedure and
 * initialising the new one before ticking it.
 */
using UnityEngine;

public class GameProcedure
{
    #region Public

    /////////////////////////////////////////////////////////////////
    static public GamePro_Menu              s_ProcMenu;
    static public GamePro_Main                  s_ProcMain;
    static public GameProcedure                 s_ActiveProcedure;

    static public MainBehaviour         mainBehaviour;

    static public TimeSystem            s_pTimeSystem = null;       //TimeSystem单件
    static public CEventSystem          s_pEventSystem = null;
    static public DBSystem.CDataBaseSystem s_pDataBaseSystem = null;
    static public LevelManager          s_pLevelManager = null;


    /////////////////////////////////////////////////////////////////
    static public void  InitStaticMemeber()
    {
        // Constructing the menu here registers its start-game handler with the event system.
        s_ProcMenu = new GamePro_Menu();
        s_ProcMain = new GamePro_Main();                     

        s_pTimeSystem = TimeSystem.Instance;
        s_pEventSystem = CEventSystem.Instance;

        //资源加载
        s_pDataBaseSystem = DBSystem.CDataBaseSystem.Instance;
        s_pDataBaseSystem.Initial(DBStruct.s_dbToLoad,DBStruct.GetResources);

        //地图加载
        s_pLevelManager = LevelManager.Instance;
        s_pLevelManager.Initial();

        WWWManageer.Instance.Initial();


        //配置表信息
        GameInfoManager.Instance.Initial();

        //怪物生成器
        MonsterGenerator.Instance.Initial();

        //子弹时间
        BulletTimeSystem.Instance.Reset();
        EquipManager.Instance.Initial();
        BonusSystem.Instance.Initial();
        TempBagSystem.Instance.Initial();
        RubbishBoxSystem.Instance.Initial();
        PurchaseSystem.Instance.Initial();
        TimeSystem.Instance.Initial();
        DynamicDefine.Initial();
        
        //声音初始化
        AudioManager.Load();
        LogManager.Initial();

    }





    /////////////////////////////////////////////////////////////////
    static private GameProcedure              s_ProcActive = null;
    static private GameProcedure              s_ProcPrev = null;


    /////////////////////////////////////////////////////////////////
    static public  void SetActiveProc( GameProcedure  ToActive )
    {
        // Null and re-selecting the current procedure are ignored, so Init is never run twice for
        // the active one.
        if (ToActive == null || s_ProcActive == ToActive)
            return;

        s_ProcPrev = s_ProcActive;

        //prev procedure shold be releaese by app.
        s_ProcActive = ToActive;
    }
    static public  void TickActive()
    {
        // A pending switch shows as active differing from previous. For example, after the menu
        // has ticked, both point to menu; SetActiveProc(main) makes previous menu and active main,
        // so the next call releases menu, inits main, then ticks main.
        if ( s_ProcActive != s_ProcPrev )
        {
            if ( s_ProcPrev != null )
                s_ProcPrev.Release();
            if (s_ProcActive != null)
                s_ProcActive.Init();

            s_ProcPrev = s_ProcActive;
        }

        if (s_ProcActive != null)
            s_ProcActive.Tick();
    }

    static public GameProcedure GetActiveProcedure()
    {
        return s_ProcActive;
    }
    static public GameProcedure GetPreProcedure()
    {
        return s_ProcPrev;
    }

    /////////////////////////////////////////////////////////////////
    static public  void ReleaseStaticMember()
    {
    
    }

    /////////////////////////////////////////////////////////////////
    public virtual void    Init()
    {

    }

    public virtual void    Tick()
    {
        // Subclasses call this first so the clock and queued events advance before their own
        // systems update.
        s_pTimeSystem.Tick();
        s_pEventSystem.Tick();

    }

    public virtual void    Release()
    {

    }


    /////////////////////////////////////////////////////////////////
    #endregion
}
