// Stand-in for NGUI's UIPanel: holds alpha and its clipping region (clipRange is the base region moved by clipOffset).
using UnityEngine;

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
    Vector4 mClipRange;
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Vector4 clipRange
    {
        get { return new Vector4(mClipRange.x + clipOffset.x, mClipRange.y + clipOffset.y, mClipRange.z, mClipRange.w); }
        set { mClipRange = new Vector4(value.x - clipOffset.x, value.y - clipOffset.y, value.z, value.w); }
    }
}
