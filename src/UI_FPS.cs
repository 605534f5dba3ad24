/*
 * Shows a frame-rate reading on a label, refreshed every updateInterval seconds. It also holds a
 * JSON round-trip test of Equipment through GameInfoManager that logs whether serializing and
 * deserializing each succeeded.
 */
using UnityEngine;

public class UI_FPS : MonoBehaviour {

    #region 测试Json序列化
    public void TestJson()
    {
        Equipment equip = new Equipment();
        string json = GameInfoManager.Serialize<Equipment>(equip);

        LogManager.Log(string.IsNullOrEmpty(json) ? "序列化失败" : "序列化成功，结果：" + json);

        Equipment newEquip = null;
        newEquip = GameInfoManager.Desrialize<Equipment>(newEquip, json);

        LogManager.Log(newEquip == null ? "反序列化失败" : "反序列化成功");

    }
    #endregion

    public UILabel fpsLabel;

    public float updateInterval = 0.5f;


    private float accum = 0;
    private int frames = 0;
    /// <summary>
    /// Seconds left in the current interval; Start sets it to updateInterval.
    /// </summary>
    private float timeleft;



    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its own rate, timeScale divided by deltaTime, so the label shows the
        // mean of per-frame rates scaled by time scale. At a timeScale of 0, frames add nothing,
        // and the reading drops to 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval

        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            fpsLabel.text = System.String.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
