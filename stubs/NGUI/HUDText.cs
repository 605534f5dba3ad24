// Stand-in for the HUD Text add-on of NGUI: HUDText keeps the texts added to it until they have shown for their stay
// plus a one-second fade; UIFollowTarget keeps its object over its target's screen position.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    internal class Entry
    {
        public string text;
        public float stay;
        public float time;
    }

    internal List<Entry> mList = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration)
    {
        mList.Add(new Entry { text = obj != null ? obj.ToString() : "", stay = stayDuration, time = Time.realtimeSinceStartup });
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        mList.RemoveAll(e => now > e.time + e.stay + 1f);
    }
}

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;

    void Start()
    {
        if (target != null)
        {
            if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
            if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    void LateUpdate()
    {
        if (target == null || gameCamera == null || uiCamera == null) return;
        Vector3 pos = uiCamera.ScreenToWorldPoint(gameCamera.WorldToScreenPoint(target.position));
        pos.z = 0f;
        transform.position = pos;
    }
}
