/*
 * Central holder for scene UI references set in the inspector, plus the code that creates and
 * tracks per-character health bars and builds preview models for menus. The static Instance is set
 * both in the constructor and in Awake. Start takes the shared UI root from UIManager, and every
 * dynamic health bar and damage label is parented under that root. The joystick only follows level
 * start and exit once RegistEvent has been called. Update drives UIDamageManager, so damage
 * numbers only move while this component is updating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UI全局管理
/// </summary>
public class UIGoManager : MonoBehaviour
{
    private static UIGoManager instance;
    public UIGoManager()
    {
        UIGoManager.instance = this;
    }

    public static UIGoManager Instance
    {
        get
        {
            return UIGoManager.instance;
        }
    }

    /// <summary>
    /// GUI根节点
    /// </summary>
    public UnityEngine.Transform newUIRoot = null;

    /// <summary>
    /// 2D UI Camera
    /// </summary>
    public Camera UI2DCamera = null;

    public GameObject gameLevelSelect = null;
    public UIGrid levelSelectGrid = null;
    public GameObject levelTemplate = null;

    public GameObject loadGameBtn = null;
    public GameObject StartNewGameBtn = null;

    public GameObject gameControlDirection = null;
    public GameObject directionBall = null;

    public GameObject menuStartBG = null;
    public GameObject menuMainBG = null;
    public GameObject menuLevelInfos = null;

    public GameObject gamePauseMenu = null;
    public GameObject gameWinMenu = null;
    public GameObject gameFailedMenu = null;

    public GameObject gameBuffShop = null;
    public GameObject goShopMenu = null;
    public GameObject goRoleMenu = null;

    public UISprite SelectBuff01 = null;
    public UISprite SelectBuff02 = null;
    public UISprite InGameBuff01 = null;
    public UISprite InGameBuff02 = null;

    public UILabel AtnBuffLevel = null;
    public UILabel DefBuffLevel = null;
    public UILabel IntBuffLevel = null;
    public UILabel ResBuffLevel = null;
    public UILabel BloodBuffLevel = null;
    public UILabel ManaBuffLevel = null;

    /// <summary>
    /// 显示关卡名字
    /// </summary>
    public UILabel levelName;
    public UILabel levelDesc;
    public UISprite levelPic;
    public UISlider monsterHp;

    /// <summary>
    /// 关卡名字前缀
    /// </summary>
    public GameObject runLevelName;
    public GameObject damageNum;


    /// <summary>
    /// 显示游戏进行中的UI
    /// </summary>
    public GameObject ShowInGameRuning = null;
    /// <summary>
    /// 显示游戏开始进行中的UI
    /// </summary>
    public GameObject ShowInGameStart = null;
    /// <summary>
    /// 显示游戏暂停状态下的UI
    /// </summary>
    public GameObject ShowInGameMenu = null;

    public List<GameObject> Only4Warrior = null;
    public List<GameObject> Only4Wizard = null;
    public List<GameObject> Only4Summoner = null;

    public GameObject DoubleHitRoot = null;
    public UILabel DoubleHitNum = null;
    public UISlider DoubleHitSlider = null;
    public Animation DoubleHitAnim = null;
    public UISliderColors DoubleHitColors = null;

    public GameObject BagManagerRoot = null;

    #region 道具页
    public GameObject panelWeapons = null;
    public GameObject panelOthers = null;

    public GameObject BagWeaponTemplete;

    public GameObject btnEquip = null;
    public GameObject btnSell = null;
    public GameObject btnStrength = null;

    public UILabel numRed;
    public UILabel numBlue;
    public UILabel numOpenSlot;
    public UILabel numLevelUp;
    public UILabel numAddAttack1;
    public UILabel numAddAttack2;
    public UILabel numAddAttack3;
    public UILabel numAddAttack4;

    #endregion

    public UIGrid BagWeaponGrid = null;

    /// <summary>
    /// 武器升级界面
    /// </summary>
    public GameObject WeaponLevelUpRoot = null;

    public GameObject WeaponSelStoneWin = null;

    /// <summary>
    /// Bullet-time energy bar controller; see UpdateBulletTime for how its fill is computed.
    /// </summary>
    public UpdateBulletTime UpdateBulletTimeScript = null;

    //Help 相关
    public GameObject goHelp = null;
    public GameObject goHelpBulletTime = null;
    public GameObject goHelpBulletTimeParent = null;
    public GameObject goHelpChangeHero = null;
    public GameObject goHelpChangeHeroParent = null;

    public GameObject gameInfo = null;

    public GameObject quitGame = null;
    public GameObject quitGameCH = null;
    public GameObject payForUnlockGame = null;



    /// <summary>
    /// Set by MoveEvents together with the joystick's active state.
    /// </summary>
    private bool enableShowControlIcon = false;

    /// <summary>
    /// Dynamic health bars keyed by a caller-supplied id; Tower passes its instance ID, so each of
    /// its entries belongs to one Unity object.
    /// </summary>
    private Dictionary<int, GameObject> allDynamicUI = new Dictionary<int, GameObject>();


    private void Awake()
    {
        UIGoManager.instance = this;
    }

    void Start()
    {
        // Overwrites any inspector value with UIManager's root; bars and labels created before
        // this runs get whatever newUIRoot held earlier.
        newUIRoot = UIManager.Instance.allUIRoot.transform;
        RegistEvent();
    }


    public void RegistEvent()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, MoveEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, MoveEvents);
    }




    /// <summary>
    /// Level start shows the joystick and level exit hides it; any other event id leaves both
    /// unchanged.
    /// </summary>
    public void MoveEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_START_LEVEL)
        {
            //开始显示摇杆
            enableShowControlIcon = true;
            gameControlDirection.SetActive(true);
        }
        else if (gameEventId == GAME_EVENT_ID.GE_EXIT_LEVEL)
        {
            //停止显示摇杆
            enableShowControlIcon = false;
            gameControlDirection.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        UIDamageManager.Instance.Tick();
    }



    #region 人物头UI相关
    /// <summary>
    /// 依靠id生成HPUI
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal UISlider NewUIHp(int id)
    {
        // Each call instantiates a fresh bar from UIManager's monster template at the root's
        // origin; Tower.updateUI moves it every frame.
        UnityEngine.GameObject newHp = UnityEngine.GameObject.Instantiate(UIManager.Instance.GetMonsterHPTemplete(), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
        newHp.SetActive(true);

        newHp.transform.parent = newUIRoot;
        newHp.transform.localPosition = UnityEngine.Vector3.zero;
        newHp.transform.localScale = UnityEngine.Vector3.one;

        UISlider slider = newHp.GetComponent<UISlider>();

        // An existing id is rebound to the new bar; the earlier GameObject is not destroyed here
        // and can no longer be reached through DestroyUI or ClearAllUI.
        if (allDynamicUI.ContainsKey(id))
        {
            allDynamicUI[id] = newHp;
        }
        else
        {
            allDynamicUI.Add(id, newHp);
        }
        return slider;
    }

    /// <summary>
    /// 销毁ID指代的UI
    /// </summary>
    /// <param name="id"></param>
    public void DestroyUI(int id)
    {
        // Unknown ids are ignored; Unity's null check skips objects already destroyed elsewhere,
        // but their entry is still removed.
        if (allDynamicUI.ContainsKey(id))
        {
            GameObject go = allDynamicUI[id];
            if (go)
            {
                UnityEngine.Object.Destroy(go);
            }
            allDynamicUI.Remove(id);
        }
    }

    public void ClearAllUI()
    {
        foreach (GameObject go in allDynamicUI.Values)
        {
            if (go)
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        // Clearing after the loop avoids changing the dictionary while its values are being
        // enumerated.
        allDynamicUI.Clear();
    }
    #endregion

    /// <summary>
    /// 在主菜单里显示的角色模型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Player GetShowModel(PlayerType type)
    {

        Player model = null;
        string modelPath = "Character/Warrior";
        // Each hero type loads its own prefab from Resources and shows its weapon.
        switch (type)
        {
            case PlayerType.WARRIOR:
                {
                    modelPath = "Character/Warrior";
                    model = GetPlayerModel(modelPath);
                    model.ShowWeapon();
                    break;
                }
            case PlayerType.WIZARD:
                {
                    modelPath = "Character/Wizard";
                    model = GetPlayerModel(modelPath);
                    model.ShowWeapon();
                    break;
                }
            case PlayerType.SUMMONER:
                {
                    modelPath = "Character/Summoner";
                    model = GetPlayerModel(modelPath);
                    model.ShowWeapon();
                    break;
                }
            default:
                break;
        }
        // Scale follows screen height with integer division: at 1080 pixels the model is scaled by
        // 270 on every axis, and at 720 by 180.
        model.transform.localScale = (Screen.height / 4) * UnityEngine.Vector3.one;
        model.transform.eulerAngles = new UnityEngine.Vector3(0, 180, 0);//不加这句人物猛一看是背对的
        Transform[] children = model.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            // Every child is moved, not just the root, so no part of the model stays on its
            // original layer.
            child.gameObject.layer = LayerManager.UILayer;//UI Model Layer
        }

        // A listener on the preview would add a second AudioListener beside the scene's own, so it
        // is removed.
        AudioListener listener = model.gameObject.GetComponent<AudioListener>();
        if (listener != null)
        {
            UnityEngine.Object.Destroy(listener);
        }

        ParticleSystem[] particles = model.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            // Start size is divided by 4, so a size of 2 becomes 0.5.
            particle.startSize = particle.startSize / 4f;
        }

        // GetPlayerModel already destroys the agent, but Destroy only takes effect at the end of
        // the frame, so the component can still be found here and is destroyed again.
        UnityEngine.NavMeshAgent agent = model.gameObject.GetComponent<UnityEngine.NavMeshAgent>();
        if (agent != null)
        {
            UnityEngine.Object.Destroy(agent);
        }
        return model;
    }

    /// <summary>
    /// 获取玩家的模型
    /// </summary>
    /// <param name="modelPath"></param>
    /// <returns></returns>
    private Player GetPlayerModel(string modelPath)
    {
        // Loads the prefab by its Resources path and instantiates it at the origin; a result that
        // is not a GameObject returns null.
        UnityEngine.Object original = UnityEngine.Resources.Load(modelPath);
        UnityEngine.GameObject modelGo = UnityEngine.GameObject.Instantiate(original, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
        if (modelGo == null)
        {
            return null;
        }
        UnityEngine.NavMeshAgent agent = modelGo.GetComponent<UnityEngine.NavMeshAgent>();
        if (agent != null)
        {
            UnityEngine.Object.Destroy(agent);
        }
        Player player = modelGo.GetComponent<Player>();

        if (player != null)
        {
            // Ragdoll setup runs only when the prefab carries a Player component; otherwise null
            // is returned.
            player.initRagdoll();
        }
        return player;
    }



    /// <summary>
    /// Hands payment off to PayAiYouXi.Instance.Pay.
    /// </summary>
    private void PayForUnLockGame()
    {
        //调用收费模块
        PayAiYouXi.Instance.Pay();
    }

}
