// Stand-in for NGUI's UICamera: marks a camera as the UI event camera; static lastTouchPosition, currentCamera, mainCamera, Raycast.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static List<UICamera> list = new List<UICamera>();

    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Camera currentCamera = null;

    public static Camera mainCamera
    {
        get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
    }

    void OnEnable()
    {
        list.Add(this);
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    void OnDisable() { list.Remove(this); }

    // True when the screen point hits a collider the UI cameras send events to.
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        foreach (UICamera uc in list)
        {
            Camera cam = uc.GetComponent<Camera>();
            if (cam == null) continue;
            currentCamera = cam;
            Ray ray = cam.ScreenPointToRay(inPos);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, -1)) return true;
        }
        hit = new RaycastHit();
        return false;
    }
}
