using UnityEngine;

public class Map007Effect : MonoBehaviour
{
    private float timeElapsed;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnTriggerStay(Collider other)
    {
        Character component = other.gameObject.GetComponent<Character>();
        if (this.timeElapsed > 0.1f)
        {
            this.timeElapsed = 0f;
            if (component != null && !component.buffManager.BuffExist(300))
            {
                component.buffManager.AddBuff(300);
            }
        }
        this.timeElapsed += TimeSystem.Instance.GetDeltaTime();
    }
}
