// Stand-in for NGUI's UIToggle: a checked state; toggles sharing a non-zero group act as radio buttons; onChange runs on change.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static List<UIToggle> list = new List<UIToggle>();

    public int group = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive = false;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            if (value && group != 0)
            {
                foreach (UIToggle tg in list.ToArray())
                    if (tg != this && tg != null && tg.group == group) tg.value = false;
            }
            mIsActive = value;
            EventDelegate.Execute(onChange);
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}
