/*
 * Shows a role's HP, MP and experience bars, its level and its head icon. The display is refreshed
 * when UpdateRoleInfo supplies a new attribute set and whenever the GE_UPDATE_ROLE event fires.
 * While refreshing, it also requests gameplay guides when HP or MP fall below fixed fractions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RoleState : MonoBehaviour {
    public UIProgressBar hpBar;
    public UIProgressBar mpBar;
    public UIProgressBar expBar;
    public UILabel lv;
    public UISprite icon;

    #region Sprite
    private PlayerType playerType;
    private PlayerAttribute attr;

    #endregion

	// Use this for initialization
	void Start () 
    {
        RegEvents();
	}

    #region Event Register
    void RegEvents()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_UPDATE_ROLE, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_UPDATE_ROLE)
        {
            UpdateUI();
        }
    }
    #endregion

    #region Update UI Logic
    void UpdateUI()
    {
        // Nothing is drawn until UpdateRoleInfo has supplied attributes, so a GE_UPDATE_ROLE event
        // that arrives earlier is ignored.
        if (attr == null)
        {
            return;
        }
        if (hpBar != null)
        {
            hpBar.value = attr.CurrentHP / attr.HP;
            // The thresholds are checked independently, so lower HP requests more guides. At 0.25
            // all three are requested; at 0.6 only the blood bottle guide is.
            if (hpBar.value < 0.8f)
            {
                Utility.NeedGuide(GuideType.UseBloodBottle);
            }
            // The bullet-time guide is skipped while the current player is out of control.
            if (hpBar.value < 0.5f && !PlayerManager.Instance.CurrentPlayer.OutOfControl)
            {
                Utility.NeedGuide(GuideType.UseBulletTime);
            }
            if (hpBar.value < 0.3f)
            {
                Utility.NeedGuide(GuideType.ChangeRole);
            }
        }
        if (mpBar != null)
        {
            mpBar.value = attr.CurrentMP / attr.MP;
            if (mpBar.value < 0.7f)
            {
                Utility.NeedGuide(GuideType.UseManaBottle);
            }
        }
        if (expBar != null)
        {
            // Both values are cast to float so the fraction is not truncated to 0 by integer
            // division. For example, 50 of 200 gives 0.25.
            expBar.value = (float)attr.CurrentExp / (float)attr.MaxExp;
        }
        if (lv != null)
        {
            lv.text = attr.Level.ToString();
        }
        if (icon != null)
        {
            icon.spriteName = GetPlayerHeadIcon();
        }
    }
    string GetPlayerHeadIcon()
    {
        // Any type not listed falls back to the warrior sprite name.
        string result = "zhanshi";
        switch (playerType)
        {
            case PlayerType.WARRIOR:
                result = "zhanshi";
                break;
            case PlayerType.WIZARD:
                result = "fashi";
                break;
            case PlayerType.SUMMONER:
                result = "zhaohuan";
                break;
            case PlayerType.BOXER:
                result = "quanshi";
                break;
            default:
                break;
        }
        return result;
    }
    #endregion

    public void UpdateRoleInfo(PlayerAttribute pAttribute , PlayerType pType)
    {
        attr = pAttribute;
        playerType = pType;
        UpdateUI();
    }
}
