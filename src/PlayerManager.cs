/*
 * Keeps the heroes of a level. RolesEnable holds the heroes picked on the level screen (index =
 * PlayerType). LoadPlayerInfo reads each hero's skills from the skill table by the ids kept in the
 * save (GameBaseInfo), and Player's attack methods take them from here. On GE_START_LEVEL every
 * picked hero is spawned from its clothes model at the scene's born position; only the current
 * one is active and receives the move events. PollPlayer hands control to the next living picked
 * hero in PlayerType order and pushes GE_CHANGE_PLAYER. Update watches the current hero: a moment
 * after it dies it calls OnPlayerDeath, which switches to the next living hero or shows the
 * failed results when none is left. ReLive brings the heroes back with full HP and MP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DBC;
using DBSystem;

public class PlayerManager
{
    private static readonly PlayerManager instance = new PlayerManager();

    public static PlayerManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Seconds a dead hero stays on screen before OnPlayerDeath runs.
    /// </summary>
    const float DeadShowTime = 2f;

    public bool[] RolesEnable = new bool[Define.MaxPlayerType];

    public Player CurrentPlayer { get; private set; }
    public PlayerType CurrentPlayerType { get; private set; }

    /// <summary>
    /// The spawned heroes of the level, indexed by PlayerType; null for heroes not picked.
    /// </summary>
    Player[] players = new Player[Define.MaxPlayerType];
    float deadTime;
    bool deathHandled;

    // 战士
    public DBC_SKILL_CFG wSkillAttack01, wSkillAttack02, wSkillAttack03, wSkillAttack04;
    public DBC_SKILL_CFG wSkillChongZhuang, wSkillRotationAttack, wSkillParry, wSkillRoll;
    // 法师
    public DBC_SKILL_CFG wizardSkillCommon, wizardSkillIcicle, wizardSkillLaser, wizardSkillFireRain;
    public DBC_SKILL_CFG wiRoll1, wiRoll2;
    // 召唤师
    public DBC_SKILL_CFG summonerSkillAttack01, summonerSkillAttack02, summonerSkillAttack03, summonerSkillAttack04;
    public DBC_SKILL_CFG summonerCallPuppet, summonerBetray, summonerTrap, summonerRoll;
    // 拳师
    public DBC_SKILL_CFG BAttack01, BAttack02, BAttack03;
    public DBC_SKILL_CFG BHengSao, BKuaiQuan, BZhenDi, BRoll;

    public PlayerManager()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_START_LEVEL, HandlerEvents);
    }

    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_START_LEVEL)
        {
            COMMON_DBC sceneDbc = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SCENECONFIG);
            DBC_SCENE_CONFIG sceneCfg = sceneDbc.Search_Index_EQU<DBC_SCENE_CONFIG>(Convert.ToInt32(vParam[0]));
            ClearCurrentPlayer();
            for (int i = 0; i < players.Length; i++)
            {
                if (RolesEnable[i])
                {
                    players[i] = NewPlayer((PlayerType)i, sceneCfg.GetPlayerBornPos());
                }
            }
            reset();
        }
    }

    /// <summary>
    /// Reads the heroes' skills by the skill ids of the loaded or new save.
    /// </summary>
    public void LoadPlayerInfo()
    {
        GameBaseInfo infos = GameInfoManager.Instance.Infos;
        COMMON_DBC skills = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_SKILL);

        wSkillAttack01 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Common01);
        wSkillAttack02 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Common02);
        wSkillAttack03 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Common03);
        wSkillAttack04 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Common04);
        wSkillChongZhuang = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Crash);
        wSkillRotationAttack = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Rotation);
        wSkillParry = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Skill_Parry);
        wSkillRoll = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.W_Roll);

        wizardSkillCommon = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.Wi_Skill_Common);
        wizardSkillIcicle = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.Wi_Skill_Icicle);
        wizardSkillLaser = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.Wi_Skill_Laser);
        wizardSkillFireRain = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.Wi_Skill_FireRain);
        wiRoll1 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.Wi_Roll1);
        wiRoll2 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.Wi_Roll2);

        summonerSkillAttack01 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_Common01);
        summonerSkillAttack02 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_Common02);
        summonerSkillAttack03 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_Common03);
        summonerSkillAttack04 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_Common04);
        summonerCallPuppet = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_CallPuppet);
        summonerBetray = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_Betray);
        summonerTrap = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Skill_Trap);
        summonerRoll = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.S_Roll);

        BAttack01 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Skill_Common01);
        BAttack02 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Skill_Common02);
        BAttack03 = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Skill_Common03);
        BHengSao = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Skill_HengSao);
        BKuaiQuan = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Skill_KuaiQuan);
        BZhenDi = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Skill_ZhenDi);
        BRoll = skills.Search_Index_EQU<DBC_SKILL_CFG>(infos.B_Roll);
    }

    public PlayerAttribute GetPlayerAttr(int playerType)
    {
        GameBaseInfo infos = GameInfoManager.Instance.Infos;
        switch ((PlayerType)playerType)
        {
            case PlayerType.WARRIOR:
                return infos.W_Attribute;
            case PlayerType.WIZARD:
                return infos.Wi_Attribute;
            case PlayerType.SUMMONER:
                return infos.S_Attribute;
            case PlayerType.BOXER:
                return infos.B_Attribute;
            default:
                return null;
        }
    }

    /// <summary>
    /// The model is the hero's clothes, as in the role view; it waits inactive until it is chosen.
    /// </summary>
    Player NewPlayer(PlayerType type, Vector3 pos)
    {
        PlayerAttribute attr = GetPlayerAttr((int)type);
        Equipment clothes = attr.Clothes;
        if (clothes == null)
        {
            clothes = Utility.RoleDefaultClothes(type);
        }
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load(clothes.EquipCfg.modelName), pos, Quaternion.identity) as GameObject;
        Player player = go.GetComponent<Player>();
        player.Attribute = attr;
        player.Init();
        player.ShowWeapon();
        player.UnRegistEvent();
        go.SetActive(false);
        return player;
    }

    /// <summary>
    /// The new hero takes the old one's place and facing; the old one stops, drops its commands and
    /// its move events, and is hidden.
    /// </summary>
    void SetCurrentPlayer(int index)
    {
        Player old = CurrentPlayer;
        Player player = players[index];
        CurrentPlayerType = (PlayerType)index;
        CurrentPlayer = player;
        deadTime = 0;
        deathHandled = false;
        if (old == player)
        {
            return;
        }

        if (old != null)
        {
            old.StopMove();
            old.aiManager.Clear();
            old.UnRegistEvent();
            player.transform.position = old.transform.position;
            player.transform.rotation = old.transform.rotation;
            old.gameObject.SetActive(false);

            foreach (Monster monster in MonsterGenerator.Instance.getAllNpc())
            {
                if (monster != null)
                {
                    monster.OnPlayerChange(old, player);
                }
            }
            GameGoManager.Instance.GenerateEffect(Define.Particle_RoleBorn, null, player.transform.position, 2f);
        }
        player.gameObject.SetActive(true);
        player.RegistEvent();
    }

    /// <summary>
    /// Finds the next living picked hero after the current one; -1 when there is none.
    /// </summary>
    int NextLivingPlayer()
    {
        int cur = (int)CurrentPlayerType;
        for (int n = 1; n < players.Length; n++)
        {
            int i = (cur + n) % players.Length;
            if (players[i] != null && !players[i].IsDead())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Hands control to the next living hero; false when there is none.
    /// </summary>
    public bool PollPlayer()
    {
        int next = NextLivingPlayer();
        if (next < 0)
        {
            return false;
        }
        SetCurrentPlayer(next);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_CHANGE_PLAYER, next);
        return true;
    }

    /// <summary>
    /// Heroes start a level with full HP and MP, and the first picked hero leads.
    /// </summary>
    public void reset()
    {
        for (int i = 0; i < players.Length; i++)
        {
            PlayerAttribute attr = GetPlayerAttr(i);
            attr.CurrentHP = attr.HP;
            attr.CurrentMP = attr.MP;
        }
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                SetCurrentPlayer(i);
                break;
            }
        }
    }

    public void ReSetRoleEnables()
    {
        for (int i = 0; i < RolesEnable.Length; i++)
        {
            RolesEnable[i] = false;
        }
    }

    public void ClearCurrentPlayer()
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                players[i].Release();
                UnityEngine.Object.Destroy(players[i].gameObject);
            }
            players[i] = null;
        }
        CurrentPlayer = null;
    }

    /// <summary>
    /// Runs once for each death: the next living hero takes over, or the level is lost.
    /// </summary>
    public void OnPlayerDeath()
    {
        if (deathHandled)
        {
            return;
        }
        deathHandled = true;

        if (!PollPlayer())
        {
            UIManager.ShowEndGameUI(false);
        }
    }

    /// <summary>
    /// Every picked hero comes back with full HP and MP; the current hero stays in control.
    /// </summary>
    public void ReLive()
    {
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] == null)
            {
                continue;
            }
            if (players[i].IsDead())
            {
                players[i].ReLive();
            }
            else
            {
                players[i].Attribute.CurrentHP = players[i].Attribute.HP;
                players[i].Attribute.CurrentMP = players[i].Attribute.MP;
            }
        }
        deadTime = 0;
        deathHandled = false;
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_CHANGE_PLAYER, (int)CurrentPlayerType);
    }

    public int GetWeaponHitBehavior()
    {
        Equipment weapon = CurrentPlayer.Attribute.Weapon;
        if (weapon == null)
        {
            return Define.BehaviorHitDown;
        }
        return weapon.EquipCfg.hitBehavior;
    }

    /// <summary>
    /// The hero's commands run in its own update (Character.BaseUpdate); this only watches for its
    /// death. Death is left to bullet time while it plays; BulletTimeSystem.Stop reports it through
    /// Player.CheckDead.
    /// </summary>
    public void Update()
    {
        if (CurrentPlayer == null || !GameInfoManager.Instance.IsGameRuning())
        {
            return;
        }

        if (CurrentPlayer.IsDead() && !BulletTimeSystem.Instance.IsPlaying)
        {
            deadTime += Time.deltaTime;
            if (deadTime >= DeadShowTime)
            {
                OnPlayerDeath();
            }
        }
    }
}
