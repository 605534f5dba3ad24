/*
 * Combo-hit counter. ChangeHitNum stamps the time from TimeSystem, shows the number and restarts
 * the pop tween. Each Update then fades the label and background linearly over
 * Define.DoubleHitKeepTime and hides the object when that time is up. Awake publishes the instance
 * through the static Instance field.
 */
using UnityEngine;

public class UI_DoubleHit : MonoBehaviour 
{
    public static UI_DoubleHit Instance = null;

    public UILabel lblHitNum;

    public UISprite bg;

    public TweenScale tweenScale;

	float lastHitTime;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        UpdateAlpha();
    }

    void SetHitNum(int num)
    {
		lastHitTime = TimeSystem.Instance.GetTimeNow();
        lblHitNum.text = num.ToString();
        tweenScale.enabled = true;
        tweenScale.Reset();
    }

    void UpdateAlpha()
    {
		// lastHitTime stays 0 until the first hit, so no fade runs before then.
		if(lastHitTime <= 0f)
			return;
		
		float elapsed = TimeSystem.Instance.GetTimeNow() - lastHitTime;

		if(elapsed >= Define.DoubleHitKeepTime)
		{
			// Deactivating the object also stops Update until Show is called.
			Hide();
		}
		else
		{
			// For example, a keep time of 2 with 0.5 elapsed gives alpha 0.75.
			float alpha = (1f - elapsed/Define.DoubleHitKeepTime);

			lblHitNum.alpha = alpha;
			bg.alpha = alpha;	
		}
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void ChangeHitNum(int num)
    {
        SetHitNum(num);
    }
}
