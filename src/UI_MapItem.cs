/*
 * Each marker loads its scene config row in Awake, registers itself by SceneID in a static
 * dictionary and finds its path child, then sets its open or locked state from saved progress; a
 * finish-level event runs that state update again. Selection is shared by all markers through a
 * static last-selected ID and two static highlight objects, which are moved under whichever marker
 * is selected. The first tap on an open marker deselects the previous one and selects this one,
 * and a second tap calls ShowSelectRole. PreLoadConfig must run before Init, because Init reads
 * SceneCfg.id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图上每关卡脚本
/// </summary>
public class UI_MapItem : MonoBehaviour
{
    /// <summary>
    /// Shared by every marker: -1 means nothing is selected yet, otherwise it holds the SceneID of
    /// the one highlighted marker.
    /// </summary>
    private static int lastSelectId = -1;
    public int SceneID;
    public DBC_SCENE_CONFIG SceneCfg;
    public UILabel labelName;
    public UISprite starIcon;
    public UISprite selectBg;
    private GameObject pathGo;
    public bool isOpen;
    private bool nextLevelOpen;

    /// <summary>
    /// Maps SceneID to its marker so UncheckLastOne can find the previously selected marker from
    /// lastSelectId alone.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, UI_MapItem> AllLevels = new System.Collections.Generic.Dictionary<int, UI_MapItem>();


    void Awake()
    {
              
        // The order matters: SceneCfg and the dictionary entry must exist before Init reads
        // SceneCfg.id or selects this marker.
        PreLoadConfig();
        InitPath();
        Init();
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, EventHandler);
     
    }

    void OnDestroy()
    {
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, EventHandler);
    }

    private void EventHandler(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        Init();
    }

    private void UncheckLastOne()
    {
        if (lastSelectId != -1)
        {
            // The previous marker is looked up by ID, so it must have registered in AllLevels
            // during its own Awake.
            AllLevels[lastSelectId].UnSelected();
        }
        lastSelectId = SceneID;
    }

    /// <summary>
    /// 初始化后台表中的数据
    /// </summary>
    void PreLoadConfig()
    {     
        DBC.COMMON_DBC Config = DBSystem.CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENECONFIG);
        SceneCfg = Config.Search_Index_EQU<DBC_SCENE_CONFIG>(SceneID);       
        if (SceneCfg == null)
        {
            LogManager.LogError("找不到场景配置表，ID："+SceneID);
        }

        // With a duplicate ID the first marker keeps the entry, and later ones are only logged.
        if (!AllLevels.ContainsKey(SceneID))
        {
            AllLevels.Add(SceneID, this);
        }
        else
        {
            LogManager.LogWarning(this.gameObject.name + "输入了重复的场景ID："+SceneID);
        }
    }


    /// <summary>
    /// 初始化关卡数据，包括名字和等级等
    /// </summary>
    void InitHudInfo()
    {
        labelName.text = Localization.instance.Get(SceneCfg.name);
        labelName.color = new Color(0.45f, 0.45f, 0.45f);
        if (GameInfoManager.Instance.IsLevelHaveRecord(SceneCfg.id))
        {
            int star = GameInfoManager.Instance.GetLevelStar(SceneCfg.id);
            starIcon.spriteName = Utility.GetSpriteName4Star(star);
            // Boss stages do not switch the star icon on here.
            if(!levelIsBoss(SceneCfg.id))
                starIcon.gameObject.SetActive(true);

        }
        else
        {
            starIcon.gameObject.SetActive(false);
        }
    }

    public void Selected()
    {
        if (!isOpen)
        {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_047")); 
            return;
        }
        // A second tap on the marker that is already selected goes on to role selection instead of
        // selecting it again.
        if (lastSelectId == SceneID)
        {
            UI_Level.Instance.ShowSelectRole();
            return;
        }
        UncheckLastOne();
        labelName.color = new Color(0.45f,0.15f,0.09f);
        ToggleSetEffect(true);
        if (levelIsBoss(SceneCfg.id))
            ToggleBossMark(true);
        UI_Level.Instance.SelectedScene(SceneCfg);
    }

    public void UnSelected()
    {
        labelName.color = new Color(0.45f, 0.45f, 0.45f);
        ToggleSetEffect(false);
        if (levelIsBoss(SceneCfg.id))
            ToggleBossMark(false);
        UI_Level.Instance.UnSelectedScene();
    }

    /// <summary>
    /// 初始化到上一关的路
    /// </summary>
    private void InitPath()
    {
        Transform[] childs = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in childs)
        {
            if (t.name == "PathToPre")
            {
                pathGo = t.gameObject;
                pathGo.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// 设置到下一关的路的开启状态
    /// </summary>
    private void UpdateNextPath()
    {
        if (SceneCfg!=null && pathGo != null)
        {
            // The next stage is taken to be id + 1, so stage 4 shows its path once stage 5 is
            // enabled.
            nextLevelOpen = GameInfoManager.Instance.GetLevelEnable(this.SceneCfg.id + 1);
            pathGo.SetActive(nextLevelOpen);
        }
    }

    private void Init()
    {
        isOpen = GameInfoManager.Instance.GetLevelEnable(this.SceneCfg.id);
        if (isOpen)
        {
            InitHudInfo();
            // This auto-selects when nothing is selected yet, or when this is the furthest open
            // stage and not already selected, and only after the SelectRole1 guide is finished.
            // With stages 1 to 6 open, stage 6 gets selected because stage 7 is not enabled.
            if ((lastSelectId == -1 || !GameInfoManager.Instance.GetLevelEnable(this.SceneCfg.id + 1)
                ) && lastSelectId != SceneID && (Utility.IsFinishGuide(GuideType.SelectRole1)))                   
            {
                Selected();
            }
        }
        else
        {
            labelName.text = "???";
        }
        // Locked markers are hidden entirely.
        gameObject.SetActive(isOpen);
        UpdateNextPath();
    }

    /// <summary>
    /// A single highlight effect and a single boss marker serve all markers and are reparented to
    /// the selected one. Passing false only makes sure they exist, so they stay where they were
    /// last placed.
    /// </summary>
    static GameObject setEffect;
    static GameObject bossMark;
    private void ToggleSetEffect(bool isShow)
    {
        if (setEffect == null)
        {
            setEffect = UIManager.Instance.GetMapSetEffect();
            setEffect.SetActive(true);
        }

        if (isShow)
        {
            setEffect.transform.parent = this.gameObject.transform;
            setEffect.transform.localPosition = new Vector3(3, -56, 0);
        }
    }

    private void ToggleBossMark(bool isShow)
    {
        if (bossMark == null)
        {
            bossMark = UIManager.Instance.GetMapbs();
            bossMark.SetActive(true);
        }
        if (isShow)
        {
            bossMark.transform.parent = this.gameObject.transform;
            bossMark.transform.localPosition = Vector3.zero;
            bossMark.GetComponent<UISprite>().depth = 5;
        }
    }

    /// <summary>
    /// Boss stages are a fixed set of config IDs, and any other ID returns false.
    /// </summary>
    private bool levelIsBoss(int id)
    {
        bool IsBoss = false;
        switch (id)
        {
            case 3: IsBoss = true;break;
            case 5: IsBoss = true; break;
            case 7: IsBoss = true; break;
            case 11: IsBoss = true; break;
            case 13: IsBoss = true; break;
            case 16: IsBoss = true; break;
            case 19: IsBoss = true; break;
            case 20: IsBoss = true; break;
            case 24: IsBoss = true; break;
            case 29: IsBoss = true; break;
            case 34: IsBoss = true; break;
            case 35: IsBoss = true; break;
            case 37: IsBoss = true; break;
            case 39: IsBoss = true; break;
            case 40: IsBoss = true; break;
            case 44: IsBoss = true; break;
            case 45: IsBoss = true; break;
            case 48: IsBoss = true; break;
            case 52: IsBoss = true; break;
            case 56: IsBoss = true; break;
            case 58: IsBoss = true; break;
            case 60: IsBoss = true; break;
            default:
                break;
        }
        return IsBoss;
    }


}
