/*
 * Drives the panel that sockets stones into a piece of equipment and takes them out again.
 * SetEquip stores the item and redraws its icon, stats, socket sprites, stone counts and a preview
 * of the selected stone, with slot and stone choices read from two toggle arrays. AddStone checks
 * the selection, an empty socket, stock and gold, then a confirm box starts a two-second spin
 * whose end calls AddStoneConfirm with the indices captured at request time. ReduceStone's confirm
 * goes straight to ReduceStoneConfirm without a spin. Both confirm paths write through
 * GameInfoManager, then refresh the role view and the bag.
 */
using System;
using UnityEngine;

public class UI_SetStone : MonoBehaviour
{
    const float MaxTime = 2;//2s的倒计时(用于容错)

    /// <summary>
    /// Static handle assigned in Awake; a later instance replaces an earlier one.
    /// </summary>
    public static UI_SetStone Instance;
    /// <summary>
    /// Equipment being edited; it stays null until SetEquip receives a non-null item, and most
    /// methods dereference it.
    /// </summary>
    Equipment equip;

    public UISprite[] slots = new UISprite[5];
    public UISprite[] stones = new UISprite[5];
    /// <summary>
    /// Ten labels, one per stone type, filled from the player's stone counts using the same index
    /// as toggleStones.
    /// </summary>
    public UILabel[] StoneNums = new UILabel[10];
    public UIToggle[] toggleSlots = new UIToggle[5];
    public UIToggle[] toggleStones = new UIToggle[10];

    public UISprite icon;
    public UILabel name;
    public UILabel hp;
    public UILabel mp;
    public UILabel phyAttack;
    public UILabel phyDefence;
    public UILabel magicAttack;
    public UILabel magicDefence;
    public UILabel attackSpeed;
    public UILabel missRate;
    public UILabel criticalRate;


    /// <summary>
    /// Selection captured by AddStone or ReduceStone. The confirm methods and the particle read
    /// these fields rather than the toggles, so the values from the request are the ones used.
    /// </summary>
    int stoneIndex = -1;
    int slotIndex = -1;

    public Transform SetRoot;
    //-----
    bool startProgress;
    float finishTime;
    float rSpeed;
    //----------------
    //system
    //----------------
    void Awake(){
        Instance = this;
    }

    void Start(){
        InitToggles();
    }


    void FixedUpdate(){
        if (startProgress){
            UpdateProgress();
        }
    }

    //----------------------
    //feature
    //----------------------

    public void SetEquip(Equipment orgEquip){
        // A null item is ignored, and the previous equipment and display are kept.
        if (orgEquip == null){
            return;
        }
        equip = orgEquip;
        UpdateEquipInfo();
    }

    public void HideUI(){
        UIManager.HideSetStone();
        // The bag is told to re-check its last item only when a bag panel instance exists.
        if (UI_Bag.Instance != null){
            UI_Bag.Instance.ReCheckLastItem();
        }
    }

    public void AddStone(){
        slotIndex = GetSlotIndex();
        stoneIndex = GetStoneIndex();
        if (stoneIndex == -1 || slotIndex == -1){
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_006"));
            return;
        }

        // An occupied socket has to be emptied with ReduceStone before a new stone can go in.
        if (equip.Stones[slotIndex] != null){
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_007"));
            return;
        }

        int stoneNum = GameInfoManager.Instance.GetStoneNum(stoneIndex);
        if (stoneNum <= 0){
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_016"));
            return;
        }

        // The gold cost for socketing depends on the selected stone type.
        int cost = GameInfoManager.Instance.GetAddStoneGold(stoneIndex);
        if (Utility.CheckGoldEnough(cost)){
            // Confirming calls StartProgress by name, so the stone is set only after the spin, in
            // AddStoneConfirm.
            UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"), string.Format(Utility.I18NText("Msg_004"), cost), 
                                         gameObject, "StartProgress");
            Utility.FinishGuide(GuideType.SetStoneGen);
        }
    }

    void AddStoneConfirm(){
        GameInfoManager.Instance.SetEquipStone(equip.Guid, slotIndex, stoneIndex);
        UI_RoleView.Instance.UpdateAttribute();
        UpdateEquipInfo();
        UI_Bag.Instance.UpdateStones();
        UI_Bag.Instance.UpdateSelectedItem();
        //移动到下一个孔位
        int next = slotIndex + 1;
        // After socketing, the next slot toggle is switched on so repeated adds fill sockets in
        // order; from the last toggle the selection stays where it is.
        if (next < toggleSlots.Length){
            toggleSlots[next].value = true;
        }
        AudioManager.PlaySoundUI(Define.Sound_UI_AddStone);

    }

    public void ReduceStone(){
        slotIndex = GetSlotIndex();
        stoneIndex = GetStoneIndex();
        // Only a slot is needed to remove a stone; the stone toggle is read but not required.
        if (slotIndex == -1){
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_006"));
            return;
        }

        if (equip.Stones[slotIndex] == null){
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_009"));
            return;
        }

        // The removal cost depends on the type of stone already in the socket, not on the selected
        // stone.
        int orgType = equip.Stones[slotIndex].StoneType;
        int cost = GameInfoManager.Instance.GetReduceStoneGold(orgType);
        if (Utility.CheckGoldEnough(cost)){
            // Confirming calls ReduceStoneConfirm directly, with no spin and no particle.
            UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"), string.Format(Utility.I18NText("Msg_008"), cost), 
                                         gameObject, "ReduceStoneConfirm");
        }

    }

    void ReduceStoneConfirm(){
        // The stone type is read again from the socket at confirm time and handed to
        // UnSetEquipStone.
        int orgType = equip.Stones[slotIndex].StoneType;
        GameInfoManager.Instance.UnSetEquipStone(equip.Guid, slotIndex, orgType);
        UI_RoleView.Instance.UpdateAttribute();
        UpdateEquipInfo();
        UI_Bag.Instance.UpdateStones();
        UI_Bag.Instance.UpdateSelectedItem();
    }

    void UpdateEquipInfo(){
        icon.spriteName = equip.EquipCfg.iconName;
        name.text = equip.ColorName();

        // UpdateStoneAttr has to run after UpdateAttributes, because it overwrites the physical
        // attack and defence labels with the preview text.
        UpdateAttributes();
        UpdateStones();
        UpdateStoneNums();
        UpdateStoneAttr();

        // Every redraw asks for the slot-selection guide step.
        Utility.NeedGuide(GuideType.SetStoneSelectSlot);
    }


    void UpdateAttributes(){
        hp.text = equip.Hp.ToString();
        mp.text = equip.Mp.ToString();
        phyAttack.text = equip.GetPhyAttackMax().ToString();
        phyDefence.text = equip.GetPhyDefence().ToString();
        magicAttack.text = equip.GetMagAttackMax().ToString();
        magicDefence.text = equip.GetMagDefence().ToString();
        // Rates are shown with two decimals, e.g. 0.5 becomes "0.50".
        attackSpeed.text = equip.HitRate.ToString("0.00");
        missRate.text = equip.MissRate.ToString("0.00");
        criticalRate.text = equip.CriHitRate.ToString("0.00");
    }

    void UpdateStoneAttr(){
        // The selected stone toggle's index is used as the stone type.
        int stoneType = GetStoneIndex();
        if (stoneType == -1){
            return;
        }

        Stone stone = new Stone(stoneType);
        if (stone != null){
            if (stone.Attack != 0){
                // The bracketed hex is NGUI colour markup, so the bonus appears in green, e.g.
                // "120[00FF00] + 15"; a stone with zero attack shows the plain value.
                phyAttack.text = equip.GetPhyAttackMax().ToString() + "[00FF00]" + " + " + stone.Attack;
            } else{
                phyAttack.text = equip.GetPhyAttackMax().ToString();
            }

            if (stone.Defence != 0){
                phyDefence.text = equip.GetPhyDefence().ToString() + "[00FF00]" + " + " + stone.Defence;
            } else{
                phyDefence.text = equip.GetPhyDefence().ToString();
            }
        }
    }


    void UpdateStones(){
        // Sockets past the item's stone array are hidden: with three sockets, cells 0–2 are shown,
        // with sprites for set stones and empty names for free ones, and any later cells are
        // hidden with empty names.
        for (int i = 0; i < Define.MaxSlotNum; ++i){
            string spriteName = string.Empty;
            bool isValidate = (i < equip.Stones.Length);
            if (isValidate){
                Stone temp = equip.Stones[i];
                if (temp != null){
                    spriteName = temp.CFG.spriteName;
                }
            }
            // The parent object is switched, so the whole socket cell appears or disappears.
            stones[i].transform.parent.gameObject.SetActive(isValidate);
            stones[i].spriteName = spriteName;
        }
    }

    void UpdateStoneNums(){
        GameBaseInfo info = GameInfoManager.Instance.Infos;
        StoneNums[0].text = info.Stones[0].ToString();
        StoneNums[1].text = info.Stones[1].ToString();
        StoneNums[2].text = info.Stones[2].ToString();
        StoneNums[3].text = info.Stones[3].ToString();
        StoneNums[4].text = info.Stones[4].ToString();
        StoneNums[5].text = info.Stones[5].ToString();
        StoneNums[6].text = info.Stones[6].ToString();
        StoneNums[7].text = info.Stones[7].ToString();
        StoneNums[8].text = info.Stones[8].ToString();
        StoneNums[9].text = info.Stones[9].ToString();
    }

    public void ToggleSlot(){
        // Guide steps advance only when the first slot toggle is on.
        if (toggleSlots[0].value){
            Utility.FinishGuide(GuideType.SetStoneSelectSlot);
            Utility.NeedGuide(GuideType.SetStoneSelectSelectStone);
        }
    }

    public void ToggleStone(){
        if (toggleStones[0].value){
            Utility.FinishGuide(GuideType.SetStoneSelectSelectStone);
            Utility.NeedGuide(GuideType.SetStoneGen);
        }
        // The stat preview is redrawn whenever the stone selection changes.
        UpdateStoneAttr();
    }

    void InitToggles(){
    }

    void ResetToggle(){
        // All toggles are cleared first, then the first slot and the first stone are switched on.
        for (int i = 0; i < Define.MaxSlotNum; ++i){
            toggleSlots[i].value = false;
        }
        for (int i = 0; i < Define.MaxStoneType; ++i){
            toggleStones[i].value = false;
        }

        toggleSlots[0].value = true;
        toggleStones[0].value = true;
    }

    int GetStoneIndex(){
        int index = -1;
        // If several toggles are on, the highest index wins; if none is on, the result is -1.
        for (int i = 0; i < toggleStones.Length; ++i){
            if (toggleStones[i].value){
                index = i;
            }
        }
        return index;
    }

    int GetSlotIndex(){
        int index = -1;
        for (int i = 0; i < toggleSlots.Length; ++i){
            // Inactive slot toggles are skipped, so a hidden slot cannot be chosen.
            if (toggleSlots[i].value && toggleSlots[i].gameObject.activeSelf){
                index = i;
            }
        }
        return index;
    }

    public void StartProgress(){
        startProgress = true;
        finishTime = Time.realtimeSinceStartup + MaxTime;
        // Six full turns over the two seconds: at 50 fixed steps a second this gives 360 / 100 * 6
        // = 21.6 degrees per step.
        rSpeed = (360f / ((1f / Time.fixedDeltaTime) * 2))*6;
        AudioManager.PlaySoundUI(Define.Sound_UI_XuanZhuan);

    }

    void UpdateProgress(){
        if (Time.realtimeSinceStartup >= finishTime){
            // The spin ends at identity, the particle plays on the chosen slot, and only then is
            // the stone set.
            SetRoot.localRotation = Quaternion.identity;
            startProgress = false;
            ShowSuccessParticle();
            AddStoneConfirm();
        } else{
            SetRoot.Rotate(0, 0, rSpeed);
        }
    }

    /// <summary>
    /// 镶嵌成功时，产生镶嵌的特效
    /// </summary>
    void ShowSuccessParticle(){
        GameObject particle = GameGoManager.Instance.GetParticleByName("UI/CombinedStoneSuccess");
        Utility.ChangeRQFront(particle);

        // The particle is attached to the slot toggle chosen in AddStone and centred on it.
        particle.transform.parent = toggleSlots[slotIndex].transform;
        particle.transform.localPosition = Vector3.zero;
    }
}
