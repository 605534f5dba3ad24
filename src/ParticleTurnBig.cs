/*
 * Keeps the attached sphere collider disabled until startTime has passed. It then enables the
 * collider once and grows its radius by speed per second, clamped to maxRadius.
 */
using UnityEngine;

public class ParticleTurnBig : MonoBehaviour {
    public float speed = 1;
    public float maxRadius;
    public float startTime; //after startTime, it starts to move
    SphereCollider collider;
    float initTime = 0;
    bool firstEnable = false;
    // Use this for initialization
    void Start() {
        collider = gameObject.GetComponent<SphereCollider>();
        collider.enabled = false;
    }

    // Update is called once per frame
    void Update() {
        if (initTime > startTime) {
            // firstEnable makes this a one-time enable; if anything disables the collider later,
            // it stays disabled.
            if (!collider.enabled && !firstEnable) {
                collider.enabled = true;
                firstEnable = true;
            }

            if (collider.radius <= maxRadius) {
                collider.radius += speed * TimeSystem.Instance.GetDeltaTime(true);
                // Clamp: radius 2.9 plus a step of 0.3 against maxRadius 3 becomes 3. Later frames
                // still pass the <= test but stay at 3.
                collider.radius = collider.radius <= maxRadius ? collider.radius : maxRadius;
            }
        }

        initTime += TimeSystem.Instance.GetDeltaTime(true);
    }
}
