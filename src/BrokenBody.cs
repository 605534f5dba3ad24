/*
 * Dismembers a monster as it weakens: below half HP its left arm comes off, below a quarter its
 * right arm, each with a blood spurt and a growl; the head can be cut off at death. The limbs are
 * found by bone name and hidden by scaling them to nothing. Dissolve fades the rigid meshes with
 * the body, and Destroy removes what it spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrokenBody : MonoBehaviour
{
    List<GameObject> effects = new List<GameObject>();
    bool leftArmBroken;
    bool rightArmBroken;
    bool headBroken;

    public void BrokenByHp(float hpPer, int level)
    {
        if (!leftArmBroken && hpPer < 0.5f)
        {
            leftArmBroken = BreakBone("L UpperArm", Define.Particle_BloodLArm);
        }
        if (!rightArmBroken && hpPer < 0.25f)
        {
            rightArmBroken = BreakBone("R UpperArm", Define.Particle_BloodRArm);
        }
    }

    public void BrokenHead()
    {
        if (!headBroken)
        {
            headBroken = BreakBone("Head", Define.Particle_BloodNeck);
        }
    }

    bool BreakBone(string boneName, string bloodEffect)
    {
        Transform bone = FindBone(boneName);
        if (bone == null)
        {
            return false;
        }
        bone.localScale = Vector3.zero;
        effects.Add(GameGoManager.Instance.GenerateEffect(bloodEffect, bone.parent, Vector3.zero, 2f));
        GetComponent<Character>().PlayAudioByName(Define.Sound_BrokenBody);
        return true;
    }

    Transform FindBone(string boneName)
    {
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.name.EndsWith(boneName))
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// The object that holds the skinned mesh (the visible body), or this one.
    /// </summary>
    public GameObject GetRealRenderGo()
    {
        SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
        return smr != null ? smr.gameObject : gameObject;
    }

    public void Dissolve()
    {
        Utility.SetMeshDissolve(gameObject, Color.white);
    }

    public void Destroy()
    {
        foreach (GameObject go in effects)
        {
            if (go != null)
            {
                Object.Destroy(go);
            }
        }
        effects.Clear();
    }
}
