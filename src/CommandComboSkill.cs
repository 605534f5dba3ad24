/*
 * Chains up to four configured skills into a combo, running one CommandSkill at a time. Init
 * starts comboAttack01. Each time the running skill finishes, Tick releases it and GetNextCmd
 * picks the successor by matching the finished skill's aniName against the combo slots.
 * maxComboNum works as a credit counter: ActiveNextSkill adds one, each GetNextCmd that gets past
 * the negative check spends one, and a negative count ends the combo. While the in-game UI's
 * continue flag is set, the combo grants itself credit and wraps from comboAttack04 back to
 * comboAttack01.
 */
using UnityEngine;
using DBC;

public class CommandComboSkill : CommandBase
{
    public DBC_SKILL_CFG comboAttack01;
    public DBC_SKILL_CFG comboAttack02;
    public DBC_SKILL_CFG comboAttack03;
    public DBC_SKILL_CFG comboAttack04;


    /// <summary>
    /// Starts at 0 so the GetNextCmd in Init passes. It is -1 once comboAttack01 is created, so the
    /// combo stops after one hit unless ActiveNextSkill runs; two calls during comboAttack01 raise
    /// it to 1, enough for 02 and 03.
    /// </summary>
    private int maxComboNum = 0;
    private CommandSkill skillCmd = null;
    public CommandComboSkill(Character me)
        : base(me)
    {
    }

    public override bool EnableBreak()
    {
        return true;
    }
    public void ActiveNextSkill()
    {
        maxComboNum += 1;
    }

    private CommandSkill GetNextCmd()
    {
        if (maxComboNum < 0)
        {
            return null;
        }
        CommandSkill cmd = null;
        // Reads the just-finished skillCmd, so Tick must call this before replacing it; a skill
        // after comboAttack04 or matching no slot yields null.
        if (skillCmd != null)
        {
            DBC_SKILL_CFG nextSkill = null;
            if (skillCmd.Skill().aniName == comboAttack01.aniName)
            {
                nextSkill = comboAttack02;
            }
            else if (skillCmd.Skill().aniName == comboAttack02.aniName)
            {
                nextSkill = comboAttack03;
            }
            else if (skillCmd.Skill().aniName == comboAttack03.aniName)
            {
                nextSkill = comboAttack04;
            }
            if (nextSkill != null)
            {
                cmd = new CommandSkill(nextSkill, Me);
            }
        }
        else
        {
            cmd = new CommandSkill(comboAttack01, Me);
        }
        maxComboNum--;
        Player player = Me as Player;
        if (player != null)
        {
            player.faceBestMonster();
        }
        return cmd;
    }

    public override void Init()
    {
        skillCmd = GetNextCmd();
        if (skillCmd != null)
        {
            skillCmd.Init();
        }
        costTime = 0;
    }

    public override void Tick()
    {
        if (skillCmd == null)
        {
            Finish = true;
            return;
        }
        if (skillCmd.Finish)
        {
            skillCmd.Release();
            CommandSkill nextCmd = GetNextCmd();
            if (nextCmd == null)
            {
                if (UI_InGameUI.Instance != null
                    && UI_InGameUI.Instance.IsContinueCommonSkill)
                {
                    ActiveNextSkill();
                    nextCmd = GetNextCmd();
                    if (nextCmd == null)
                    {
                        // Clearing skillCmd and the credit makes the next call restart at
                        // comboAttack01, so holding continue loops 01, 02, 03, 04, 01.
                        skillCmd = null;
                        maxComboNum = 0;
                        nextCmd = GetNextCmd();
                    }
                }
                if (nextCmd == null)
                {
                    // Nulling before finishing keeps Release from releasing the already released
                    // skill a second time.
                    skillCmd = null;
                    Finish = true;
                    return;
                }
            }
            skillCmd = nextCmd;
            skillCmd.Init();
        }
        else
        {
            skillCmd.Tick();
        }
    }
    public override void Release()
    {
        if (skillCmd != null)
        {
            skillCmd.Release();
        }
        Player player = Me as Player;
        if (player != null)
        {
            player.ClearTarget();
            SceneCamera.Instance.StopWaveCameraBySkill();
        }
    }

    public override bool CanChangeDirection()
    {
        return skillCmd.CanChangeDirection();
    }

    internal bool IsTriggerDelayHitDown()
    {
        return skillCmd.IsTriggerDelayHitDown();
    }
}
