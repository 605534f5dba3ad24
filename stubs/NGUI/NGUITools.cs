// Stand-in for NGUI's NGUITools: the two helpers the game calls.
using UnityEngine;

public static class NGUITools
{
    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

    // The first enabled camera that draws the given layer: here every camera draws every layer.
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if (cam.enabled) return cam;
        return null;
    }
}
