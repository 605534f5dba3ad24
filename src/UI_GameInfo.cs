/*
 * A panel that replays its position tween from the start each time it is enabled and hides itself
 * when ExitWindow is called.
 */
using UnityEngine;

public class UI_GameInfo : MonoBehaviour {


    public TweenPosition tpInfo;

    void OnEnable()
    {
        ResetTweenPosition();
    }

    void ResetTweenPosition()
    {
        tpInfo.Reset();
        tpInfo.enabled = true;
    }

    public void ExitWindow()
    {
        gameObject.SetActive(false);
    }
}
