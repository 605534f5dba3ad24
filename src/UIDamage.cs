/*
 * One floating damage number: Init restarts its animation, timer, alpha and scale tween, Tick
 * moves it and reports whether it should stay alive, and Disable hides it for reuse.
 */
using UnityEngine;

/// <summary>
/// 伤害显示
/// </summary>
public class UIDamage
{
    private const float SPEED = 0.1f;

    public UILabel Label
    {
        get;
        set;
    }


    public GameObject AttachGo
    {
        get;
        set;
    }

    public float HeightAdd
    {
        get;
        set;
    }

    public GameObject RootNode
    {
        get;
        set;
    }

    private float startTime;

    public void Init()
    {
        HeightAdd = 0;

        Animation animation = RootNode.GetComponent<Animation>();

        if (animation != null)
        {
            animation.Play();
        }
        startTime = Time.realtimeSinceStartup;
        Label.alpha = 1;
        RootNode.transform.localScale = Vector3.one;
        TweenScale.Begin(RootNode, 1.5f, Vector3.one * 2);

    }

    public bool Tick()
    {
        if (!AttachGo)
        {
            return false;
        }
        // Uses real time, so the half-second hold is unaffected by time scale; until it ends, the
        // label stays where NewDamage put it.
        float elapsed = Time.realtimeSinceStartup - this.startTime;
        if (elapsed <= 0.5f)
        {
            return true;
        }
        // Rise and fade are per call, not per second: 0.1 world units and 0.02 alpha each frame,
        // so alpha reaches zero after 50 ticks.
        HeightAdd += SPEED;

        Vector3 pos = AttachGo.transform.position + new Vector3(0, HeightAdd + 2, 0);
        Vector3 screenpos = Camera.main.WorldToScreenPoint(pos);

        if (screenpos.y >= Screen.height || screenpos.y <= 0)
        {
            return false;
        }

        screenpos.z = 0;
        RootNode.transform.localPosition = screenpos;
        Label.alpha -= 0.02f;
        return true;
    }

    public void Disable()
    {
        RootNode.gameObject.SetActive(false);
        this.AttachGo = null;
        this.HeightAdd = 0;
    }
}
