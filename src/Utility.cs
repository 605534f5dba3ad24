/*
 * Static helpers for the game: terrain height and floor tests by raycasting against layer 22,
 * random monster idling, blood and dissolve effects, parsing, star sprite names, tutorial guides,
 * gold checks and gift-pack prompts. Most methods stand alone. The guide methods share the
 * enableGuides list, and the effect helpers cache loaded objects in static fields for the whole
 * run.
 */
using DBC;
using DBSystem;
using HedgehogTeam.EasyTouch;
using Snapdragon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

public class Utility
{
    /// <summary>
    /// Created on the first blood effect; it groups all blood objects under one root.
    /// </summary>
    static GameObject bloodParent;
    public static readonly float MAX_SCENE_HEIGHT = 100000;
    /// <summary>
    /// With happen 0.1 this is true about one call in ten; with 0 it is never true, and above 1
    /// always true.
    /// </summary>
    public static bool Probability(float happen)
    {
        float rand = UnityEngine.Random.Range(0.0f, 1.0f);
        return rand < happen;
    }
    public static Vector3 getRandomHorizonDir()
    {
        float angle = UnityEngine.Random.Range(0f, 360f);
        return new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }
    /// <summary>
    /// Casts down from height 100000 against layer 22 only; with no hit it returns -100000, which
    /// callers can compare with -MAX_SCENE_HEIGHT.
    /// </summary>
    public static float getSceneHeight(float x, float z)
    {
        float rtnY = -MAX_SCENE_HEIGHT;
        RaycastHit hit;
        if (Physics.Raycast(new Ray { direction = -Vector3.up, origin = new Vector3(x, MAX_SCENE_HEIGHT, z) }
            , out hit, float.PositiveInfinity, LayerManager.GroundLayerMask))
        {
            rtnY = hit.point.y;
        }
        return rtnY;
    }
    /// <summary>
    /// One call in ten moves the monster toward a random horizontal point 1.5 to 5 units away (5
    /// times a factor of 0.3 to 1); the rest return an idle command.
    /// </summary>
    public static CommandBase getMonsterIdleCommand(Character monster)
    {
        if (Utility.Probability(0.1f))
        {
            Vector3 dir = Utility.getRandomHorizonDir();
            Vector3 distance = dir * 5 * (UnityEngine.Random.Range(0.3f, 1f));
            Vector3 result = monster.transform.position + distance;
            return new CommandMoveTo(monster, result);
        }
        else
        {
            return new CommandIdle(monster);
        }
    }
    public static GameObject createGameObject(string prefabPath)
    {
        return GameObjectManager.Instance.CreateGameObject(prefabPath);
    }
    /// <summary>
    /// True when CalculatePath finds a complete path with area mask 1 &lt;&lt; 22; a partial path,
    /// to a region not joined to the source, does not count.
    /// </summary>
    public static bool CanReach(Vector3 srcPos, Vector3 destPos)
    {
        NavMeshPath path = new NavMeshPath();
        
        return NavMesh.CalculatePath(srcPos, destPos, 1 << 22, path) && path.status == NavMeshPathStatus.PathComplete;
    }

    /// <summary>
    /// The ray starts one unit above the point, so a position slightly below the floor surface
    /// still counts as on the floor.
    /// </summary>
    public static bool isOnFloor(Vector3 position)
    {
        Ray r;
        r = new Ray();
        r.direction = -Vector3.up;
        position.y++;
        r.origin = position;
        RaycastHit hit;
        return Physics.Raycast(r, out hit, float.PositiveInfinity, LayerManager.GroundLayerMask);
    }

    /// <summary>
    /// One random offset d in -0.3..0.3 is added to both x and z, so the spot lies on a diagonal; y
    /// is then resnapped to terrain height plus 0.1, and LifeTime is attached.
    /// </summary>
    public static void generateRandomBlood(Vector3 pos)
    {
        if (bloodParent == null)
        {
            bloodParent = new GameObject("BloodParents");
        }
        pos.y += 0.01f;
        string[] bloodTypes = new string[]{"Model/blood1"
            ,"Model/blood2","Model/blood3"};
        GameObject go = GameObjectManager.Instance.CreateGameObject("Model/BloodEffect");
        go.transform.parent = bloodParent.transform;
        float d = UnityEngine.Random.Range(-0.3f,0.3f);
        Vector3 npos = new Vector3(d + pos.x, 0, d + pos.z);
        npos.y = getSceneHeight(npos.x, npos.z) + 0.1f;
        go.transform.position = npos;

        go.AddComponent<LifeTime>();
    }

    public static T addComponent<T>(GameObject go) where T: Component
    {
        return go.AddComponent<T>();
    }
   
    /// <summary>
    /// An empty list, or points all at least 100000 away, yields Vector3.zero; ties keep the
    /// earlier point.
    /// </summary>
    public static Vector3 getNearstPosition(Vector3 pos, List<Vector3> positions)
    {
        Vector3 dest = Vector3.zero;
        float nearestDist = 100000;
        foreach (Vector3 p in positions)
        {
            float dist = (pos - p).magnitude;
            if (dist<nearestDist)
            {
                nearestDist = dist;
                dest = p;
            }
        }
        return dest;
    }


    //解析字符串坐标数据
    public static Vector3 ParseVector3(string oldPos)
    {
        if (string.IsNullOrEmpty(oldPos))
        {
            return Vector3.zero;
        }
        // "1.5,0,-2" gives (1.5, 0, -2); parts after the third are ignored, fewer than three throw
        // IndexOutOfRangeException, and non-numeric parts throw FormatException.
        string[] sps = oldPos.Split(',');
        return new Vector3(Convert.ToSingle(sps[0]), Convert.ToSingle(sps[1]), Convert.ToSingle(sps[2]));
    }

    /// <summary>
    /// True on even frame numbers, so callers can work every other frame.
    /// </summary>
    internal static bool SkipTick()
    {
        return Time.frameCount % 2 == 0;
    }

    internal static string I18NText(string key)
    {
        return Localization.instance.Get(key);
    }

    /// <summary>
    /// Frame 0 of the exception's trace is where it was thrown; GetFileLineNumber gives 0 when no
    /// line information is available.
    /// </summary>
    internal static int ExceptionLineNum(Exception ex)
    {
        StackTrace st = new StackTrace(ex, true);
        StackFrame sf = st.GetFrame(0);
        return sf.GetFileLineNumber();
    }

    internal static string RandomDeadBloodName()
    {
        string RdType = "DeadBlood2";
        if (Probability(0.2f))
        {
            RdType = "DeadBlood1";
        }

        return RdType;
    }

    /*Change Tags including layer*/
    public static void ChangeTagsRecursively(Transform trans, string tagName)
    {
        // Touches only descendants, not trans itself, and also moves each of them onto layer 15.
        foreach (Transform child in trans)
        {
            child.gameObject.tag = tagName;
            child.gameObject.layer = LayerManager.DeadBody;
            ChangeTagsRecursively(child, tagName);
        }
    }

    static Shader dissolveShader;
    static Texture2D DissolveSrc;
    static Texture2D DissolveSrcBump;

    /// <summary>
    /// The shader and both textures are loaded once into the static fields, then bound to every
    /// material passed in.
    /// </summary>
    public static void SetDissolveShader(Material mat, Color mainColor)
    {
        if (dissolveShader == null)
        {
            dissolveShader = Shader.Find("TheSaints/Dissolve");
        }
        if (DissolveSrc == null)
        {
            DissolveSrc = Resources.Load("Others/Dissolve/Clouds_construktor", typeof(Texture2D)) as Texture2D;
        }
        if (DissolveSrcBump == null)
        {
            DissolveSrcBump = Resources.Load("Others/Dissolve/Clouds_NRM", typeof(Texture2D)) as Texture2D;
        }

        mat.shader = dissolveShader;
        mat.SetTexture("_DissolveSrc", DissolveSrc);
        mat.SetTexture("_DissolveSrcBump", DissolveSrcBump);
        mat.SetColor("_Color", mainColor);
        mat.SetColor("_SpecColor", Color.black);
        mat.SetColor("_DissColor", Color.black);
    }
    /// <summary>
    /// Reading .material gives each renderer its own material copy, leaving the shared asset
    /// untouched; each changed renderer also gets a Timed component.
    /// </summary>
    public static void SetDissolve(GameObject gameObject, Color mainColor, bool containSkinMesh, bool containMesh)
    {
        if (containSkinMesh)
        {
            SkinnedMeshRenderer[] skinnedMeshs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer mesh in skinnedMeshs)
            {
                SetDissolveShader(mesh.material, mainColor);
                mesh.gameObject.AddComponent<Timed>();
            }
        }
        if (containMesh)
        {
            MeshRenderer[] meshs = gameObject.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mesh in meshs)
            {
                SetDissolveShader(mesh.material, mainColor);
                mesh.gameObject.AddComponent<Timed>();
            }
        }
    }

    public static void SetDissolveAll(GameObject go, Color mainColor)
    {
        SetDissolve(go, mainColor, true, true);
    }
    public static void SetSkinnedMeshDissolve(GameObject go, Color mainColor)
    {
        SetDissolve(go, mainColor, true, false);
    }
    public static void SetMeshDissolve(GameObject go, Color mainColor)
    {
        SetDissolve(go, mainColor, false, true);
    }

    //将粒子显示在前端
    internal static void ChangeRQFront(GameObject particle)
    {
        Renderer[] rs = particle.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            // A high render queue draws these renderers after lower-queue geometry; .material
            // again copies each renderer's material.
            r.material.renderQueue = 5001;
        }
    }

    //判断目标是否在自己扇形范围内，如果在，则是true
    internal static bool CheckInAngle(Character me, Character enemy, float angle)
    {
        // Vector3.Angle is unsigned (0 to 180), so angle is half the sector width: with 60, an
        // enemy 50° to either side is inside, giving a 120° sector.
        Vector3 meDirection = enemy.getRealPosition() - me.getRealPosition();
        float enemyAngle = Vector3.Angle(me.transform.forward, meDirection);
        return enemyAngle < angle;
    }

    /// <summary>
    /// 3 or more gives RateS, 2 gives RateB, and every other value, including 0 and negatives,
    /// gives RateA.
    /// </summary>
    internal static string GetSpriteName4Star(int star)
    {
        string sName = "RateA";
        if (star>=3)
        {
            sName = "RateS";
        }
        else if (star == 2)
        {
            sName = "RateB";
        }
        return sName;
    }

    /// <summary>
    /// 关卡对应的评星
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public static string GetSpriteName4StarInLevel(int star)
    {
        string sName = "jiangzhang --1";//一星级
        if (star>=3)
        {
            sName = "jiangzhang --3";
        }
        else if (star == 2)
        {
            sName = "jiangzhang --2";
        }
        return sName;
    }

    //角色默认装备
    internal static Equipment RoleDefaultClothes(PlayerType playerType)
    {
        // Unknown player types fall back to id 100. Whatever the DB_EQUIP lookup returns, null
        // included, becomes EquipCfg.
        int defaultEquipId = 100;
        switch (playerType)
        {
            case PlayerType.WARRIOR:
                defaultEquipId = 100;
                break;
            case PlayerType.WIZARD:
                defaultEquipId = 101;
                break;
            case PlayerType.SUMMONER:
                defaultEquipId = 102;
                break;
            case PlayerType.BOXER:
                defaultEquipId = 103;
                break;
            default:
                break;
        }

        COMMON_DBC eqDBC = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_EQUIP);
        DBC_EQUIP cfg = eqDBC.Search_Index_EQU<DBC_EQUIP>(defaultEquipId);
        Equipment eq = new Equipment();
        eq.EquipCfg = cfg;
        eq.IType = ItemType.Clothes;
        return eq;
    }

    /// <summary>
    /// Aims at the nearest monster, else at the first spawn collider; returns false only when
    /// neither exists, leaving targetPos zero.
    /// </summary>
    internal static bool NearTagPos(Vector3 myPos, out Vector3 targetPos)
    {
        targetPos = Vector3.zero;
        Monster nearest = MonsterGenerator.Instance.getNearestMonster(myPos);
        if (nearest!=null)
        {
            targetPos = nearest.getRealPosition();
        }
        else
        {
            if (ColliderGenMonster.AllColliders.Count==0)
            {
                 return false;
            }
            targetPos = ColliderGenMonster.AllColliders[0].transform.position;
        }
        
        return true;
    }


    static List<GuideType> enableGuides = new List<GuideType>();
    /// <summary>
    /// GE_SHOW_GUIDE is pushed only while the guide is still needed, but the id is recorded either
    /// way, so a later FinishGuide still marks it finished and hides it.
    /// </summary>
    internal static bool NeedGuide(GuideType guideID)
    {
        bool traceThisGuide = GameInfoManager.Instance.CheckNeedGuide(guideID);
        if (traceThisGuide)
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_GUIDE, (int)guideID);
        }
        if (!enableGuides.Contains(guideID))
        {
            enableGuides.Add(guideID);
        }
        return traceThisGuide;
    }


    /// <summary>
    /// Does nothing for ids never passed to NeedGuide.
    /// </summary>
    internal static void FinishGuide(GuideType guideID)
    {
        if (!enableGuides.Contains(guideID))
        {
            return;
        }
        enableGuides.Remove(guideID);
        GameInfoManager.Instance.FinishGuide(guideID);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_HIDE_GUIDE, (int)guideID);
    }

    /// <summary>
    /// 检查引导是否完成
    /// </summary>
    /// <param name="gType"></param>
    /// <returns></returns>
    public static bool IsFinishGuide(GuideType gType)
    {
        return !GameInfoManager.Instance.CheckNeedGuide(gType);
    }

    /// <summary>
    /// The path is relative to Resources/Audios; a missing clip is logged and null is returned.
    /// </summary>
    internal static AudioClip GetAudioClip(string soundPath)
    {
        AudioClip clip = Resources.Load("Audios/" + soundPath, typeof(AudioClip)) as AudioClip;
        if (clip == null)
        {
            LogManager.LogError("无法加载声音文件:" + soundPath);
        }
        return clip;
    }

    /// <summary>
    /// On a shortfall, it asks the player to buy and passes the full required amount rather than
    /// the difference.
    /// </summary>
    internal static bool CheckGoldEnough(int needGold)
    {
        int myGold = GameInfoManager.Instance.Infos.Gold;
        //金币不够则需要购买
        if (myGold < needGold)
        {
            UIManager.Instance.AskBuyGoldForRequired(needGold, Utility.I18NText("UI_120"));
            return false;
        }

        return true;
    }


    /// <summary>
    /// Starts from the first renderer's bounds so the world origin is not pulled in; with no
    /// renderers it returns default bounds at the origin with zero size.
    /// </summary>
    public static Bounds GetCombineRenderBound(GameObject go)
    {
        Renderer[] rs = go.GetComponentsInChildren<Renderer>();
        Bounds b = default(Bounds);
        if (rs == null || rs.Length==0)
        {
            return b;
        }

        b = rs[0].bounds;
        foreach (Renderer item in rs)
        {
            b.Encapsulate(item.bounds);
        }
        return b;
    }

    internal static void TurnInvincible(Character p)
    {
        p.buffManager.AddBuff(Define.BuffInvincible);
    }

    /// <summary>
    /// 加载原始的材质
    /// </summary>
    /// <param name="matName"></param>
    /// <returns></returns>
    internal static Material LoadOriginalMaterial(string matName)
    {
        // Unity appends " (Instance)" to the names of per-renderer material copies, so stripping
        // it gives the asset name under Resources/Materials; null if not found.
        matName = matName.Replace(" (Instance)", string.Empty);
        return Resources.Load("Materials/" + matName) as Material;
    }

    /// <summary>
    /// 根据所需装备金额购买推荐礼包
    /// </summary>
    /// <param name="equipGold"></param>
    internal static void AutoBuyGold(int equipGold)
    {
        // If Msg_2002_1 is 500 and Msg_2003_1 is 2000, then 300 gold asks for the first pack, 1500
        // for the second, and 2000 or more for the third; non-numeric text throws FormatException.
        if (equipGold < System.Convert.ToInt32(I18NText("Msg_2002_1")))
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_moneygift1");
        }
        else if (equipGold < System.Convert.ToInt32(I18NText("Msg_2003_1")))
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_moneygift2");
        }
        else
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_BUY_ASK, "cn.pritavio.thesaints2.shop_moneygift3");
        }
    }
}
