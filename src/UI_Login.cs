/*
 * Runs the title screen. On Awake it loads an existing save. While enabled, it keeps the "Landed"
 * scene loaded and shows either Load and Restart or New depending on whether a save exists. Start
 * syncs the sound and music button tints, restores the stored language and starts the UI music.
 * The hero Show*Desc methods record the previous and current hero type, fill the description
 * panel, and toggle it together with an idle animation and a shared selection particle. A separate
 * tween chain slides four labels in one after another and slides them out five seconds later.
 * Starting or loading a game runs through a UIPassing transition before the top and level UIs
 * appear.
 */
using UnityEngine;

public class UI_Login : MonoBehaviour
{
	private const float fadeInSpeed = 0.5f;

	private const float fadeOutSpeed = 0.2f;

	private const string langKey = "LastLanguage";

	public static UI_Login Instance;

	public UISprite btnSound;

	public UISprite btnMusic;

	public GameObject btnLoadGame;

	public GameObject btnNewGame;

	public GameObject btnReStart;

	public UILabel desc1;

	public UILabel desc2;

	public UISprite skillIcon1;

	public UILabel desc3;

	public UISprite skillIcon2;

	public UILabel desc4;

	public UISprite skillIcon3;

	public UISprite headIcon;

	/// <summary>
	/// The previous selection; comparing it with pType tells a reselection of the same hero apart
	/// from a switch to another.
	/// </summary>
	private PlayerType lPType;

	private PlayerType pType;

	private Player currPlayer;

	public GameObject UIRoleTips;

	/// <summary>
	/// True from StartFadeIn until StartFadeOut.
	/// </summary>
	private bool isFadeIn;

	/// <summary>
	/// Zero means no automatic slide-out is pending; otherwise it holds a realtime deadline.
	/// </summary>
	private float autoFadeOutTime;

	/// <summary>
	/// Set when a different hero is picked while the labels are in, so FinisTweenOut replays the
	/// slide-in for the new hero.
	/// </summary>
	private bool needFadeIn;

	/// <summary>
	/// Fetched on first use and then moved between heroes, so only one selection effect exists.
	/// </summary>
	private GameObject selectParticle;

	public UISprite CurrentLanguageIcon;

	private SystemLanguage language;

	public GameObject LangListGo;

	private bool isShowLangList;

	public GameObject SettingButtons;

	private bool isShowSettingBtns;

	private void Awake()
	{
		Instance = this;
		if (GameInfoManager.Instance.CheckSaveExist())
		{
			LoadData();
		}
	}

	private void Start()
	{
		UpdateSoundBtns();
		InitDefaultLanguage();
		HideSetting();
		Utility.NeedGuide(GuideType.RoleDesc01);
		AudioManager.PlayMusicUI(Define.Sound_UI_BG);
	}

	private void Update()
	{
		UpdateAutoFadeOut();
	}

	private void UpdateSoundBtns()
	{
		EnableSound(AudioManager.IsEnableSound());
		EnableMusic(AudioManager.IsEnableMusic());
	}

	public void ToggleSound()
	{
		AudioManager.ToggleSound();
		UpdateSoundBtns();
	}

	public void ToggleMusic()
	{
		AudioManager.ToggleMusic();
		UpdateSoundBtns();
	}

	private void EnableSound(bool enable)
	{
		// Disabled shows black and enabled shows white.
		btnSound.color = ((!enable) ? Color.black : Color.white);
	}

	private void EnableMusic(bool enable)
	{
		btnMusic.color = ((!enable) ? Color.black : Color.white);
	}

	private void OnEnable()
	{
		// The scene stays loaded only while this UI is enabled; OnDisable unloads it.
		LoadScene.Instance.LoadSceneByName("Landed");
		CheckShowBtns();
	}

	private void OnDisable()
	{
		LoadScene.Instance.UnLoadScene("Landed");
	}

	private void CheckShowBtns()
	{
		if (GameInfoManager.Instance.CheckSaveExist())
		{
			btnLoadGame.SetActive(true);
			btnNewGame.SetActive(false);
			btnReStart.SetActive(true);
		}
		else
		{
			btnLoadGame.SetActive(false);
			btnNewGame.SetActive(true);
			btnReStart.SetActive(false);
		}
	}

	private void EnterMainUI()
	{
		UIManager.HideGameInfo();
		// StartEnterMainUI is passed as the callback, so the login UI is hidden only when
		// UIPassing invokes it.
		UIPassing.Inst.Show(StartEnterMainUI);
	}

	private void StartEnterMainUI()
	{
		UIManager.HideLoginUI();
		UIManager.ShowTop();
		UIManager.ShowLevel();
	}

	public void LoadGame()
	{
		EnterMainUI();
	}

	private void LoadData()
	{
		if (GameInfoManager.Instance.CheckSaveExist())
		{
			GameInfoManager.Instance.LoadGameInfo();
			PlayerManager.Instance.LoadPlayerInfo();
		}
	}

	public void NewGame()
	{
		// The order matters: the new game state is created first, player info is then loaded from
		// it, and GE_GAME_INITIAL is pushed before leaving the screen.
		GameInfoManager.Instance.StartNewGame();
		PlayerManager.Instance.LoadPlayerInfo();
		CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_GAME_INITIAL);
		EnterMainUI();
	}

	public void ReStart()
	{
		// Restart goes through the same path as a new game, so StartNewGame replaces the existing
		// progress.
		NewGame();
	}

	public void ResetGuide()
	{
		GameInfoManager.Instance.ResetGuide();
	}

	public void ShowWarriorDesc(Player p)
	{
		// The previous type must be saved before pType is overwritten, or ToggleUIRoleTips could
		// not detect a switch.
		lPType = pType;
		pType = PlayerType.WARRIOR;
		currPlayer = p;
		ToggleUIRoleTips();
	}

	internal void ShowBoxerDesc(Player p)
	{
		lPType = pType;
		pType = PlayerType.BOXER;
		currPlayer = p;
		ToggleUIRoleTips();
	}

	internal void ShowWizardDesc(Player p)
	{
		lPType = pType;
		pType = PlayerType.WIZARD;
		currPlayer = p;
		ToggleUIRoleTips();
	}

	internal void ShowSummonerDesc(Player p)
	{
		lPType = pType;
		pType = PlayerType.SUMMONER;
		currPlayer = p;
		ToggleUIRoleTips();
	}

	private void ToggleUIRoleTips()
	{
		// The text is refreshed first, so it is correct in either branch. Clicking the warrior
		// twice shows and then hides the panel. Clicking the warrior and then the wizard keeps it
		// shown with the wizard text.
		ChangeDesc();
		if (!UIRoleTips.activeSelf || lPType != pType)
		{
			UIRoleTips.SetActive(true);
			currPlayer.MyAnimator.CrossFade("XiuXian", 0.3f, 0, 0f);
			ShowSelectLight(currPlayer.transform);
		}
		else
		{
			UIRoleTips.SetActive(false);
			HideSelectLight();
		}
	}

	private void ChangeDesc()
	{
		// Any other PlayerType leaves the labels and icons unchanged.
		switch (pType)
		{
		case PlayerType.WARRIOR:
			desc1.text = Utility.I18NText("RoleDesc_Warrior1");
			desc2.text = Utility.I18NText("RoleDesc_Warrior2");
			desc3.text = Utility.I18NText("RoleDesc_Warrior3");
			desc4.text = Utility.I18NText("RoleDesc_Warrior4");
			skillIcon1.spriteName = Utility.I18NText("RoleDesc_WarriorSkillIcon1");
			skillIcon2.spriteName = Utility.I18NText("RoleDesc_WarriorSkillIcon2");
			skillIcon3.spriteName = Utility.I18NText("RoleDesc_WarriorSkillIcon3");
			headIcon.spriteName = "touxiang3";
			break;
		case PlayerType.WIZARD:
			desc1.text = Utility.I18NText("RoleDesc_Wizard1");
			desc2.text = Utility.I18NText("RoleDesc_Wizard2");
			desc3.text = Utility.I18NText("RoleDesc_Wizard3");
			desc4.text = Utility.I18NText("RoleDesc_Wizard4");
			skillIcon1.spriteName = Utility.I18NText("RoleDesc_WizardSkillIcon1");
			skillIcon2.spriteName = Utility.I18NText("RoleDesc_WizardSkillIcon2");
			skillIcon3.spriteName = Utility.I18NText("RoleDesc_WizardSkillIcon3");
			headIcon.spriteName = "touxiang4";
			break;
		case PlayerType.SUMMONER:
			desc1.text = Utility.I18NText("RoleDesc_Summoner1");
			desc2.text = Utility.I18NText("RoleDesc_Summoner2");
			desc3.text = Utility.I18NText("RoleDesc_Summoner3");
			desc4.text = Utility.I18NText("RoleDesc_Summoner4");
			skillIcon1.spriteName = Utility.I18NText("RoleDesc_SummonerSkillIcon1");
			skillIcon2.spriteName = Utility.I18NText("RoleDesc_SummonerSkillIcon2");
			skillIcon3.spriteName = Utility.I18NText("RoleDesc_SummonerSkillIcon3");
			headIcon.spriteName = "touxiang2";
			break;
		case PlayerType.BOXER:
			desc1.text = Utility.I18NText("RoleDesc_Boxer1");
			desc2.text = Utility.I18NText("RoleDesc_Boxer2");
			desc3.text = Utility.I18NText("RoleDesc_Boxer3");
			desc4.text = Utility.I18NText("RoleDesc_Boxer4");
			skillIcon1.spriteName = Utility.I18NText("RoleDesc_BoxerSkillIcon1");
			skillIcon2.spriteName = Utility.I18NText("RoleDesc_BoxerSkillIcon2");
			skillIcon3.spriteName = Utility.I18NText("RoleDesc_BoxerSkillIcon3");
			headIcon.spriteName = "touxiang1";
			break;
		}
	}

	private void CheckFadeState()
	{
		if (isFadeIn)
		{
			// A hero switch while the labels are in marks a replay; the labels always slide out
			// first.
			if (lPType != pType)
			{
				needFadeIn = true;
			}
			StartFadeOut();
		}
		else
		{
			StartFadeIn();
		}
	}

	private void StartFadeIn()
	{
		isFadeIn = true;
		ChangeDesc();
		desc1.gameObject.SetActive(true);
		desc2.gameObject.SetActive(false);
		desc3.gameObject.SetActive(false);
		desc4.gameObject.SetActive(false);
		currPlayer.MyAnimator.CrossFade("XiuXian", 0.3f, 0, 0f);
		ShowSelectLight(currPlayer.transform);
		// Each tween's callback starts the next: desc1, FadeIn2, FadeIn3, FadeIn4, then
		// FinisTweenIn, at 0.5 s each. The start x is half the screen width, e.g. 640 on a
		// 1280-wide screen.
		TweenDesc(desc1.gameObject, new Vector3(Screen.width / 2, 222f, 0f), new Vector3(-350f, 222f, 0f), fadeInSpeed, FadeIn2);
		Utility.FinishGuide(GuideType.RoleDesc01);
		Utility.NeedGuide(GuideType.LoginBtns);
	}

	public void FadeIn2()
	{
		desc2.gameObject.SetActive(true);
		TweenDesc(desc2.gameObject, new Vector3(Screen.width / 2, 158f, 0f), new Vector3(-250f, 150f, 0f), fadeInSpeed, FadeIn3);
	}

	public void FadeIn3()
	{
		desc3.gameObject.SetActive(true);
		TweenDesc(desc3.gameObject, new Vector3(Screen.width / 2, 116f, 0f), new Vector3(-200f, 100f, 0f), fadeInSpeed, FadeIn4);
	}

	public void FadeIn4()
	{
		desc4.gameObject.SetActive(true);
		TweenDesc(desc4.gameObject, new Vector3(Screen.width / 2, 74f, 0f), new Vector3(-150f, 50f, 0f), fadeInSpeed, FinisTweenIn);
	}

	public void FinisTweenIn()
	{
		// The labels stay visible for five seconds after the last one arrives.
		autoFadeOutTime = Time.realtimeSinceStartup + 5f;
	}

	private void UpdateAutoFadeOut()
	{
		// Fires only when a deadline is set, the labels are in and time has passed. StartFadeOut
		// clears both, so it fires once.
		if (autoFadeOutTime > 0f && isFadeIn && Time.realtimeSinceStartup > autoFadeOutTime)
		{
			StartFadeOut();
		}
	}

	public void StartFadeOut()
	{
		isFadeIn = false;
		autoFadeOutTime = 0f;
		// The end x lies past the left edge by twice the label width, computed in integers before
		// the cast: with 1280 and 200, that is -640 - 400 = -1040.
		TweenDesc(desc1.gameObject, new Vector3(-300f, 222f, 0f), new Vector3((float)(-Screen.width / 2 - desc1.width * 2), 222f, 0f), fadeOutSpeed, FadeOut2);
	}

	public void FadeOut2()
	{
		TweenDesc(desc2.gameObject, new Vector3(-250f, 158f, 0f), new Vector3((float)(-Screen.width / 2 - desc2.width * 2), 158f, 0f), fadeOutSpeed, FadeOut3);
	}

	public void FadeOut3()
	{
		TweenDesc(desc3.gameObject, new Vector3(-200f, 116f, 0f), new Vector3((float)(-Screen.width / 2 - desc3.width * 2), 116f, 0f), fadeOutSpeed, FadeOut4);
	}

	public void FadeOut4()
	{
		TweenDesc(desc4.gameObject, new Vector3(-150f, 74f, 0f), new Vector3((float)(-Screen.width / 2 - desc4.width * 2), 74f, 0f), fadeOutSpeed, FinisTweenOut);
	}

	public void FinisTweenOut()
	{
		HideSelectLight();
		if (needFadeIn)
		{
			StartFadeIn();
			needFadeIn = false;
		}
	}

	private void ShowSelectLight(Transform parent)
	{
		if (selectParticle == null)
		{
			selectParticle = GameGoManager.Instance.GetParticleByName("States/SelectRoleLight");
		}
		// Parenting to the hero with zeroed local values puts the effect at the hero's origin.
		selectParticle.transform.parent = parent;
		selectParticle.transform.localPosition = Vector3.zero;
		selectParticle.transform.localRotation = Quaternion.identity;
		selectParticle.transform.localScale = Vector3.one;
		selectParticle.SetActive(true);
	}

	private void HideSelectLight()
	{
		if (selectParticle != null)
		{
			selectParticle.SetActive(false);
		}
	}

	private void TweenDesc(GameObject go, Vector3 from, Vector3 to, float tweenSpeed, EventDelegate.Callback callBack)
	{
		TweenPosition tweenPosition = go.GetComponent<TweenPosition>();
		// Reset then PlayForward restarts the tween from 'from'. Passing true to EventDelegate.Add
		// makes the callback one-shot, so reused tweens do not pile up stale callbacks. Each label
		// needs a TweenPosition component.
		tweenPosition.Reset();
		tweenPosition.from = from;
		tweenPosition.to = to;
		tweenPosition.duration = tweenSpeed;
		tweenPosition.PlayForward();
		EventDelegate.Add(tweenPosition.onFinished, callBack, true);
	}

	private void InitDefaultLanguage()
	{
		// The system language is the default and a stored choice overrides it. UpdateGameLanguage
		// writes the choice back at once.
		language = Application.systemLanguage;
		if (PlayerPrefs.HasKey(langKey))
		{
			language = (SystemLanguage)PlayerPrefs.GetInt(langKey);
		}
		UpdateGameLanguage(language);
	}

	private void UpdateGameLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetInt(langKey, (int)language);
		// Both the icon sprite and the Localization language use the enum name, e.g. "English".
		CurrentLanguageIcon.spriteName = language.ToString();
		Localization.instance.currentLanguage = language.ToString();
	}

	public void ToggleLangList()
	{
		// Show and hide set the flag themselves, so calling them directly keeps it in step.
		isShowLangList = !isShowLangList;
		if (isShowLangList)
		{
			ShowLangList();
		}
		else
		{
			HideLangList();
		}
	}

	private void HideLangList()
	{
		isShowLangList = false;
		LangListGo.SetActive(isShowLangList);
	}

	private void ShowLangList()
	{
		isShowLangList = true;
		LangListGo.SetActive(isShowLangList);
	}

	public void SetlanguageCN()
	{
		language = SystemLanguage.Chinese;
		UpdateGameLanguage(language);
		HideLangList();
	}

	public void SetLanguageEN()
	{
		language = SystemLanguage.English;
		UpdateGameLanguage(language);
		HideLangList();
	}

	public void ToggleSetting()
	{
		isShowSettingBtns = !isShowSettingBtns;
		if (isShowSettingBtns)
		{
			ShowSetting();
		}
		else
		{
			HideSetting();
		}
	}

	private void HideSetting()
	{
		isShowSettingBtns = false;
		SettingButtons.SetActive(isShowSettingBtns);
	}

	private void ShowSetting()
	{
		isShowSettingBtns = true;
		SettingButtons.SetActive(isShowSettingBtns);
		// Opening the settings also closes the language list.
		HideLangList();
	}

	public void ShowGameInfo()
	{
		// The settings buttons are hidden before the game info UI opens.
		HideSetting();
		UIManager.ShowGameInfo();
	}
}
