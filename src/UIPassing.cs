/*
 * Runs a two-panel curtain transition. Show slides the left and right panels in from off-screen
 * over 0.3 s and runs the queued one-shot callbacks when the left tween ends. Half a second later,
 * FixedUpdate slides the panels back out. The same finish callback fires in both directions, so
 * the isFadeIn and isFadeOut flags tell it which move just ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPassing : MonoBehaviour
{
    public static UIPassing Inst;
    /// <summary>
    /// Real time at which to open the curtain again; 0 means no reopening is pending.
    /// </summary>
    private float startFadeOutTime = 0;

    public GameObject left;

    public GameObject right;

    Vector3 leftFrom = new Vector3(-1000, 0, 0);
    Vector3 rightFrom = new Vector3(1000, 0, 0);
    private TweenPosition tpLeft;
    private TweenPosition tpRight;

    private bool isFadeIn = false;
    private bool isFadeOut = false;

	[HideInInspector]
	List<EventDelegate> onFinishFadeIn = new List<EventDelegate>(); 

    void Awake()
    {
        Inst = this;

        tpLeft = left.AddComponent<TweenPosition>();
        tpLeft.from = leftFrom;
        tpLeft.to = new Vector3(10, 0, 0);
        tpLeft.duration = 0.3f;

        tpRight = right.AddComponent<TweenPosition>();
        tpRight.from = rightFrom;
        tpRight.to = Vector3.zero;
        tpRight.duration = 0.3f;
        // Only the left tween reports finishing. The right tween has the same duration, so both
        // end together.
        EventDelegate.Add(tpLeft.onFinished, new EventDelegate.Callback(FinishFadeIn), false);

        // Plays the tweens in reverse so the panels begin at their off-screen positions.
        FadeOut();
    }

    void FixedUpdate()
    {
        if (startFadeOutTime > 0 && Time.realtimeSinceStartup > startFadeOutTime)
        {
            startFadeOutTime = 0;
            FadeOut();
        }
    }

    public void FinishFadeIn()
    {
        if (isFadeIn)
        {
            isFadeIn = false;

            // Zeroed again in FixedUpdate before FadeOut, so the curtain reopens only once per
            // close.
            startFadeOutTime = Time.realtimeSinceStartup + 0.5f;
			EventDelegate.Execute (onFinishFadeIn);
        }
        else if (isFadeOut)
        {
            isFadeOut = false;
        }
    }

	public void Show(EventDelegate.Callback myEvent)
    {
        if (isFadeIn)
        {
            return;
        }

        // A curtain still opening turns round and closes again; the callback goes in first, as a
        // curtain already closed finishes within FadeIn.
		EventDelegate.Add (onFinishFadeIn, myEvent, true);
        FadeIn();
    }

    void FadeIn()
    {
        isFadeIn = true;
        isFadeOut = false;
        tpLeft.PlayForward();
        tpRight.PlayForward();
    }

    void Hide()
    {
        if (isFadeOut)
        {
            return;
        }

        if (!isFadeIn)
        {
            FadeOut();
        }
    }

    void FadeOut()
    {
        isFadeOut = true;
        tpLeft.PlayReverse();
        tpRight.PlayReverse();
    }
}
