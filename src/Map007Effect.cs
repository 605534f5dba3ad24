/*
 * Adds buff 300 to a Character inside this trigger when it does not already have it. One timer is
 * shared by every collider in the volume, so checks happen at most about every 0.1 s of TimeSystem
 * time.
 */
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
        Character character = other.gameObject.GetComponent<Character>();
        if (this.timeElapsed > 0.1f)
        {
            this.timeElapsed = 0f;
            if (character != null && !character.buffManager.BuffExist(300))
            {
                character.buffManager.AddBuff(300);
            }
        }
        this.timeElapsed += TimeSystem.Instance.GetDeltaTime();
    }
}
