// Stand-in for NGUI's UIProgressBar, UISlider and UISliderColors: the value (0..1) is kept and onChange runs when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
    public float sliderValue
    {
        get { return value; }
        set { this.value = value; }
    }
}

public class UISliderColors : MonoBehaviour
{
}
