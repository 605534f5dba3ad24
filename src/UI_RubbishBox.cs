/*
 * Drives the panel where leftover equipment of one quality is combined into a new item. Picking a
 * quality moves the arrow, sets the description and fills the slot sprites from RubbishBoxSystem
 * counts. A combine request checks the count and gold, then opens a confirm box with
 * StartCombineConfirm or StartCombineAllConfirm passed by name as the confirm target. Those start
 * a spin of SetRoot driven from FixedUpdate. When the real-time deadline passes, the spin stops, a
 * particle appears, and the single or batch combine runs with the quality and cost captured at
 * request time.
 */
using UnityEngine;

public class UI_RubbishBox : MonoBehaviour{
    public UISprite arrowWhite;
    public UISprite arrowBlue;
    public UISprite arrowYellow;
    public UISprite arrowDarkGold;
    public UISprite arrowPurple;
    public UILabel numWhite;
    public UILabel numBlue;
    public UILabel numYellow;
    public UILabel numDarkGold;
    public UILabel numPurple;
    public UILabel desc;
    public UISprite resultIcon;
    public UISprite[] ExistRubbishs;

    const float MaxTime = 2;//2s的倒计时(用于容错)
    const float cSpeed = 200;//正常帧率下的转速
    /// <summary>
    /// Quality picked in the panel; it decides the counts read, the slot sprites and which arrow is
    /// visible.
    /// </summary>
    EquipQuality currQuality;
    EquipQuality combineQuality;//确认合成时的颜色

    int combineCostGold;//合成一个装备消耗的金钱
    bool isCombineAll;//是否批量生成

    public Transform SetRoot;

    /// <summary>
    /// startProgress, finishTime and rSpeed hold the spin state: StartProgress sets them,
    /// UpdateProgress reads them each fixed step, and the flag is cleared once the deadline passes.
    /// </summary>
    bool startProgress;
    float finishTime;
    float rSpeed;

    //---------------------
    //system
    //---------------------
    void OnEnable(){
        // White is reselected on each enable once its guide step is done; otherwise currQuality
        // and the slot sprites keep what they held before.
        UpdateAllInfo();

        if (Utility.IsFinishGuide(GuideType.RubbishSelectWhite)){
            SetWhite();
        }
    }

    void FixedUpdate(){
        // Spin steps run in FixedUpdate because rSpeed is computed from Time.fixedDeltaTime, which
        // makes the degrees per step match the fixed step rate.
        if (startProgress){
            UpdateProgress();
        }
    }

    //---------------------
    //feature
    //---------------------
    public void SetWhite(){
        // White is the only quality whose selection also completes a guide step.
        ToggleSet(EquipQuality.White);
        Utility.FinishGuide(GuideType.RubbishSelectWhite);
    }

    public void SetBlue(){
        ToggleSet(EquipQuality.Blue);
    }

    public void SetYellow(){
        ToggleSet(EquipQuality.Yellow);
    }

    public void SetDarkGold(){
        ToggleSet(EquipQuality.DarkGold);
    }

    public void SetPurple(){
        ToggleSet(EquipQuality.Purple);
    }


    /// <summary>
    /// 开始合成某个颜色的装备
    /// </summary>
    public void StartCombine(){
        // Below the minimum no cost is computed and only a notice box is shown.
        int count = GetCurrentNum();
        if (count >= Define.MinCombineNum){
            combineCostGold = GameInfoManager.Instance.GetRubbishBoxGold(currQuality);
            // The quality is copied here so the combine that runs after the confirm and the spin
            // uses the quality that was priced, even if another one is picked meanwhile.
            combineQuality = currQuality;
            if (Utility.CheckGoldEnough(combineCostGold)){
                // StartCombineConfirm only starts the spin; the actual combine happens in
                // FinishCombine when the spin ends.
                UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"), string.Format(Utility.I18NText("Msg_017"), combineCostGold),
                    gameObject, "StartCombineConfirm");

                // This guide step completes when the confirm box opens, not when the player
                // confirms.
                Utility.FinishGuide(GuideType.RubbishStartGen);
            }
        } else{
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_037"));
        }

    }

    public void StartCombineConfirm(){
        isCombineAll = false;
        StartProgress();
    }


    /// <summary>
    /// 开始批量合成某个颜色的装备
    /// </summary>
    public void StartCombineAll(){
        int count = GetCurrentNum();
        if (count >= Define.MinCombineNum){
            combineCostGold = GameInfoManager.Instance.GetRubbishBoxGold(currQuality);
            // Integer division gives the number of batches: with 7 items and a minimum of 3,
            // totalNum is 2, the unit cost is doubled, and the seventh item is not charged.
            int totalNum = count / Define.MinCombineNum;
            combineCostGold *= totalNum;
            combineQuality = currQuality;
            if (Utility.CheckGoldEnough(combineCostGold)){
                // The enum name doubles as the localisation key for the quality's display name.
                string equipName = currQuality.ToString();
                UI_MsgBox.Instance.ShowType1(Utility.I18NText("Msg_003"), string.Format(Utility.I18NText("Msg_019"), 
                    combineCostGold, Utility.I18NText(equipName)), gameObject, "StartCombineAllConfirm");
            }
        } else{
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_037"));
        }

    }

    public void StartCombineAllConfirm(){
        isCombineAll = true;
        StartProgress();
    }

    /// <summary>
    /// Runs when the spin ends; gold is deducted only when RubbishBoxSystem returns an item, so a
    /// null result charges nothing here.
    /// </summary>
    void FinishCombine(){
        Equipment equip = RubbishBoxSystem.Instance.StartCombine(combineQuality);
        if (equip != null){
            GameInfoManager.Instance.ReduceGold(combineCostGold);
            UpdateAllInfo();
            // The result icon keeps the new item's sprite until ToggleSet or the next
            // StartProgress puts the question icon back.
            resultIcon.spriteName = equip.EquipCfg.iconName;
            UIManager.ShowEquipDetail();
            UI_EquipDetail.Instance.ShowEquipWithoutBtn(ref equip);
        }

        UpdateAllInfo();
        // UpdateCurrRubbishs reads currQuality, so the slots show the remaining count of whatever
        // quality is selected now.
        UpdateCurrRubbishs();
    }

    void FinishCombineAll(){
        // The returned count is how many items were produced; combineCostGold was already
        // multiplied by the batch count at request time and is charged only when at least one item
        // was made.
        int combinedCount = RubbishBoxSystem.Instance.StartCombineAll(combineQuality);
        if (combinedCount > 0){
            GameInfoManager.Instance.ReduceGold(combineCostGold);
            UI_MsgBox.Instance.ShowType2(Utility.I18NText("Msg_003"), string.Format(Utility.I18NText("Msg_038"), combinedCount));
        }
        UpdateAllInfo();
        UpdateCurrRubbishs();
    }

    public void HideUI(){
        UIManager.HideRubbishBox();
    }

    /// <summary>
    /// A quality outside the switch yields 0, which makes the combine requests refuse and leaves
    /// every slot empty.
    /// </summary>
    int GetCurrentNum(){
        int count = 0;
        switch (currQuality){
            case EquipQuality.White:
                count = RubbishBoxSystem.Instance.GetWhiteNum();
                break;
            case EquipQuality.Blue:
                count = RubbishBoxSystem.Instance.GetBlueNum();
                break;
            case EquipQuality.Yellow:
                count = RubbishBoxSystem.Instance.GetYellowNum();
                break;
            case EquipQuality.DarkGold:
                count = RubbishBoxSystem.Instance.GetDarkGoldNum();
                break;
            case EquipQuality.Purple:
                count = RubbishBoxSystem.Instance.GetPurpleNum();
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// A quality outside the switch gives an empty sprite name, so the slots show nothing.
    /// </summary>
    string GetRubbishSpriteName(EquipQuality quality){
        string name = string.Empty;
        switch (quality){
            case EquipQuality.White:
                name = "lajihe--bai";
                break;
            case EquipQuality.Blue:
                name = "lajihe--lv";
                break;
            case EquipQuality.Yellow:
                name = "lajihe--huang";
                break;
            case EquipQuality.DarkGold:
                name = "lajihe--anjin";
                break;
            case EquipQuality.Purple:
                name = "lajihe--zi";
                break;
            default:
                break;
        }

        return name;
    }

    void ToggleSet(EquipQuality nQuality){
        // The old arrow is hidden before the new one is shown, so picking the current quality
        // again leaves its arrow visible.
        ToggleArrow(currQuality, false);
        ToggleArrow(nQuality, true);
        currQuality = nQuality;
        UpdateCurrRubbishs();
        resultIcon.spriteName = "Icon-Quest";
    }


    void UpdateCurrRubbishs(){
        int count = GetCurrentNum();
        string spriteName = GetRubbishSpriteName(currQuality);
        // Slots before count get the quality sprite and the rest are cleared: with 3 items and 5
        // slots, slots 0–2 are filled and 3–4 are empty, while a count above the slot count fills
        // them all.
        for (int i = 0; i < ExistRubbishs.Length; ++i){
            if (i < count){
                ExistRubbishs[i].spriteName = spriteName;
            } else{
                ExistRubbishs[i].spriteName = string.Empty;
            }
        }
    }

    void ToggleArrow(EquipQuality quality, bool show){
        string msg = string.Empty;
        switch (quality){
            case EquipQuality.White:
                arrowWhite.gameObject.SetActive(show);
                msg = Utility.I18NText("Msg_039");
                break;
            case EquipQuality.Blue:
                arrowBlue.gameObject.SetActive(show);
                msg = Utility.I18NText("Msg_040");
                break;
            case EquipQuality.Yellow:
                arrowYellow.gameObject.SetActive(show);
                msg = Utility.I18NText("Msg_041");
                break;
            case EquipQuality.DarkGold:
                arrowDarkGold.gameObject.SetActive(show);
                msg = Utility.I18NText("Msg_042");
                break;
            case EquipQuality.Purple:
                arrowPurple.gameObject.SetActive(show);
                msg = Utility.I18NText("Msg_043");
                break;
            default:
                break;
        }

        // Only the call that shows an arrow writes the description, so hiding the previous arrow
        // leaves the label alone.
        if (show){
            desc.text = msg;
        }
    }

    void UpdateAllInfo(){
        numWhite.text = RubbishBoxSystem.Instance.GetWhiteNum().ToString();
        numBlue.text = RubbishBoxSystem.Instance.GetBlueNum().ToString();
        numYellow.text = RubbishBoxSystem.Instance.GetYellowNum().ToString();
        numDarkGold.text = RubbishBoxSystem.Instance.GetDarkGoldNum().ToString();
        numPurple.text = RubbishBoxSystem.Instance.GetPurpleNum().ToString();

        //由开户引导来开启白色装备合成
        if (RubbishBoxSystem.Instance.GetWhiteNum() >= Define.MinCombineNum && Utility.IsFinishGuide(GuideType.RubbishOpen)){
            // The white-selection guide is requested only when white items reach the combine
            // minimum and the box-opening guide step is done.
            Utility.NeedGuide(GuideType.RubbishSelectWhite);
        }
    }


    public void StartProgress(){
        resultIcon.spriteName = "Icon-Quest";
        startProgress = true;
        // The deadline uses realtimeSinceStartup, so it is checked against unscaled time rather
        // than Time.time.
        finishTime = Time.realtimeSinceStartup + MaxTime;
        // Degrees per fixed step for six full turns over two seconds: with fixedDeltaTime 0.02
        // there are 50 steps a second, so 360 / (50 * 2) * 6 = 21.6 degrees per step, and 100
        // steps give 2160 degrees.
        rSpeed = (360f / ((1f / Time.fixedDeltaTime) * 2)) * 6;
        AudioManager.PlaySoundUI(Define.Sound_UI_XuanZhuan);
    }

    void UpdateProgress(){
        if (Time.realtimeSinceStartup >= finishTime){
            // Rotation is reset to identity so the ring ends upright, whatever angle the last step
            // left it at.
            SetRoot.localRotation = Quaternion.identity;
            startProgress = false;
            ShowSuccessParticle();
            if (isCombineAll){
                FinishCombineAll();
            } else{
                FinishCombine();
            }
        } else{
            SetRoot.Rotate(0, 0, rSpeed);
        }
    }

    void ShowSuccessParticle(){
        // The particle is fetched by resource path, passed through Utility.ChangeRQFront, then
        // parented to the result icon at its local origin so it plays over the result.
        GameObject particle = GameGoManager.Instance.GetParticleByName("UI/CombinedStoneSuccess");
        Utility.ChangeRQFront(particle);

        particle.transform.parent = resultIcon.transform;
        particle.transform.localPosition = Vector3.zero;
    }
}
