/*
 * Deactivates and then destroys its GameObject MaxLifeTime seconds after Start, measured in scaled
 * game time. A value of exactly -1 means it never expires.
 */
using UnityEngine;

public class LifeTime : MonoBehaviour
{
    public float MaxLifeTime = 5f;

    private float startTime;

    private void Start()
    {
        this.startTime = Time.time;
    }

    private void Update()
    {
        if (this.MaxLifeTime == -1f)
        {
            return;
        }
        if (Time.time - this.startTime >= this.MaxLifeTime)
        {
            base.gameObject.SetActive(false);
            GameObjectManager.Instance.DestroyObject(base.gameObject);
        }
    }
}
