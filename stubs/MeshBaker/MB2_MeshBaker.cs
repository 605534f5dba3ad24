// Stand-in for Mesh Baker (MB2_MeshBaker, MB2_MultiMeshBaker, MB2_MeshCombiner): keeps the objects it is given and
// shows or hides their renderers; no mesh is built. Apply makes the result object (with a SkinnedMeshRenderer) once.
using System.Collections.Generic;
using UnityEngine;

public class MB2_MeshCombiner
{
    internal List<GameObject> objectsInCombinedMesh = new List<GameObject>();

    // The combined mesh's bones; with nothing built, the transforms of the combined objects stand for them.
    public Transform[] GetBones()
    {
        List<Transform> bones = new List<Transform>();
        foreach (GameObject go in objectsInCombinedMesh)
            if (go != null) bones.Add(go.transform);
        return bones.ToArray();
    }
}

public abstract class MB2_MeshBakerCommon : MonoBehaviour
{
    public GameObject resultSceneObject;
    public MB2_MeshCombiner meshCombiner = new MB2_MeshCombiner();

    public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs)
    {
        List<GameObject> objs = meshCombiner.objectsInCombinedMesh;
        if (deleteGOs != null)
            foreach (GameObject go in deleteGOs) objs.Remove(go);
        if (gos != null)
            foreach (GameObject go in gos)
                if (go != null && !objs.Contains(go)) objs.Add(go);
        return true;
    }

    public void Apply()
    {
        if (resultSceneObject == null)
        {
            resultSceneObject = new GameObject("CombinedMesh-" + name);
            resultSceneObject.transform.parent = transform;
            resultSceneObject.AddComponent<SkinnedMeshRenderer>();
        }
    }

    public void EnableDisableSourceObjectRenderers(bool show)
    {
        foreach (GameObject go in meshCombiner.objectsInCombinedMesh)
        {
            if (go == null) continue;
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) r.enabled = show;
        }
    }

    public void UpdateSkinnedMeshApproximateBounds() { }

    public void DestroyMesh() { meshCombiner.objectsInCombinedMesh.Clear(); }
}

public class MB2_MeshBaker : MB2_MeshBakerCommon { }

public class MB2_MultiMeshBaker : MB2_MeshBakerCommon { }
