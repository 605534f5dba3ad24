/*
 * Links a level marker to its scene config row and, when the level is unlocked, builds a floating
 * title with the level name and a star sprite that follows HudTarget. Start loads the config by
 * SceneID and then builds the title. OnEnable rebuilds only a locked marker whose config is
 * already loaded, so a level unlocked later gets its title. Selected and UnSelected recolor the
 * label and notify UI_Level, and both do nothing while the level is locked.
 */
using UnityEngine;

public class UI_LevelHudInfo : MonoBehaviour
{
    private const string particleName = "SelectLevel";

    public int SceneID;

    public DBC_SCENE_CONFIG SceneCfg;

    public GameObject HudTarget;

    public bool isOpen;

    private UILabel labelInfo;
    private UISprite starIcon;

    /// <summary>
    /// This is static, so all markers share one selection particle, which moves to whichever marker
    /// was selected last.
    /// </summary>
    private static GameObject checkParticle;

	// Use this for initialization
	void Start () 
    {
        // This must run before initHudInfo, which reads SceneCfg.id.
        PreLoadConfig();

        initHudInfo();
	}

    void OnEnable()
    {
        if(!isOpen && SceneCfg != null)
        {
            initHudInfo();
        }
    }

    private void PreLoadConfig()
    {
        DBC.COMMON_DBC dbc = DBSystem.CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENECONFIG);
        SceneCfg = dbc.Search_Index_EQU<DBC_SCENE_CONFIG>(SceneID);
        if(SceneCfg == null )
        {
            Debug.LogError("找不到场景配置表，ID：" + SceneID);
        }
    }

    private void initHudInfo()
    {
        // isOpen is refreshed here, and Selected and UnSelected rely on it. A locked level returns
        // before any title is built.
        isOpen = GameInfoManager.Instance.GetLevelEnable(SceneCfg.id);
        if (!isOpen)
        {
            return;
        }
        GameObject go = GameObject.Instantiate(UIManager.Instance.GetLevelTitle()) as GameObject;

        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        labelInfo = go.GetComponentInChildren<UILabel>();
        labelInfo.depth = -1;

        starIcon = go.GetComponentInChildren<UISprite>();
        starIcon.depth = -1;

        UIFollowTarget followTarget = go.AddComponent<UIFollowTarget>();
        followTarget.target = HudTarget.transform;

        ShowText(Localization.instance.Get(SceneCfg.name));

        // A level with no record gets an empty sprite name instead of a star sprite.
        if (GameInfoManager.Instance.IsLevelHaveRecord(SceneCfg.id))
        {
            int star = GameInfoManager.Instance.GetLevelStar(SceneCfg.id);
            starIcon.spriteName = Utility.GetSpriteName4Star(star);
        }
        else
        {
            starIcon.spriteName = string.Empty;
        }
    }

    private void ShowText(string text)
    {
        labelInfo.text = text;
    }

    public void Selected()
    {
        //显示关卡介绍   显示Hud头顶
        if(!isOpen)
        {
            return;
        }
        ShowParticle();
        labelInfo.color = Color.yellow;
        UI_Level.Instance.SelectedScene(SceneCfg);
    }

    public void UnSelected()
    {
        if(!isOpen)
        {
            return;
        }
        labelInfo.color = Color.white;
        UI_Level.Instance.UnSelectedScene();
    }

    private void ShowParticle()
    {
        Vector3 target = this.transform.position;
        // The particle is fetched once, at the first selected position, and after that it is only
        // moved.
        if(checkParticle == null)
        {
            checkParticle = GameGoManager.Instance.GetParticleByName(particleName, target);
        }
        checkParticle.transform.position = target;
    }
}
