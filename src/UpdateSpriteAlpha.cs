/*
 * Makes this object's sprite blink by moving its alpha between 0 and 1 at two units per second, so
 * one fade in and out takes about a second.
 */
using UnityEngine;

public class UpdateSpriteAlpha : MonoBehaviour {
       
    public UISprite spriteSelected;

    private bool isSelected;
    private float spriteAlpha = 0;
    private float alphaDelta = 2;

    // Use this for initialization
    void Start () {
        InitAlpha();
        // Replaces the Inspector value with this object's UISprite; if there is none, Update does
        // nothing.
        spriteSelected = this.gameObject.GetComponent<UISprite>();
    }
	
	// Update is called once per frame
	void Update () {
        if (spriteSelected!=null)
        {
            UpdateSelectedEffect();
        }
	}


    //更新主角被选中的alpha闪烁
    void UpdateSelectedEffect()
    {
        if (spriteAlpha > 1)
        {
            alphaDelta = -2;
        }
        else if (spriteAlpha < 0)
        {
            alphaDelta = 2;
        }
        spriteAlpha += alphaDelta * Time.deltaTime;
        spriteSelected.alpha = spriteAlpha;
    }

    private void InitAlpha()
    {
        spriteAlpha = 0;
        alphaDelta = 2;
    }
}
