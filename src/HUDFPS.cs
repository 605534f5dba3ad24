/*
 * Shows the average frame rate in a UILabel, refreshed every updateInterval seconds and prefixed
 * with one of three color tags for below 10, below 30, and 30 or more. It disables itself when no
 * label is assigned.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    public UILabel fpsText;

    private float accum;

    private int frames;

    private float timeleft;

    private void Start()
    {
        if (this.fpsText == null)
        {
            Debug.Log("UtilityFramesPerSecond needs a UILabel component!");
            base.enabled = false;
            return;
        }
        this.timeleft = this.updateInterval;
    }

    private void Update()
    {
        this.timeleft -= Time.deltaTime;
        // Adds the instantaneous FPS of each frame, scaled by timeScale, so 30 frames of 1/60 s at
        // scale 1 give 1800 / 30 = 60 FPS. At timeScale 0 each frame adds 0.
        this.accum += Time.timeScale / Time.deltaTime;
        this.frames++;
        if (this.timeleft <= 0.0)
        {
            float fps = this.accum / this.frames;
            string fpsLine = string.Format("{0:F2} FPS", fps);
            string color = string.Empty;
            if (fps < 10f)
            {
                color = "[FF0000]";
            }
            else if (fps < 30f)
            {
                color = "[FFD700]";
            }
            else
            {
                color = "[00FF00]";
            }
            this.fpsText.text = color + fpsLine;
            this.timeleft = this.updateInterval;
            this.accum = 0f;
            this.frames = 0;
        }
    }
}
