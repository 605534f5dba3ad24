/*
 * Drives the in-game HUD: it turns touch and game events into a floating joystick, runs per-hero
 * skill cooldowns, and shows potion stock, special-skill energy, a timed end countdown, pause and
 * sound buttons, and the level name. It subscribes to CEventSystem events in Start, and
 * HandlerEvents sends each event to the joystick, role-panel or boss-warning code. Update redraws
 * cooldowns, the energy bar, bottles and the countdown every frame. OnEnable and OnDisable swap
 * the music between the scene track and the menu track. The skill and potion methods are public
 * handlers that call the current Player from PlayerManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_InGameUI : MonoBehaviour {
    /// <summary>
    /// Length in seconds of every skill cooldown, and the divisor that turns time left into a fill
    /// amount.
    /// </summary>
    const float DefaultCDTime = 3F;

    public static UI_InGameUI Instance;

    // Ball,控制
    public UISprite ballBg, ball;

    // Bottles, 血量
    public UISprite mpBottle, mpLine;
    public UISprite hpBottle, hpLine;

    // Skills, 技能
    public UISprite IconSkillCommon;
    public UISprite IconSkill1,CdSkill1;
    public UISprite IconSkill2,CdSkill2;
    public UISprite IconSkill3, CdSkill3;
    // 特殊技能
    public UISprite spriteSpecialSkill;

    public UILabel countDown;
    float timeLimit;

    // pause
    public GameObject PauseUI; // NOTE:paused UI has to be hidden in editor,or cannot kill uiTouchDown
    public UISprite btnSound, btnMusic;

    /// <summary>
    /// Role panels, filled in rotation order by UpdateAllRoleInfos and hidden beyond the number of
    /// enabled heroes.
    /// </summary>
    public UI_RoleState[] pStates = new UI_RoleState[4];

    /// <summary>
    /// Static, so the warning object it holds outlives this component.
    /// </summary>
    static GameObject BossWarnGo = null;
    public UILabel SceneName;

    /// <summary>
    /// Sprite names for the common-attack icon, one per hero, picked by casting CurrentPlayerType
    /// to int; the three arrays below do the same for skills 1 to 3.
    /// </summary>
    private string[] skillCommonName = { "战士--普通攻击",
                                           "法师--普通攻击",
                                           "召唤--普通攻击",
                                        "拳师--普通攻击"};
    private string[] skill1 = { "战士--冲撞", "法师--冰封", "召唤--召唤傀儡", "拳师--横扫"};
    private string[] skill2 = { "战士--旋风斩", "法师--激光", "召唤--陷阱", "拳师--气功球"};
    private string[] skill3 = { "战士--格挡", "法师--火球", "召唤--魅惑", "拳师--震击"};

    /// <summary>
    /// Seconds of cooldown left, indexed by hero type and then skill slot 0 to 2, so each hero
    /// keeps its own timers after a swap.
    /// </summary>
    float[,] cdTimes = new float[Define.MaxPlayerType, 3];

    void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start() {
        IsContinueCommonSkill = false;

        // All five events go to the one dispatcher HandlerEvents.
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_CHANGE_PLAYER, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINGER_DOWN, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINGER_UP, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_MOVE, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_BOSSGENERATOR, HandlerEvents);

        UpdateAllRoleInfos();
    }

    // Update is called once per frame
    void Update() {
        UpdateCooldDown();
        UpdateSpecialSkill();
        UpdateBottles();
        UpdateCountDown();
    }

    void OnEnable() {
        // Saves game info each time the HUD is shown; the pause window is then closed, which also
        // resumes the game.
        GameInfoManager.Instance.SaveGameInfo();
        // It bugs the pause window's working normally when it still show the pause window 
        // when you toggle the display of UI between scenes while playing the game
        ClosePauseUI();

        UpdateSoundBtns();

        AudioManager.DisableUIListener();
        AudioManager.StopMusicUI();

        // With no bgm set for the scene, the UI music stays stopped.
        if (!string.IsNullOrEmpty(LoadScene.Instance.currentSceneCfg.bgm)) {
            AudioManager.PlayMusicUI(LoadScene.Instance.currentSceneCfg.bgm);
        }

        Utility.NeedGuide(GuideType.BtnCommonAttack);

        ShowSceneName();
    }

    /// <summary>
    /// Clears any countdown still running so it cannot fire the end screen later, and puts the menu
    /// music back.
    /// </summary>
    void OnDisable() {
        ReSetCountDown();
        AudioManager.EnableUIListener();
        AudioManager.StopMusicUI();
        AudioManager.PlayMusicUI(Define.Sound_UI_BG);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam) {
        if (gameEventId == GAME_EVENT_ID.GE_CHANGE_PLAYER) {

            UpdateAllRoleInfos();
            ReColorLaserIcon(Color.white);
        } else if (gameEventId == GAME_EVENT_ID.GE_FINGER_DOWN) {
            // The first two parameters are screen-pixel coordinates sent as strings.
            Vector2 touchDownPos = new Vector2(Convert.ToSingle(vParam[0]), Convert.ToSingle(vParam[1]));

            ShowControl(touchDownPos);
        } else if (gameEventId == GAME_EVENT_ID.GE_FINGER_UP) {
            HideControl();
        } else if (gameEventId == GAME_EVENT_ID.GE_START_MOVE) {
            Vector2 touchDownPos = new Vector2(Convert.ToSingle(vParam[0]), Convert.ToSingle(vParam[1]));
            // After normalizing, the joystick ball shows only the drag direction, not its
            // distance.
            touchDownPos.Normalize();
            UpdateControlBall(touchDownPos);
        } else if (gameEventId == GAME_EVENT_ID.GE_BOSSGENERATOR) {
            BossGeneratorWarning();
        }
    }

    void BossGeneratorWarning() {
        BossWarnGo = UIManager.Instance.GetBossWarnShine();
        BossWarnGo.SetActive(true);
        // Finds the parent by a fixed scene path and centres the warning in it.
        BossWarnGo.transform.parent = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/InGameUI(Clone)/Center").transform;
        BossWarnGo.transform.localPosition = Vector3.zero;
    }

    void ShowControl(Vector2 ballPos) {
        Vector3 pos = ballPos;
        // Pixels become 0..1 viewport coordinates, clamped to the screen. Example: a touch at
        // (480, 320) on a 960x640 screen gives (0.5, 0.5).
        pos.x = Mathf.Clamp01(pos.x / Screen.width);
        pos.y = Mathf.Clamp01(pos.y / Screen.height);

        ballBg.transform.position = UICamera.currentCamera.ViewportToWorldPoint(pos);

        ballBg.gameObject.SetActive(true);
    }

    void HideControl() {
        ballBg.gameObject.SetActive(false);
    }

    void UpdateControlBall(Vector2 ballPos) {
        // The input is already unit length, so the ball sits 60 units from the centre of the base;
        // a zero vector leaves it centred.
        ball.transform.localPosition = ballPos.magnitude * ballPos * 60f;
    }

    /// <summary>
    /// Fills the role panels starting with the current hero and walking the four hero types in a
    /// loop, skipping disabled ones. Example: current type 2 with types 0, 2 and 3 enabled fills
    /// panels in the order 2, 3, 0 and hides the fourth.
    /// </summary>
    void UpdateAllRoleInfos() {
        int index = 0;
        int cur = (int)PlayerManager.Instance.CurrentPlayerType;

        for (int i = 0; i < Define.MaxPlayerType; ++i) {
            // Wraps the walk back to type 0 after type 3.
            if (cur >= Define.MaxPlayerType) {
                cur = 0;
            }
            if (!PlayerManager.Instance.RolesEnable[cur]) {
                cur++;
                continue;
            }

            pStates[index].UpdateRoleInfo(PlayerManager.Instance.GetPlayerAttr(cur), (PlayerType)cur);

            pStates[index].gameObject.SetActive(true);
            index++;
            cur++;
        }
        // Hides panels left over when fewer than four heroes are enabled.
        for (int i = index; i < Define.MaxPlayerType; ++i) {
            pStates[i].gameObject.SetActive(false);
        }

        UpdateSkillIcons();
    }

    public void ChangeRole() {
        PlayerManager.Instance.PollPlayer();
        AudioManager.PlaySoundUI(Define.Sound_UI_ChangeHero);
        Utility.FinishGuide(GuideType.ChangeRole);
    }

    /// <summary>
    /// True when the player is out of control or the AI manager is not free.
    /// </summary>
    bool isBusy()
    {
        Player player = PlayerManager.Instance.CurrentPlayer;
        bool isbusy = player.OutOfControl;
        isbusy = isbusy || (player.aiManager.IsFree() == false);
        return isbusy;
    }

    /// <summary>
    /// True when the player is out of control, or when the AI manager is busy with a command that
    /// is not a CommandState.
    /// </summary>
    bool isBusyWithoutBeHit()
    {
		bool beHit = true;
        Player player = PlayerManager.Instance.CurrentPlayer;
		bool isbusy = player.OutOfControl;
		if(player.aiManager.IsFree() == false && player.aiManager.GetCurrentCmd() as CommandState == null)
		{
			isbusy = isbusy || beHit;
		}
        return isbusy;
    }

    /// <summary>
    /// The common attack checks only OutOfControl, so it can fire while other commands run, and it
    /// has no cooldown.
    /// </summary>
    public void SpellCommonSkill() {
        if (PlayerManager.Instance.CurrentPlayer.OutOfControl)
            return;

        // Turns the hero toward the chosen monster before the hero-specific attack.
        PlayerManager.Instance.CurrentPlayer.faceBestMonster();
        switch (PlayerManager.Instance.CurrentPlayerType) {
            case PlayerType.WARRIOR:
                PlayerManager.Instance.CurrentPlayer.WarriorAttack();
                break;
            case PlayerType.WIZARD:
                PlayerManager.Instance.CurrentPlayer.WizardAttackCommon();
                break;
            case PlayerType.SUMMONER:
                PlayerManager.Instance.CurrentPlayer.SummonerAttack();
                break;
            case PlayerType.BOXER:
                PlayerManager.Instance.CurrentPlayer.BoxerAttack();
                break;
            default:
                break;
        }

        Utility.FinishGuide(GuideType.BtnCommonAttack);
    }

    public bool IsContinueCommonSkill {
        set;
        get;
    }

    /// <summary>
    /// Sets the hold flag, then fires one attack at once; ReleaseCommonSkill clears the flag.
    /// </summary>
    public void HoldCommonSkill() {
        IsContinueCommonSkill = true;
        SpellCommonSkill();
    }

    public void ReleaseCommonSkill() {
        IsContinueCommonSkill = false;
    }

    public void SpellSkill01() {
        // The guide step is marked done even when the busy or cooldown check then blocks the cast.
        Utility.FinishGuide(GuideType.BtnSkills);

        if (isBusyWithoutBeHit())
        {
			return;
        }
        int role = (int)PlayerManager.Instance.CurrentPlayerType;
        if (cdTimes[role, 0] > 0)
            return;

        switch (PlayerManager.Instance.CurrentPlayerType) {
            case PlayerType.WARRIOR:
                PlayerManager.Instance.CurrentPlayer.WarriorChongZhuang();
                break;
            case PlayerType.WIZARD:
                PlayerManager.Instance.CurrentPlayer.WizardAttackIcicle();
                break;
            case PlayerType.SUMMONER:
                PlayerManager.Instance.CurrentPlayer.SummonerPuppet();  
                break;
            case PlayerType.BOXER:
                PlayerManager.Instance.CurrentPlayer.BoxerHengSao();  
                break;
            default:
                break;
        }
        // Cooldown starts after the cast, for the hero that was current when the button was
        // pressed.
        cdTimes[role, 0] = DefaultCDTime; 
    }

    public void SpellSkill02() {
		// The wizard skips the busy check for this slot.
		if (isBusyWithoutBeHit() && PlayerManager.Instance.CurrentPlayerType != PlayerType.WIZARD)
        {
			return;
        }
        int role = (int)PlayerManager.Instance.CurrentPlayerType;
        if (cdTimes[role, 1] > 0)
            return;

        // Here the cooldown is set before the cast; the wizard branch sets it back to zero, so the
        // laser has no cooldown.
        cdTimes[role, 1] = DefaultCDTime; 

        switch (PlayerManager.Instance.CurrentPlayerType) {
            case PlayerType.WARRIOR:
                PlayerManager.Instance.CurrentPlayer.WarriorRotationAttack();
                break;
            case PlayerType.WIZARD:
                PlayerManager.Instance.CurrentPlayer.WizardAttackLaser();
                cdTimes[role, 1] = 0; 
                break;
            case PlayerType.SUMMONER:
                PlayerManager.Instance.CurrentPlayer.SummonerTrap();  
                break;
            case PlayerType.BOXER:
                PlayerManager.Instance.CurrentPlayer.BoxerKuaiQuan();  
                break;
            default:
                break;
        }
    }
    public void SpellSkill03() {
        if (isBusyWithoutBeHit())
        {
			return;
        }

        int role = (int)PlayerManager.Instance.CurrentPlayerType;
        if (cdTimes[role, 2] > 0)
            return;


        switch (PlayerManager.Instance.CurrentPlayerType) {
            case PlayerType.WARRIOR:
                PlayerManager.Instance.CurrentPlayer.WarriorParry();
                break;
            case PlayerType.WIZARD:
                PlayerManager.Instance.CurrentPlayer.WizardAttackThunder();
                break;
            case PlayerType.SUMMONER:
                PlayerManager.Instance.CurrentPlayer.SummonerBetray();   
                break;
            case PlayerType.BOXER:
                PlayerManager.Instance.CurrentPlayer.BoxerZhenDi();
                break;
            default:
                break;
        }

        // Cooldown starts after the cast, as in SpellSkill01.
        cdTimes[role, 2] = DefaultCDTime; 
    }

    public void SpellSkillSpecial() {
        Utility.FinishGuide(GuideType.UseBulletTime);

        BulletTimeSystem.Instance.Play();
    }

    public void ReColorLaserIcon(Color c) {
        IconSkill2.color = c;
    }

    public void DrinkHpBottle() {
        Utility.FinishGuide(GuideType.UseBloodBottle);
        Player player = PlayerManager.Instance.CurrentPlayer;
        if (player.IsDead())
            return;

        // Potion stock is a pooled amount, and a drink uses only what the hero is missing.
        // Example: MaxHp 100, CurrentHP 70 and stock 50 use 30, leaving 20.
        float stock = GameInfoManager.Instance.Infos.BloodBottle;
        if (stock > 0) {
            float missingHp = player.MaxHp - player.CurrentHP;
            // At full HP nothing is used and no sound plays.
            if (missingHp > 0) {
                float reduce = Mathf.Min(missingHp, stock);
                GameInfoManager.Instance.ReduceBloodBottle(reduce);
                player.AddHp(reduce);
                UpdateBottles();
                AudioManager.PlaySoundUI(Define.Sound_UI_HpBottle);
            }
        }
    }

    public void DrinkMpBottle() {
        Utility.FinishGuide(GuideType.UseManaBottle);

        Player player = PlayerManager.Instance.CurrentPlayer;
        if (player.IsDead())
            return;

        // Works like DrinkHpBottle, with mana and the mana stock.
        float stock = GameInfoManager.Instance.Infos.ManaBottle;
        if (stock > 0) {
            float missingMp = player.MaxMp - player.CurrentMP;
            if (missingMp > 0) {
                float reduce = Mathf.Min(missingMp, stock);
                GameInfoManager.Instance.ReduceManaBottle(reduce);
                player.AddMp(reduce);
                UpdateBottles();
                AudioManager.PlaySoundUI(Define.Sound_UI_MpBottle);
            }
        }
    }

    void UpdateBottles() {
        // Fill is stock over the maximum stock; the float casts keep the division from rounding
        // down to 0.
        hpBottle.fillAmount = (float)GameInfoManager.Instance.Infos.BloodBottle / (float)DynamicDefine.Max_BottleNum;
        UpdateBottle(hpLine, hpBottle);

        mpBottle.fillAmount = (float)GameInfoManager.Instance.Infos.ManaBottle / (float)DynamicDefine.Max_BottleNum;
        UpdateBottle(mpLine, mpBottle);
    }

    private void UpdateBottle(UISprite line, UISprite bottle)
    {
        // The surface line is shown only when the bottle is between 10% and 80% full.
        line.gameObject.SetActive(bottle.fillAmount < 0.8 && bottle.fillAmount > 0.1);

        Vector3 pos = line.transform.localPosition;
        // Moves the line down from the bottle's origin by the empty fraction of its height, so it
        // marks the liquid level.
        pos.y = bottle.transform.localPosition.y - bottle.height * (1 - bottle.fillAmount);
        line.transform.localPosition = pos;

        // Width is 30 at empty or full and 45 at half full. Example: fill 0.3 gives (0.5 - 0.2) *
        // 30 + 30 = 39.
        line.width = Convert.ToInt32((0.5 - Math.Abs(bottle.fillAmount - 0.5)) * 30 + 30);
    }

    private void UpdateSkillIcons() {
        // The hero type's int value picks the entry in each sprite-name array.
        int index = (int)PlayerManager.Instance.CurrentPlayerType;

        IconSkillCommon.spriteName = skillCommonName[index];
        IconSkill1.spriteName = skill1[index];
        IconSkill2.spriteName = skill2[index];
        IconSkill3.spriteName = skill3[index];
    }

    private void UpdateCooldDown() {
        // Every hero's timers run down each frame, including heroes not on screen.
        for (int i = 0; i < Define.MaxPlayerType; ++i) {
            for (int j = 0; j < 3; ++j) {
                if (cdTimes[i, j] > 0)
                    cdTimes[i, j] -= Time.deltaTime;
            }
        }


        int role = (int)PlayerManager.Instance.CurrentPlayerType;
        // Only the current hero's overlays are drawn; fill is time left over DefaultCDTime, so 1.5
        // s left gives 0.5, and the overlay hides at zero.
        bool enable = cdTimes[role, 0] > 0;
        if (enable)
            CdSkill1.fillAmount = cdTimes[role, 0] / DefaultCDTime;
        CdSkill1.gameObject.SetActive(enable);

        enable = cdTimes[role, 1] > 0;
        if (enable)
            CdSkill2.fillAmount = cdTimes[role, 1] / DefaultCDTime;
        CdSkill2.gameObject.SetActive(enable);

        enable = cdTimes[role, 2] > 0;
        if (enable)
            CdSkill3.fillAmount = cdTimes[role, 2] / DefaultCDTime;
        CdSkill3.gameObject.SetActive(enable);
    }

    void UpdateSpecialSkill() {
        // 15 energy fills the bar; a larger value gives a fill above 1.
        spriteSpecialSkill.fillAmount = BulletTimeSystem.Instance.TimeEnergy / Define.BulletTimeMaxEnergy;
    }

    string showText = string.Empty;

    /// <summary>
    /// Starts a 10-second countdown; the localized text is a format string taking the seconds left.
    /// </summary>
    internal void CountDownFinish() {
        showText = Utility.I18NText("Msg_010");
        timeLimit = Define.GameEndCountDown;
        countDown.gameObject.SetActive(true);
    }

    void UpdateCountDown() {
        if (timeLimit > 0) {
            // Adding 1 before truncating rounds up, so 9.3 s left shows 10 and the label never
            // shows 0.
            countDown.text = string.Format(showText, (int)(timeLimit + 1f));
            timeLimit -= Time.deltaTime;

            // Runs only once, in the frame where the timer crosses zero, because timeLimit is then
            // no longer positive.
            if (timeLimit <= 0) {
                UIManager.ShowEndGameUI(true);
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_DESTROY_BONUS);
                countDown.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Zeroing the timer stops UpdateCountDown without showing the end screen.
    /// </summary>
    void ReSetCountDown() {
        timeLimit = 0;
        countDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pausing goes through GameInfoManager, so showing the panel and stopping the game always
    /// happen together.
    /// </summary>
    public void ShowPauseUI() {
        GameInfoManager.Instance.PauseGame();
        PauseUI.SetActive(true);
    }

    /// <summary>
    /// OnEnable also calls this, so the game is resumed each time the HUD appears.
    /// </summary>
    public void ClosePauseUI() {
        GameInfoManager.Instance.ResumeGame();
        PauseUI.SetActive(false);
    }

    /// <summary>
    /// Pushes the exit event first, then clears the level, heroes, monsters and bullet time, and
    /// returns to the menus before saving.
    /// </summary>
    public void Exit() {
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_EXIT_LEVEL);

        LevelManager.Instance.ClearLevelCfg();
        PlayerManager.Instance.ClearCurrentPlayer();
        MonsterGenerator.Instance.Clear();
        BulletTimeSystem.Instance.Stop();

        UIManager.ShowAllMenuUI();
        GameInfoManager.Instance.SaveGameInfo();
    }

    private void UpdateSoundBtns() {
        EnableSound(AudioManager.IsEnableSound());
        EnableMusic(AudioManager.IsEnableMusic());
    }

    public void ToggleSound() {
        AudioManager.ToggleSound();
        UpdateSoundBtns();
    }

    public void ToggleMusic() {
        AudioManager.ToggleMusic();
        UpdateSoundBtns();
    }

    private void EnableSound(bool enable) {
        // White marks the setting on, black marks it off.
        btnSound.color = enable ? Color.white : Color.black;
    }

    private void EnableMusic(bool enable) {
        btnMusic.color = enable ? Color.white : Color.black;
    }

    private void ShowSceneName() {
        SceneName.gameObject.SetActive(true);
        string text = LoadScene.Instance.currentSceneCfg.name;
        text = Utility.I18NText(text);
        SceneName.text = text;
        // Alpha goes back to 1 because the last fade-out left it at 0.
        SceneName.alpha = 1f;
        // Starts stretched 50 times wide and shrinks to normal size over 0.2 s.
        SceneName.transform.localScale = new Vector3(50f, 1f, 1f);
        TweenScale scaleIn = TweenScale.Begin(SceneName.gameObject, 0.2f, Vector3.one);
        scaleIn.delay = 0f;
        // The fade-out is added as a one-shot callback, so re-showing the name does not stack
        // callbacks.
        EventDelegate.Add(scaleIn.onFinished, SceneNameFadeOut, true);
    }

    public void SceneNameFadeOut()
    {
        // Holds the name for 2 s, then fades it out over 1 s.
        TweenAlpha fadeOut = TweenAlpha.Begin(SceneName.gameObject, 1f, 0f);
        fadeOut.delay = 2f;
    }
}
