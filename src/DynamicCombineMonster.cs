/*
 * Merges the skinned meshes of live monsters, dead bodies and scene objects into combined meshes
 * through three bakers, and keeps the monster mesh in step with spawns and level changes. Start
 * subscribes HandlerEvents to four game events. A new or updated monster arms a half-second timer
 * instead of rebuilding at once, and Update performs one UpdateMonster rebuild when that timer
 * expires, so several events inside the window lead to a single rebuild. Finishing or leaving a
 * level destroys the monster and dead-body meshes. Other code adds and removes bodies and scene
 * objects directly through the public Dynamic methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DynamicCombineMonster : MonoBehaviour
{

    /// <summary>
    /// Set in Awake with no guard, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static DynamicCombineMonster Instance;

    public MB2_MeshBaker meshbakerMonster;
    public MB2_MeshBaker meshbakerDeadbody;
    public MB2_MultiMeshBaker meshbakerSceneObjs;
    
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_NEW_MONSTER, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_UPDATE_COMBINED_MONSTER, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, HandlerEvents);
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_EXIT_LEVEL, HandlerEvents);
    }


    /// <summary>
    /// Deadline for the pending monster rebuild, where DateTime.MinValue means nothing is pending.
    /// Each new event moves it to now plus 0.5 s, so events at 0.0 s and 0.3 s give a single
    /// rebuild near 0.8 s.
    /// </summary>
    private  System.DateTime StartTime = DateTime.MinValue;
    public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
    {
        if (gameEventId == GAME_EVENT_ID.GE_NEW_MONSTER || gameEventId == GAME_EVENT_ID.GE_UPDATE_COMBINED_MONSTER)
        {
            StartTime = System.DateTime.Now.AddSeconds(0.5f);
        }
        else if (gameEventId == GAME_EVENT_ID.GE_FINISH_LEVEL || gameEventId == GAME_EVENT_ID.GE_EXIT_LEVEL)
        {
            ReleaseAll();
        }
    }


    /// <summary>
    /// Only the monster and dead-body bakers are cleared, so the scene-object baker keeps its mesh
    /// when a level ends.
    /// </summary>
    void ReleaseAll()
    {
        meshbakerMonster.DestroyMesh();
        meshbakerDeadbody.DestroyMesh();
    }

    /// <summary>
    /// 更新整个怪物
    /// </summary>
    public void UpdateMonster()
    {
        List<Monster> allMonsters = MonsterGenerator.Instance.getAllNpc();
        List<GameObject> allGos = new List<GameObject>();
        // Every monster from the generator is marked IsCombined, and all of its
        // SkinnedMeshRenderer children go to the monster baker in one batch, including monsters
        // that were already combined.
        for (int i = 0; i < allMonsters.Count; i++)
        {
            allMonsters[i].IsCombined = true;
            SkinnedMeshRenderer[] comps = allMonsters[i].GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer comp in comps)
            {
                allGos.Add(comp.gameObject);
            }
        }

        AddGo(allGos.ToArray());
    }

    internal void AddGo(GameObject[] objs)
    {
        if (objs == null || objs.Length == 0)
            return;

        // Adds the objects, rebuilds the combined mesh, and only then turns off the source
        // renderers, so the originals and the combined mesh are not drawn together.
        meshbakerMonster.AddDeleteGameObjects(objs, null);
        meshbakerMonster.Apply();
        meshbakerMonster.EnableDisableSourceObjectRenderers(false);

        UpdateAttr(meshbakerMonster);
    }

    internal void DelMonster(Monster npc)
    {
        // Removal clears IsCombined and takes the meshes out of the baker, but does not turn the
        // source renderers back on.
        npc.IsCombined = false;
        SkinnedMeshRenderer[] comps = npc.GetComponentsInChildren<SkinnedMeshRenderer>();
        GameObject[] objs = new GameObject[comps.Length];
        for (int i = 0; i < comps.Length; i++)
        {
            objs[i] = comps[i].gameObject;
        }
        DelGo(objs);
    }

    internal void DelGo(GameObject[] objs)
    {
        if (objs == null || objs.Length == 0)
            return;

        meshbakerMonster.AddDeleteGameObjects(null, objs);
        meshbakerMonster.Apply();
    }

    /// <summary>
    /// Takes the first SkinnedMeshRenderer under the baker's result object and sets it to keep
    /// updating when offscreen and to use light probes. Both the monster and dead-body paths call
    /// it after each add.
    /// </summary>
    private void UpdateAttr(MB2_MeshBaker meshbaker)
    {
        SkinnedMeshRenderer combinedRenderer = meshbaker.resultSceneObject.GetComponentInChildren<SkinnedMeshRenderer>();
        combinedRenderer.updateWhenOffscreen = true;
        combinedRenderer.useLightProbes = true;
    }

    void Update()
    {
        // The deadline is checked before the skip-tick test, so skipped ticks never delay a
        // pending rebuild.
        if (StartTime!=DateTime.MinValue&& System.DateTime.Now > StartTime)
        {
            StartTime = DateTime.MinValue;
            UpdateMonster();
        }
        
        if (Utility.SkipTick())
        {
            return;
        }

        // Bounds are recomputed only when a combined object exists, it has bones, and the
        // generator reports at least one combined monster.
        if (meshbakerMonster.resultSceneObject != null && meshbakerMonster.meshCombiner.GetBones().Length > 0 && MonsterGenerator.Instance.CombinedMonsterNum()!=0)
        {
            meshbakerMonster.UpdateSkinnedMeshApproximateBounds();
        }
    }


    public void DynamicAddDeadBody(GameObject[] allGo)
    {
        // Null entries are dropped before the batch goes to the dead-body baker. The scene-object
        // methods pass their arrays straight through without this filter.
        List<GameObject> allTargets = new List<GameObject>();
        for (int i = 0; i < allGo.Length; i++)
        {
            if (allGo[i] != null)
                allTargets.Add(allGo[i]);
        }

        meshbakerDeadbody.AddDeleteGameObjects(allTargets.ToArray(), null);
        meshbakerDeadbody.Apply();

        meshbakerDeadbody.EnableDisableSourceObjectRenderers(false);

        UpdateAttr(meshbakerDeadbody);
    }

    public void DynamicDelDeadBody(GameObject[] allGo)
    {
        List<GameObject> allTargets = new List<GameObject>();
        for (int i = 0; i < allGo.Length; i++)
        {
            if (allGo[i] != null)
                allTargets.Add(allGo[i]);
        }

        meshbakerDeadbody.AddDeleteGameObjects(null, allTargets.ToArray());
        meshbakerDeadbody.Apply();
    }

    public void DynamicAddSceneObjs(GameObject[] allObj)
    {
        meshbakerSceneObjs.AddDeleteGameObjects(allObj, null);
        meshbakerSceneObjs.Apply();

        meshbakerSceneObjs.EnableDisableSourceObjectRenderers(false);
    }

    public void DynamicDelSceneObjs(GameObject[] allGo)
    {
        meshbakerSceneObjs.AddDeleteGameObjects(null, allGo);
        meshbakerSceneObjs.Apply();      
    }
}
