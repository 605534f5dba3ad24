/*
 * Flashes a monster's skinned renderers when it is hit, and can pulse them red as a warning.
 * Initial sets every material's color to half white and records the time, and UpdateHitBright
 * restores the saved materials and a black color after 300 ms. StartHitWarning makes
 * UpdateHitWarning move the red channel up and down each frame until StopHitWarning sets black and
 * restores the saved materials.
 */
using UnityEngine;
using System;

public class HitBright : MonoBehaviour
{
    /// <summary>
    /// Milliseconds, compared against wall-clock DateTime rather than game time.
    /// </summary>
    private const float BrightTime = 300;
    private Color brightColor = Color.white*0.5f;
    private Color normalColor = Color.black;
    private Color warningColor = Color.black;
    private const float defaultWarningDelta = 0.5f;
    private float warningColorDelta = defaultWarningDelta;
    /// <summary>
    /// The red channel swings between about 0 and 0.5 at 0.5 per second, so each rise or fall takes
    /// about one second.
    /// </summary>
    private float warningColorMax = 0.5f;

    private Monster monster;

    private SkinnedMeshRenderer[] allRenders;
    /// <summary>
    /// Matches allRenders index for index. Both are captured once in Awake, so renderers added
    /// later are never flashed. If no renderers are found this stays null, and the loops over
    /// allRenders run zero times.
    /// </summary>
    private Material[] oldMaterials;
    private DateTime hitBrightStartTime = DateTime.MinValue;

    private bool startWarning;

    void Awake()
    {
        SaveOldMaterials();
    }

    void Update()
    {
        UpdateHitBright();
        UpdateHitWarning();
    }

    public void Initial()
    {
        if (monster == null)
        {
            monster = this.GetComponent<Monster>();
        }

        hitBrightStartTime = System.DateTime.Now;
        ChangeColor(brightColor);
    }

    private void UpdateHitBright()
    {
        if (hitBrightStartTime != System.DateTime.MinValue)
        {
            float deltaTime = (float)(System.DateTime.Now - hitBrightStartTime).TotalMilliseconds;
            if (deltaTime > BrightTime)
            {
                hitBrightStartTime = System.DateTime.MinValue;
                Release();
            }
        }
    }

    void ResetMaterials()
    {
        for (int i = 0; i < allRenders.Length; i++)
        {
            allRenders[i].material = oldMaterials[i];
        }
    }

    void SaveOldMaterials()
    {
        this.allRenders = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (this.allRenders != null && allRenders.Length > 0)
        {
            this.oldMaterials = new Material[allRenders.Length];
            for (int i = 0; i < allRenders.Length; i++)
            {
                this.oldMaterials[i] = this.allRenders[i].material;
            }
        }
    }

    void ChangeColor(Color newColor)
    {
        for (int i = 0; i < allRenders.Length; i++)
        {
            allRenders[i].material.color = newColor;
        }
    }

    void Release()
    {
        ResetMaterials();
        ChangeColor(normalColor);
    }

    internal void StartHitWarning()
    {
        startWarning = true;
        warningColor = new Color(0.5f, 0f, 0f, 1f);
    }

    internal void StopHitWarning()
    {
        startWarning = false;
        ChangeColor(Color.black);
        ResetMaterials();
    }

    private void UpdateHitWarning()
    {
        if (startWarning)
        {
            // The bounds are checked before stepping, so r can pass 0.5 or drop below 0 by one
            // frame's step before it turns. For example, 0.49 with a 0.05 s frame becomes 0.515,
            // and the next frame reverses.
            if (warningColor.r > warningColorMax)
            {
                warningColorDelta = -defaultWarningDelta;
            }
            else if (warningColor.r < 0)
            {
                warningColorDelta = defaultWarningDelta;
            }

            warningColor.r += warningColorDelta * Time.deltaTime;
            ChangeColor(warningColor);
        }
    }
}
