/*
 * Damaging area that destroys itself after LifeTime seconds of game time, and applies its skill to
 * any Character staying in its trigger about once per second.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public DBC_SKILL_CFG skill;
    private float destroyTime;
    public float LifeTime = 60f;

    /// <summary>
    /// Starts at 2, so the first contact hits at once.
    /// </summary>
    float accumlateTime = 2f;
    float attackRate = 1f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        destroyTime += TimeSystem.Instance.GetDeltaTime();
        if (destroyTime > LifeTime)
        {
            Destroy(this.gameObject);
        }
    }

    void OnTriggerStay(Collider other) {
        accumlateTime += TimeSystem.Instance.GetDeltaTime();
        if(accumlateTime >= attackRate) {
            accumlateTime = 0;
            Character character = other.GetComponent<Character>();
            if (character != null)
                character.OnSkillEnter(skill, null, this.transform.position);
        }
    }
}
