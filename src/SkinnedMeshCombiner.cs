/*
 * Merges all child SkinnedMeshRenderers into one renderer on this object at start. It gathers
 * their bones and bone weights, combines their meshes into a single submesh and packs their main
 * textures into one atlas. It then remaps the UVs into the atlas and assigns a Diffuse material,
 * bones, weights and bind poses. The source child objects are destroyed. Everything is collected
 * in one pass over the meshes in the same order, so weights, bones, vertex counts and atlas rects
 * line up by mesh index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour {

    // Use this for initialization
    void Start() {

        SkinnedMeshRenderer[] meshes = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> bones = new List<Transform>();
        List<BoneWeight> weights = new List<BoneWeight>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();

        int subMeshCount = 0;
        // This sums submesh counts, not vertices. Only one slot per mesh is used below, which fits
        // when every mesh has at least one submesh.
        foreach (SkinnedMeshRenderer smr in meshes)
            subMeshCount += smr.sharedMesh.subMeshCount;

        int[] vertexCounts = new int[subMeshCount];
        int boneOffset = 0;
        for (int i = 0; i < meshes.Length; i++) {
            SkinnedMeshRenderer smr = meshes[i];

            BoneWeight[] meshBoneWeight = smr.sharedMesh.boneWeights;

            foreach (BoneWeight bw in meshBoneWeight) {
                BoneWeight bwNew = bw;
                // Offsetting by the bones already gathered makes indices point into the combined
                // array: if the first mesh has 20 bones, the second mesh's index 3 becomes 23.
                bwNew.boneIndex0 += boneOffset;
                bwNew.boneIndex1 += boneOffset;
                bwNew.boneIndex2 += boneOffset;
                bwNew.boneIndex3 += boneOffset;
                weights.Add(bwNew);
            }
            boneOffset += smr.bones.Length;

            Transform[] meshBones = smr.bones;
            foreach (Transform b in meshBones)
                bones.Add(b);

            // The UV loop picks atlas rects by mesh order, so every mesh contributes a texture here:
            // one without a main texture takes a white one, as its material shows.
            if (smr.material.mainTexture != null)
                textures.Add(smr.renderer.material.mainTexture as Texture2D);
            else
                textures.Add(Texture2D.whiteTexture);

            CombineInstance combiner = new CombineInstance();
            combiner.mesh = smr.sharedMesh;
            vertexCounts[i] = combiner.mesh.vertexCount;
            combiner.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
            combineInstances.Add(combiner);

            // Destroy is deferred to the end of the frame, so smr's data stays readable for the
            // rest of this loop.
            Destroy(smr.gameObject);
        }


        List<Matrix4x4> bindposes = new List<Matrix4x4>();
        for (int i = 0; i < bones.Count; i++)
            bindposes.Add(bones[i].worldToLocalMatrix * transform.localToWorldMatrix);

        SkinnedMeshRenderer r = gameObject.AddComponent<SkinnedMeshRenderer>();
        r.sharedMesh = new Mesh();
        // mergeSubMeshes and useMatrices are true: all vertices go into one submesh, moved into
        // this object's space by each instance's matrix and appended in mesh order.
        r.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);

        // PackTextures resizes this texture as needed with zero padding. It returns one normalized
        // rect per input texture, in input order.
        Texture2D atlas = new Texture2D(128, 128);
        Rect[] rects = atlas.PackTextures(textures.ToArray(), 0);

        Vector2[] uvs = r.sharedMesh.uv;
        Vector2[] atlasUVs = new Vector2[uvs.Length];


        int meshIndex = 0;
        int verticesBefore = 0;
        // meshIndex is the current mesh and its atlas rect; verticesBefore counts the vertices of
        // earlier meshes, and both advance when i passes the end of that mesh, before its UV is
        // lerped. Each UV is lerped into its rect: rect x 0.5 to 1 with uv x 0.2 gives 0.6.
        for (int i = 0; i < atlasUVs.Length; i++) {
            if (i >= (vertexCounts[meshIndex] + verticesBefore)) {
                verticesBefore += vertexCounts[meshIndex];
                meshIndex++;
            }
            atlasUVs[i].x = Mathf.Lerp(rects[meshIndex].xMin, rects[meshIndex].xMax, uvs[i].x);
            atlasUVs[i].y = Mathf.Lerp(rects[meshIndex].yMin, rects[meshIndex].yMax, uvs[i].y);
        }

        Material newMaterial = new Material(Shader.Find("Diffuse"));
        newMaterial.mainTexture = atlas;

        r.sharedMesh.uv = atlasUVs;
        r.sharedMaterial = newMaterial;
        r.bones = bones.ToArray();
        // The weights list was filled in the same mesh order as CombineMeshes appends vertices, so
        // each weight stays with its vertex.
        r.sharedMesh.boneWeights = weights.ToArray();
        r.sharedMesh.bindposes = bindposes.ToArray();
        r.sharedMesh.RecalculateBounds();
    }
}
