/*
 * Destroys its blood object through GameObjectManager once MaxLifeTime seconds have passed since
 * Start, checking every frame.
 */
using UnityEngine;
using DG.Tweening;

public class Blood : MonoBehaviour
{
    public float MaxLifeTime = 10;
    public float FadeTime = 9;
    void Start()
    {
        startTime = TimeSystem.Instance.GetTimeNow();
    }

    private float startTime;
	// Update is called once per frame
	void Update () {
	    float dur = TimeSystem.Instance.GetTimeNow() - startTime;
	    if (dur >= MaxLifeTime)
	    {
	        GameObjectManager.Instance.DestroyObject(this.gameObject);
	    }
	}
}
