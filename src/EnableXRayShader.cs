/*
 * Swaps the player's renderers to an x-ray material while a line from the main camera to a point
 * above the player hits something in the default layer mask, and restores the original materials
 * once that line is clear. Start records each renderer's material in oldMats, keyed by renderer.
 * Update, which returns early on ticks rejected by Utility.SkipTick, flips enterXray so that the
 * swap and the restore each happen only on a transition and not on every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableXRayShader : MonoBehaviour
{
    public Player me;
    public Shader xray;
    /// <summary>
    /// Filled once in Start from every renderer under the player, inactive ones included. A
    /// renderer added later has no entry and is reported through LogManager when materials are
    /// restored.
    /// </summary>
    private Dictionary<Renderer, Material> oldMats = new Dictionary<Renderer, Material>();
    private Material xRaymat;
    private bool enterXray;

    void Start()
    {
        xray = Shader.Find("TheSaints/XRay");
        xRaymat = Resources.Load("Others/XRayMat") as Material;
        SkinnedMeshRenderer[] smrs = me.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            if (!oldMats.ContainsKey(smr))
            {
                // Reading material gives each renderer its own material instance, and that
                // instance is the one saved here and put back later.
                oldMats.Add(smr, smr.material);
            }
        }

        MeshRenderer[] mrs = me.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mr in mrs)
        {
            if (!oldMats.ContainsKey(mr))
            {
                oldMats.Add(mr, mr.material);
            }
        }
    }

    void Update()
    {
        if (Utility.SkipTick())
        {
            return;
        }

        if (me != null)
        {
            if (IsBehind())
            {
                if (!this.enterXray)
                {
                    this.enterXray = true;
                    SkinnedMeshRenderer[] smrs = me.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                    foreach (SkinnedMeshRenderer smr in smrs)
                    {
                        // Inactive objects keep their current material during the swap, but the
                        // restore loop still visits them and reassigns their saved material.
                        if (!smr.gameObject.activeSelf)
                            continue;

                        // The part's main texture is copied onto the x-ray material after
                        // assignment, so each part keeps showing its own texture.
                        Texture mainTexture = smr.material.mainTexture;
                        smr.material = xRaymat;
                        smr.material.mainTexture = mainTexture;
                    }

                    MeshRenderer[] mrs = me.GetComponentsInChildren<MeshRenderer>(true);
                    foreach (MeshRenderer mr in mrs)
                    {
                        // Mesh renderers whose name contains "Shadow" are left with their normal
                        // material.
                        if (!mr.gameObject.activeSelf || mr.name.Contains("Shadow"))
                            continue;

                        Texture mainTexture = mr.material.mainTexture;
                        mr.material = xRaymat;
                        mr.material.mainTexture = mainTexture;
                    }
                }
            }
            else
            {
                if (this.enterXray)
                {
                    this.enterXray = false;
                    SkinnedMeshRenderer[] smrs = me.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                    foreach (SkinnedMeshRenderer smr in smrs)
                    {
                        if (oldMats.ContainsKey(smr))
                        {
                            smr.material = oldMats[smr];
                        }
                        else
                        {
                            LogManager.LogError("找不到材质名：" + smr.name);
                        }
                    }

                    MeshRenderer[] mrs = me.GetComponentsInChildren<MeshRenderer>(true);
                    foreach (MeshRenderer mr in mrs)
                    {
                        if (oldMats.ContainsKey(mr))
                        {
                            mr.material = oldMats[mr];
                        }
                        else
                        {
                            LogManager.LogError("找不到材质名：" + mr.name);
                        }
                    }
                }
            }
        }
    }

    bool IsBehind()
    {
        if (Camera.main == null)
        {
            return false;
        }
        RaycastHit hit;
        Vector3 startpos = Camera.main.transform.position;
        int layerMask = LayerManager.DefaultLayerMask; //你所关心的layer
        // The target point is 2 units above the player's position. Any hit on the default layer
        // mask between the camera and that point counts as the player being hidden.
        Vector3 endpos = me.transform.position + new Vector3(0f, 2f, 0f);
        if (Physics.Linecast(startpos, endpos, out hit, layerMask)) //检测障碍物阻挡
        {
            return true;
        }
        return false;
    }
}
