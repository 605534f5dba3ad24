/*
 * Role panel that shows one of four roles at a time: its stats, icons for its four equipment
 * slots, and a 3D model drawn by an offscreen camera into a render texture. playerType selects the
 * role; UpdatePlayerAttr maps it to the matching attribute set from GameInfoManager's infos, and
 * ChangePlayer then rebuilds the model. When an item is compared, the panel switches to the role
 * the item fits and rebuilds the model wearing the preview. Each stat label is then rewritten as
 * the current value plus a colored difference. Equipping or unloading goes through the attribute
 * set, saves the game and pushes a bag update event.
 */
using UnityEngine;

public class UI_RoleView : MonoBehaviour {
	public static UI_RoleView Instance;
    private GameBaseInfo infos;

    #region Attribute
    public UILabel pType;
    public UILabel level;
    public UILabel hp;
    public UILabel mp;
    public UILabel phyAttack;
    public UILabel phyDef;
    public UILabel magAttack;
    public UILabel magDef;
    public UILabel attackSpeed; //攻速
    public UILabel miss; //miss
    public UILabel criticalHit; //暴击率
    public UILabel criticalNum;//暴击次数
    public UILabel stun; //眩晕状态的几率
    public UILabel fear; //恐惧状态的几率
    public UILabel slow;// 减速状态的几率
    public UILabel burning; //灼烧状态的几率

    #endregion

    #region Equipments
    /// <summary>
    /// Carousel position 0 to 3 used by the arrow buttons. OnEnable resets it to 0, and the Show
    /// methods leave it unchanged.
    /// </summary>
    private int roleIndex;
    public UISprite iconWeapon;
    public UISprite iconClothes;
    public UISprite iconRing;
    public UISprite iconNecklace;
    #endregion

    #region Model View
    private PlayerType playerType;
    private Player CurrentPlayer;
    public PlayerAttribute pAttr;

    public Transform modelOriginalRoot1;
    public Transform modelOriginalRoot2;
    public Camera modelCam;
    public UITexture modelView;


    /// <summary>
    /// Holder created once in InitModelParent at (1000,1000,0), to which modelOriginalRoot1 is
    /// reparented. It is shown and hidden with this panel and destroyed with it.
    /// </summary>
    private GameObject modelParent;
    #endregion

    void Awake()
    {
        Instance = this;
        InitModelParent();
    }

	// Use this for initialization
	void Start () 
    {
        infos = GameInfoManager.Instance.Infos;
        ShowWarrior();
	}

    /// <summary>
    /// The first enable runs before Start, while infos is still null, so ShowWarrior's ChangePlayer
    /// returns early and Start draws the warrior instead. Later enables reset the panel to the
    /// warrior.
    /// </summary>
    void OnEnable()
    {
        if (modelParent != null)
        {
            modelParent.SetActive(true);
            roleIndex = 0;
            ShowWarrior();
        }
    }

    void OnDisable()
    {
        if (modelParent != null)
        {
            modelParent.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (modelParent != null)
        {
            Destroy(modelParent);
        }
        // The render texture was created in InitModelParent and is destroyed here along with the
        // model holder.
        Destroy(modelCam.targetTexture);
    }

    /// <summary>
    /// activeSelf reads only this object's own flag, not whether its parents are active.
    /// </summary>
    public bool IsEnable()
    {
        return this.gameObject.activeSelf;
    }

    #region UpdateProperties
	public void UpdateAttribute()
	{
		pType.text = GetTypeName();
		level.text = pAttr.Level.ToString();
        hp.text = pAttr.HP.ToString();
        mp.text = pAttr.MP.ToString();
        phyAttack.text = pAttr.PhysicsAttackMax.ToString("0.");
        phyDef.text = pAttr.PhysicsDefence.ToString("0.");
        magAttack.text = pAttr.MagicAttackMax.ToString("0.");
        magDef.text = pAttr.MagicDefence.ToString("0.");
        attackSpeed.text = pAttr.HitRate.ToString("0.00");
        miss.text = pAttr.MissRate.ToString("0.00");
        criticalHit.text = pAttr.CriticalHitRate.ToString("0.00");
        criticalNum.text = pAttr.CriticalHitTimes.ToString("0.00");

        fear.text = pAttr.Fear.ToString();
        stun.text = pAttr.Stun.ToString();
        slow.text = pAttr.Slow.ToString();
        burning.text = pAttr.Burning.ToString();
	}

    /// <summary>
    /// Picks the item worn in the same slot as the preview; items of any other type leave the
    /// labels unchanged. UpdateAttribute first rewrites every label to the current value, and each
    /// ShowCompareAttr then adds the difference to that number. An empty slot counts as 0 for each
    /// stat.
    /// </summary>
    void UpdateCompareAttr(Equipment equip)
    {
        Equipment oldEquip = null;
        switch (equip.IType)
        {
            case ItemType.Clothes:
                oldEquip = pAttr.Clothes;
                break;
            case ItemType.Weapon:
                oldEquip = pAttr.Weapon;
                break;
            case ItemType.Necklace:
                oldEquip = pAttr.Necklace;
                break;
            case ItemType.Ring:
                oldEquip = pAttr.Ring;
                break;
            default:
                return;
        }
        UpdateAttribute();
        ShowCompareAttr(hp, oldEquip == null ? 0 : oldEquip.Hp, equip.Hp);
        ShowCompareAttr(mp, oldEquip == null ? 0 : oldEquip.Mp, equip.Mp);
        ShowCompareAttr(phyAttack, oldEquip == null ? 0 : oldEquip.GetPhyAttackMax(), equip.GetPhyAttackMax());
        ShowCompareAttr(phyDef, oldEquip == null ? 0 : oldEquip.GetPhyDefence(), equip.GetPhyDefence());
        ShowCompareAttr(magAttack, oldEquip == null ? 0 : oldEquip.GetMagAttackMax(), equip.GetMagAttackMax());
        ShowCompareAttr(magDef, oldEquip == null ? 0 : oldEquip.GetMagDefence(), equip.GetMagDefence());
        ShowCompareAttr(attackSpeed, oldEquip == null ? 0 : oldEquip.HitRate, equip.HitRate);    //攻速
        ShowCompareAttr(miss, oldEquip == null ? 0 : oldEquip.MissRate, equip.MissRate);    //miss
        ShowCompareAttr(criticalHit, oldEquip == null ? 0 : oldEquip.CriHitRate, equip.CriHitRate);     //暴击率

        ShowCompareAttr(fear, oldEquip == null? 0 : oldEquip.Fear, equip.Fear);
        ShowCompareAttr(stun, oldEquip == null ? 0 : oldEquip.Stun, equip.Stun);
        ShowCompareAttr(slow, oldEquip == null ? 0 : oldEquip.Slow, equip.Slow);
        ShowCompareAttr(burning, oldEquip == null ? 0 : oldEquip.Burning, equip.Burning);
    }

    /// <summary>
    /// Parses the label as a plain number, so the label must hold only the value UpdateAttribute
    /// just wrote. For example, label "120" with old 10 and new 25 gives "135[00FF00] (+15)". Old
    /// 25 and new 10 gives "105[FF0000] (-15)", with the minus sign coming from change itself.
    /// </summary>
    void ShowCompareAttr(UILabel label, int oldAttr, int newAttr)
    {
		int change = newAttr - oldAttr;
        label.text = (System.Convert.ToInt32(label.text) + change).ToString();
        if (change != 0)
		{
			label.text += change > 0 ? "[00FF00] (+" : "[FF0000] (";
			label.text += change + ")";
		}
    }
    /// <summary>
    /// Float version: the sum is written with two decimals, and differences of 0.001 or less in
    /// size are not shown. For example, "1.20" plus 0.35 gives "1.55[00FF00] (+0.35)".
    /// </summary>
    void ShowCompareAttr(UILabel label, float oldAttr, float newAttr)
    {
        float change = newAttr - oldAttr;
        label.text = (System.Convert.ToSingle(label.text) + change).ToString("0.00");
        if (Mathf.Abs(change) > 0.001f)
        {
            label.text += change > 0 ? "[00FF00] (+" : "[FF0000] (";
            label.text += change.ToString("0.00") + ")";
        }
    }

    string GetTypeName()
    {
        // Unknown types give an empty name.
        string result = string.Empty;
        switch (playerType)
        {
            case PlayerType.WARRIOR:
                result = Localization.instance.Get("TypeNameWarrior");
                break;
            case PlayerType.WIZARD:
                result= Localization.instance.Get("TypeNameWizard");
                break;
            case PlayerType.SUMMONER:
                result = Localization.instance.Get("TypeNameSummoner");
                break;
            case PlayerType.BOXER:
                result = Localization.instance.Get("TypeNameBoxer");
                break;
            default:
                break;
        }
		return result;
    }
    
    #endregion

    #region ShowCompareModel
    /// <summary>
    /// ShowCompareModel must run first. It switches playerType to the role the item fits and
    /// reloads pAttr, so the difference is taken against that role's worn items.
    /// </summary>
    public void CompareEquipment(Equipment equip)
    {
		ShowCompareModel(equip);
        UpdateCompareAttr(equip);
    }
    #endregion

    private void TurnOffLastSetItem()
    {
        UI_Bag.Instance.ResetLastItem();
    }

    /// <summary>
    /// Leaves preview mode by rebuilding the current role's model without the preview item and
    /// rewriting the labels.
    /// </summary>
    public void DisableCompare()
    {
        ChangePlayer();
        UpdateAttribute();
    }

    #region Load Equip
    internal void EquipToRole(Item item)
    {
        // Items that are not Equipment, and calls made before pAttr is set, do nothing.
        Equipment equip = item as Equipment;
        if(equip != null && pAttr != null)
        {
            pAttr.ChangeEquip(equip);
            // The change is saved before the panel refreshes its labels and icons.
            GameInfoManager.Instance.SaveGameInfo();
            UpdatePlayerAttr();
            UpdateRoleEquipments();
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);
        }
    }

    public void UnLoadEquip(Equipment equip )
    {
        if(equip != null && pAttr != null)
        {
            pAttr.UnLoadEquip(equip);
            GameInfoManager.Instance.SaveGameInfo();
            UpdatePlayerAttr();
            UpdateRoleEquipments();
            // Unloading also rebuilds the model through ChangePlayer, so the model is redrawn from
            // the updated attributes.
            ChangePlayer();
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_UPDATE_BAG);
        }
    }
    #endregion

    #region Role Change

    public void ChangeRole()
    {
        // Indexes outside 0 to 3 leave the shown role unchanged.
        switch (roleIndex)
        {
             case 0:
                ShowWarrior();
                break;
            case 1:
                ShowWizard();
                break;
            case 2:
                ShowSummoner();
                break;
            case 3:
                ShowBoxer();
                break;
            default:
                break;
        }
    }

    public void ChangeRoleLeft()
    {
        // Stepping left from 0 wraps to 3, the boxer.
        roleIndex--;
        if(roleIndex < 0)
        {
            roleIndex = 3;
        }
        ChangeRole();
    }

    public void ChangeRoleRight()
    {
        roleIndex++;
        // Stepping right wraps to 0 once the index reaches Define.MaxPlayerType.
        if(roleIndex >= Define.MaxPlayerType)
        {
            roleIndex = 0;
        }
        ChangeRole();
    }

    private void UpdateRoleEquipments()
    {
        if (pAttr == null)
        {
            return;
        }
        UpdateEquipSprite(pAttr.Clothes, iconClothes);
        UpdateEquipSprite(pAttr.Weapon, iconWeapon);
        UpdateEquipSprite(pAttr.Ring, iconRing);
        UpdateEquipSprite(pAttr.Necklace, iconNecklace);
        // Worn clothes with at least one slot request the stone-setting guide.
        if(pAttr.Clothes !=null && pAttr.Clothes.GetSlotNum() > 0  )
        {
            Utility.NeedGuide(GuideType.SetStoneSelectItem);
        }
    }

    private void UpdateEquipSprite(Equipment equip , UISprite icon)
    {
        // An empty slot hides its icon and clears its sprite name.
        icon.gameObject.SetActive(equip != null);
        if (equip != null)
        {
            icon.spriteName = equip.EquipCfg.iconName;
        }
        else
        {
            icon.spriteName = string.Empty;
        }
    }
    #endregion

    #region Show Equip Details
    public void ShowWeaponDetail()
    {
        ShowEquipDetail(pAttr.Weapon);
    }

    public void ShowClothesDetail()
    {
        // Opening the clothes detail marks the stone-setting guide as done.
        Utility.FinishGuide(GuideType.SetStoneSelectItem);
        ShowEquipDetail(pAttr.Clothes);
    }

    public void ShowRingDetail()
    {
        ShowEquipDetail(pAttr.Ring);
    }

    public void ShowNecklaceDetail()
    {
        ShowEquipDetail(pAttr.Necklace);
    }

    void ShowEquipDetail(Equipment equip)
    {
        // An empty slot opens nothing. The detail panel is shown before it is filled.
        if(equip != null)
        {
            UIManager.ShowEquipDetail();
            UI_EquipDetail.Instance.ShowEquip(ref equip);
        }
    }

    #endregion

    #region ChangeModel
    public void ShowWarrior()
    {
        this.playerType = PlayerType.WARRIOR;
        ChangePlayer();
        // Each role switch also resets the bag's last selected item.
        UI_Bag.Instance.ResetLastItem();
    }

    public void ShowWizard()
    {
        this.playerType = PlayerType.WIZARD;
        ChangePlayer();
        UI_Bag.Instance.ResetLastItem();
    }

    public void ShowSummoner()
    {
        this.playerType = PlayerType.SUMMONER;
        ChangePlayer();
        UI_Bag.Instance.ResetLastItem();
    }

    public void ShowBoxer()
    {
        this.playerType = PlayerType.BOXER;
        ChangePlayer();
        UI_Bag.Instance.ResetLastItem();
    }

    void ShowCompareModel(Equipment equip)
    {
        // Any other role value keeps the current playerType.
        switch (equip.EnableRoleType)
        {
            case PlayerType.WARRIOR:
                this.playerType = PlayerType.WARRIOR;
                break;
            case PlayerType.WIZARD:
                this.playerType = PlayerType.WIZARD;
                break;
            case PlayerType.SUMMONER:
                this.playerType = PlayerType.SUMMONER;
                break;
            case PlayerType.BOXER:
                this.playerType = PlayerType.BOXER;
                break;
            default:
            break;
        }
        UpdatePlayerAttr();
        ShowModel(equip);
	}

    void ChangePlayer()
    {
        // No attribute data exists until Start has loaded infos, so nothing is drawn before then.
        if(infos == null)
        {
            return;
        }
        UpdatePlayerAttr();
        ShowModel(null);
    }

    void UpdatePlayerAttr()
    {
        // An unknown type keeps the previous pAttr.
        switch (playerType)
        {
            case PlayerType.WARRIOR:
                pAttr = infos.W_Attribute;
                break;
            case PlayerType.WIZARD:
                pAttr = infos.Wi_Attribute;
                break;
            case PlayerType.SUMMONER:
                pAttr = infos.S_Attribute;
                break;
            case PlayerType.BOXER:
                pAttr = infos.B_Attribute;
                break;
            default:
            break;
        }
        // Equipment is refreshed before the labels and icons read it.
        pAttr.UpdateEquips();
        UpdateAttribute();
        UpdateRoleEquipments();
    }

    private void InitModelParent()
    {
        // Runs once. It hides the camera until a model exists and points it at a new 512x512
        // render texture with a 16-bit depth buffer, which the UITexture displays. It then moves
        // modelOriginalRoot1 under a new holder that carries a DontDestroy component.
        if(modelParent == null)
        {
            modelCam.gameObject.SetActive(false);
            RenderTexture rTexture = new RenderTexture(512,512,16);
            modelCam.targetTexture = rTexture;
            modelView.mainTexture = rTexture;
            modelOriginalRoot2.gameObject.SetActive(true);
            modelParent = new GameObject("UIModelViewParent");
            modelParent.transform.position = new Vector3(1000, 1000, 0);
            modelParent.AddComponent<DontDestroy>();
            modelOriginalRoot1.transform.parent = modelParent.transform;
            modelOriginalRoot1.transform.localPosition = Vector3.zero;
            modelOriginalRoot1.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// The worn clothes decide the body model; if none are worn, the role's default clothes are
    /// used.
    /// </summary>
    string GetBodyMesh()
    {
        Equipment clothes = pAttr.Clothes;
        if(clothes == null)
        {
            clothes = Utility.RoleDefaultClothes(playerType);
        }
        return clothes.EquipCfg.modelName; 
    }

    void ShowModel(Equipment equip)
    {
        string bodyName = string.Empty;
        // A previewed clothes item replaces the body; any other item keeps the worn or default
        // body.
        if (equip != null && equip.IType == ItemType.Clothes )
        {
            bodyName = equip.EquipCfg.modelName;
		}
		else
		{
			bodyName = GetBodyMesh();
		}
	    // The previous model is released and destroyed, so only one preview model exists at a
	    // time.
	    if (CurrentPlayer != null)
	    {
	        CurrentPlayer.Release();
	        GameObject.Destroy(CurrentPlayer.gameObject);
	    }
	    // The body is loaded by model name from Resources and instantiated.
	    GameObject go = Instantiate(Resources.Load(bodyName), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        
        CurrentPlayer = go.GetComponent<Player>();
        CurrentPlayer.Attribute = pAttr;
        CurrentPlayer.ShowIdle();
        // A previewed weapon is shown on the model; otherwise the model's own weapon display is
        // used.
        if (equip != null && equip.IType == ItemType.Weapon)
        {
            CurrentPlayer.ShowWeapon(equip);
        }
        else
        {
            CurrentPlayer.ShowWeapon();
        }
        // Each model is placed at the origin of modelOriginalRoot2 with unit scale and no
        // rotation, so every model lands at the same spot.
        go.transform.parent = modelOriginalRoot2;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        SkinnedMeshRenderer skinRender = go.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skinRender != null)
        {
            // Every renderer has light probes turned off and casts shadows but does not receive
            // them.
            skinRender.useLightProbes = false;
            skinRender.castShadows = true;
            skinRender.receiveShadows = false;
        }
        MeshRenderer[] goRenders = go.GetComponentsInChildren<MeshRenderer>();
        if (goRenders != null)
        {
            foreach (MeshRenderer render in goRenders)
            {
                render.useLightProbes = false;
                render.castShadows = true;
                render.receiveShadows = false;
            }
        }
        // 音效和原角色共用一个 AudioListener
        AudioListener listener = go.GetComponent<AudioListener>();
        if (listener != null)
        {
            listener.enabled = false;
        }
        // The camera, hidden since InitModelParent, is turned on once a model is in place.
        modelCam.gameObject.SetActive(true);
    }
    #endregion
}
