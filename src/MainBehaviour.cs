/*
 * Persistent bootstrap component. Awake keeps it alive across scene loads, lets the game run while
 * unfocused, and sets screen sleep and frame rate. Start initializes GameProcedure and enters the
 * menu procedure. Update drives the active procedure every frame, and quitting saves game info
 * before static members are released.
 */
using UnityEngine;


public class MainBehaviour : MonoBehaviour
{
  /// <summary>
  /// Unity Script 生命周期函数;若脚本不激活，Awake仍然执行
  /// </summary>
  void Awake()
  {
    Application.runInBackground = true;
    GameObject.DontDestroyOnLoad(gameObject);
    SetUnity();
  }

  // Use this for initialization
  void Start()
  {
    FirstInitial();
  }

  /// <summary>
  /// 执行Unity的运行环境配置
  /// </summary>
  private void SetUnity()
  {
    Screen.sleepTimeout = 0;

    SetTargetFps();
  }

  /// <summary>
  /// 设置平台运行的fps
  /// </summary>
  private void SetTargetFps()
  {
    if (RuntimePlatform.WindowsEditor == Application.platform)
    {
      Application.targetFrameRate = 60;
    }
    else
    {
      Application.targetFrameRate = 30;
    }
  }

  // Update is called once per frame
  void Update()
  {
    try
    {
      // Exceptions from the active procedure are logged, not propagated, so one failing frame does
      // not stop later ticks.
      GameProcedure.TickActive();
    }
    catch (System.Exception e)
    {
      LogManager.LogError(e.ToString());
    }
  }

  private static void FirstInitial()
  {
    GameProcedure.InitStaticMemeber();

    GameProcedure.SetActiveProc(GameProcedure.s_ProcMenu);

    Physics.sleepAngularVelocity = 1.0f;
    Physics.sleepVelocity = 1.0f;

    Random.seed = System.DateTime.Now.Millisecond;
  }

  void OnApplicationQuit()
  {
    GameInfoManager.Instance.SaveGameInfo();

    GameProcedure.ReleaseStaticMember();
  }
}
