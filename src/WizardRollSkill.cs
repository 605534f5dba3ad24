/*
 * Plays its base skill while fading the caster out and back in. Before the base skill starts, each
 * non-particle renderer gets a transparent shader, and its original shader and alpha are recorded
 * at the same index. Each tick alpha falls at 510 per second until it reaches 0, then rises again.
 * Release puts the recorded shaders and alpha back.
 */
using UnityEngine;
using System.Collections.Generic;

public class WizardRollSkill : CommandSkill
{
    public WizardRollSkill(DBC_SKILL_CFG skill, Character me) : base(skill, me)
    {

    }

    public override void Init()
    {
        // Runs before base.Init so the material lists exist, and are already transparent, before
        // the first Tick.
        ChangeTransparentShader();
        base.Init();
    }

    public override void Tick()
    {
        base.Tick();
        // This is twice the rate used by CommandWizardRoll: from 255, alpha reaches 0 after about
        // half a second and then climbs.
        float deltaAlpha = -255.0f * TimeSystem.Instance.GetDeltaTime(true) * 2;
        if (revHide)
        {
            deltaAlpha = -deltaAlpha;
        }
        alpha = alpha + deltaAlpha;
        if (alpha <= 0)
        {
            revHide = true;
        }

        foreach (Material mat in allMaterials)
        {
            Color newColor = mat.color;
            newColor.a = alpha / 255.0f;
            mat.color = newColor;
        }
    }

    public override void Release()
    {
        ReFreshShader();
        base.Release();
    }

    private bool revHide;
    // 隐身
    private List<Material> allMaterials;
    private List<Shader> oldShaders;
    private List<float> oldAlpha;
    private float alpha = 255;

    private void ChangeTransparentShader()
    {
        allMaterials = new List<Material>();
        oldShaders = new List<Shader>();
        oldAlpha = new List<float>();

        Renderer[] renderers = Me.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            // Particle renderers are skipped, so effects attached to the caster keep their own
            // shaders.
            if (renderer.gameObject.particleSystem != null)
            {
                continue;
            }

            Material mat = renderer.material;

            oldShaders.Add(mat.shader);
            if (mat.HasProperty("_Color"))
                oldAlpha.Add(mat.color.a);
            else
            {
                oldAlpha.Add(255);
            }

            mat.shader = Shader.Find("Transparent/Diffuse");
            allMaterials.Add(mat);
        }
    }

    private void ReFreshShader()
    {
        // The indexes line up because all three lists were filled in the same loop iteration.
        for (int i = 0; i < allMaterials.Count; i++)
        {
            Material mat = allMaterials[i];
            mat.shader = oldShaders[i];
            if (mat.HasProperty("_Color"))
            {
                Color newColor = mat.color;
                newColor.a = oldAlpha[i];
                mat.color = newColor;
            }
        }
    }

}
