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
		if(lastHitTime <= 0f)
			return;
		
		float time = TimeSystem.Instance.GetTimeNow() - lastHitTime;

		if(time >= 5f)
		{
			Hide();
		}
		else
		{
			float f = (1f - time/5f);

			lblHitNum.alpha = f;
			bg.alpha = f;	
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
