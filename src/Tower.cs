/*
 * Tracks the tower's hit points, shows a floating health bar over it and raises game events as it
 * weakens. On GE_START_LEVEL it gets a slider from UIGoManager keyed by its instance ID, and each
 * Update places that slider above the collider and fills it with current over maximum HP. reset
 * sets both the maximum and the current value from the difficulty, so it must run before the bar
 * or any damage mean anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tower : Character
{
    public static Tower Instance = null;
    /// <summary>
    ///  Tower’s HP
    /// </summary>
    public float towerHP = 0;
    private float mCurrentHP = 0;


    public override float CurrentHP
    {
        get
        {
            return mCurrentHP;
        }
        set
        {
            this.mCurrentHP = value;
        }
    }

    void Start()
    {
        Instance = this;

        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_START_LEVEL)
        {
            initTowerUI();
        }
    }

    /// <summary>
    /// towerUI
    /// </summary>
    private UISlider towerUI;

    private void initTowerUI()
    {
        if (towerUI == null)
        {
            towerUI = UIGoManager.Instance.NewUIHp(GetInstanceID());
        }
    }

    private void updateUI()
    {
        if (towerUI != null)
        {
            // The world point at the collider's top is projected to screen pixels by the main
            // camera, then back into the UI camera's world space, so the NGUI slider sits over the
            // tower.
            Vector3 posHP = this.transform.position + new Vector3(0, this.gameObject.collider.bounds.size.y, 0);
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(posHP));
            towerUI.gameObject.transform.position = new Vector3(pos.x, pos.y, 10);

            float value = mCurrentHP / towerHP;
            if (this.towerHP != 0)
            {
                towerUI.sliderValue = value;
            }

            // The thresholds are checked one by one, so a single big hit from 0.6 to 0.05 pushes
            // all three messages in the same frame; with towerHP 2000 and 900 left, value is 0.45
            // and only the first fires.
            if (value < 0.5f && !alreadyShowWarning[0])
            {
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_MSG_KEY, "Msg_TowerHpLower01");
                alreadyShowWarning[0] = true;
            }
            if (value < 0.3f && !alreadyShowWarning[1])
            {
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_MSG_KEY, "Msg_TowerHpLower02");
                alreadyShowWarning[1] = true;
            }

            if (value < 0.1f && !alreadyShowWarning[2])
            {
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_MSG_KEY, "Msg_TowerHpLower03");
                alreadyShowWarning[2] = true;
            }
        }
    }


    /// <summary>
    /// One flag per threshold; nothing in this class clears them, so each warning appears at most
    /// once per tower.
    /// </summary>
    private bool[] alreadyShowWarning = new bool[3];

    // Update is called once per frame
    void Update()
    {
        updateUI();
    }

    void OnDestroy()
    {
    }


    /// <summary>
    /// 按难度设置塔的血量
    /// </summary>
    public void reset(int difficulty)
    {

            // Difficulty 1 gives 2000 and 2 gives 9000, while any other value, including 0 or a
            // negative, falls to 17000.
            switch (difficulty)
            {
                case 1:
                    {
                        towerHP = 2000;
                        break;
                    }
                case 2:
                    {
                        towerHP = 9000;
                        break;
                    }
                default:
                    {
                        towerHP = 17000;
                        break;
                    }
            }
      

        mCurrentHP = towerHP;
    }




    public override void OnDamage(float damage, DamageType dmgType)
    {
        // A fallen tower takes no further hits, so its fall is pushed once.
        if (IsDead())
            return;
        CurrentHP -= damage;
        if (CurrentHP <= 0)
        {
            //对玩家发送决定事件
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_GAME_OVER);
        }
    }


    public override void BeFly(Vector3 pos, float impulse)
    {
    }


    public override void OnSkillEnter(DBC_SKILL_CFG skillCfg, Character skillOwner, Vector3 enterPos)
    {
        DamageType dmgType;
        float damage = CalcDamage(skillCfg, skillOwner, out dmgType);
        OnDamage(damage);
        PlayAudioByName("Common/Behit");
    }


    public override float GetPhysicsAttack()
    {
        return 0;
    }

    public override float GetMagicAttack()
    {
        return 0;
    }

    public override float GetPhysicsDefence()
    {
        return 0;
    }

    public override float GetMagicDefence()
    {
        return 0;
    }


}
