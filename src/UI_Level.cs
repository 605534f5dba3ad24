/*
 * Runs the level-select screen: it holds the chosen scene config, shows its record with a
 * typewriter effect, counts the heroes ticked on the hero toggles and works out the gem cost.
 * StartScene checks that a level and at least one hero are chosen and that the gems cover the
 * cost, and then starts a transition. Only when the transition calls back are the gems spent, the
 * toggles copied into PlayerManager.RolesEnable and the load event pushed with the scene id and
 * difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Level : MonoBehaviour {
    /// <summary>
    /// Stone type used for both the balance check and the deduction.
    /// </summary>
    const int NeedStoneType = 0;

    public static UI_Level Instance;

    public UILabel infoDetail;
    public UILabel infoTitle;
    public UISprite btnStart;
    public UISprite starIcon;
    private TypewriterEffect typeWrite;

    GameObject sceneGo;

    private DBC_SCENE_CONFIG SceneCfg;

    public GameObject goSelectRole;
    public UILabel msg;

    /// <summary>
    /// Both fields are reset in Init and recomputed by ShowCost whenever a hero toggle changes.
    /// </summary>
    int maxRole;
    int maxCost;

    public UIToggle tgWarrior;
    public UIToggle tgWizard;
    public UIToggle tgSummoner;
    public UIToggle tgBoxer;

    public UIToggle toggleEasy;
    public UIToggle toggleNormal;
    public UIToggle toggleHard;

    public UISprite lockNormal;
    public UISprite lockHard;

    int levelHard = 1;

    void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start() {
        UpdateSceneInfo();

        // The Easy toggle starts on only when the difficulty-select guide is not pending.
        toggleEasy.value = !Utility.NeedGuide(GuideType.HardTypeSelect);
    }

    void OnEnable() {
        // Reset first so ShowCost recomputes the count and cost from the current toggle states.
        Init();

        ShowCost();
        PlayerManager.Instance.ReSetRoleEnables();
    }

    private void UpdateSceneInfo() {
        if (SceneCfg == null) {
            infoTitle.text = string.Empty;
            infoDetail.text = string.Empty;
            btnStart.spriteName = "kaishi--anniu";
        } else {
            starIcon.gameObject.SetActive(false);
            infoTitle.text = Utility.I18NText(SceneCfg.name);
            btnStart.spriteName = "kaishi--anniu--1";
            // The typewriter is added once and reused; its speed is tripled, and it calls
            // ShowStarIcon when the text has finished typing.
            if (typeWrite == null) {
                typeWrite = infoDetail.gameObject.AddComponent<TypewriterEffect>();
                typeWrite.charsPerSecond *= 3;
                typeWrite.RegCallBack(this.gameObject, "ShowStarIcon");
            }

            // Only levels with a record get the typed text and, through the callback, the star
            // icon; other levels show a fixed message with the effect stopped.
            if (GameInfoManager.Instance.IsLevelHaveRecord(SceneCfg.id)) {
                infoDetail.text = GameInfoManager.Instance.GetLevelRecordDesc(SceneCfg.id);
                typeWrite.Play();
            } else {
                infoDetail.text = Utility.I18NText("Msg_060");
                typeWrite.Stop();
            }
        }
    }

    public void ShowStarIcon()
    {
        int star = GameInfoManager.Instance.GetLevelStar(SceneCfg.id);
        starIcon.spriteName = Utility.GetSpriteName4StarInLevel(star);
        starIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the scene index and the difficulty as strings, in that order, with the load event.
    /// </summary>
    void EnterScene(int sceneIndex) {
        GameInfoManager.Instance.SaveGameInfo();
        // UI will appear weired if come to game from outgameUI while timeScale = 0
        GameInfoManager.Instance.ResumeGame();

        List<string> vParam = new List<string>();
        vParam.Add(sceneIndex.ToString());
        vParam.Add(levelHard.ToString());
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_LOAD_SCENE, vParam);

        HideMainUI();
    }

    private void HideMainUI() {


        UIManager.HideTop();
        UIManager.HideLevel();
    }

    private void Init() {
        HideSelectRole();

        maxRole = 0;
        maxCost = 0;
    }

    /// <summary>
    /// Selected the level.
    /// </summary>
    /// <param name="cfg">Level config</param>
    public void SelectedScene(DBC_SCENE_CONFIG cfg) {
        SceneCfg = cfg;

        UpdateSceneInfo();
        Utility.FinishGuide(GuideType.SelectLevel);
        Utility.NeedGuide(GuideType.SelectRole1);
    }

    public void UnSelectedScene() {
        SceneCfg = null;
        UpdateSceneInfo();
    }

    public void StartScene() {
        if (SceneCfg != null) {
            // Checked before the gem cost, so choosing no heroes never spends gems.
            if (maxRole == 0) {
                UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_053"));
                return;
            }

            // check gem cost
            if (maxCost > 0)
            {
                if (GameInfoManager.Instance.GetStoneNum(NeedStoneType) < maxCost)
                {
                    UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_054"));
                    return;
                }
            }

            // The gems, SetRoleEnable and the scene load wait for the transition callback, so a
            // second tap that the closing curtain drops spends nothing.
            UIPassing.Inst.Show(StartEnterScene);
        } else {
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_055"));
        }

        Utility.FinishGuide(GuideType.StartGame);
    }

    private void StartEnterScene()
    {
        if (maxCost > 0)
        {
            GameInfoManager.Instance.ReduceStone(NeedStoneType, maxCost);
        }
        // Heroes are enabled before the load event so the new scene sees the final selection.
        SetRoleEnable();
        EnterScene(SceneCfg.id);
    }

    public void HideSelectRole() {
        goSelectRole.SetActive(false);
    }

    public void ShowSelectRole() {
        goSelectRole.SetActive(true);

        // The hero-select guide moves on only after the level-select guide is done.
        if (Utility.IsFinishGuide(GuideType.SelectLevel)) {
            Utility.FinishGuide(GuideType.SelectRole1);
            Utility.NeedGuide(GuideType.SelectRole2);
        }
    }

    public void SetWarrior() {
        ShowCost();

        if (tgWarrior.value) {
            Utility.FinishGuide(GuideType.SelectRole2);
            Utility.NeedGuide(GuideType.SelectRole3);
        }
    }

    public void SetWizard() {
        ShowCost();
    }

    public void SetSummoner() {
        ShowCost();

        if (tgSummoner.value) {
            Utility.FinishGuide(GuideType.SelectRole3);
            Utility.NeedGuide(GuideType.StartGame);
        }
    }

    public void SetBoxer() {
        ShowCost();
    }

    private void ShowCost() {
        UpdateSelected();

        // 前两个角色免费，以后的每个角色使用2个方块石
        // (3-2)*2 = 2 (4-2)*2 = 4
        maxCost = (maxRole - 2) * 2;
        // One or two heroes give a cost of zero or less, which counts as free and clears the
        // message.
        if (maxCost > 0)
        {
            msg.text = string.Format("所选角色需要{0}个方正黄宝石，当前拥有{1}个", maxCost , GameInfoManager.Instance.GetStoneNum(NeedStoneType));
        }
        else
        {
            msg.text = string.Empty;
        }
    }

    /// <summary>
    /// 统计所选角色
    /// </summary>
    private void UpdateSelected() {
        maxRole = 0;
        maxRole += tgWarrior.value ? 1 : 0;
        maxRole += tgWizard.value ? 1 : 0;
        maxRole += tgSummoner.value ? 1 : 0;
        maxRole += tgBoxer.value ? 1 : 0;
    }

    /// <summary>
    /// Array index follows toggle order: warrior 0, wizard 1, summoner 2, boxer 3.
    /// </summary>
    private void SetRoleEnable() {
        PlayerManager.Instance.RolesEnable[(int)PlayerType.WARRIOR] = tgWarrior.value;
        PlayerManager.Instance.RolesEnable[(int)PlayerType.WIZARD] = tgWizard.value;
        PlayerManager.Instance.RolesEnable[(int)PlayerType.SUMMONER] = tgSummoner.value;
        PlayerManager.Instance.RolesEnable[(int)PlayerType.BOXER] = tgBoxer.value;
    }

    public void ChangeHardType() {
        // The first toggle that is on, in Easy, Normal, Hard order, chooses the map mode and the
        // difficulty (1, 2, 3) sent with the load event.
        if (toggleEasy.value) {
            UI_Map.Inst.ChangeToEasy();
            levelHard = 1;
            Utility.FinishGuide(GuideType.HardTypeSelect);
        } else if (toggleNormal.value) {
            UI_Map.Inst.ChangeToNormal();
            levelHard = 2;
        } else if (toggleHard.value) {
            UI_Map.Inst.ChangeToHard();
            levelHard = 3;
        }
    }
}
