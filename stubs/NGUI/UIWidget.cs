// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture): state holders, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth = 0;
    /// <summary>
    /// These are plain fields; NGUI's width and height setters raise a value below minWidth or
    /// minHeight.
    /// </summary>
    public int width = 100;
    public int height = 100;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent }

    public string text = "";
    public Overflow overflowMethod = Overflow.ShrinkContent;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
