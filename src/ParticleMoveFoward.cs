/*
 * After startTime, grows the attached box collider along local z by speed per second and keeps its
 * center at half that length, so the box extends forward from the local origin. Growth stops once
 * size z passes maxLength. Start requires a BoxCollider on this object.
 */
using UnityEngine;

public class ParticleMoveFoward : MonoBehaviour {
    public float speed = 1;
    public float maxLength;
    public float startTime; //after startTime, it starts to move
    BoxCollider collider;
    float initTime = 0;
    bool firstEnable = false;
    // Use this for initialization
    void Start() {
        collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = true;
    }

    // Update is called once per frame
    void Update() {
        if (initTime > startTime) {
            // The bound is tested before growing, so the final size can exceed maxLength by up to
            // one frame's step.
            if (collider.size.z <= maxLength) {
                Vector3 size = new Vector3(collider.size.x, collider.size.y, collider.size.z + speed * TimeSystem.Instance.GetDeltaTime(true));
                collider.size = size;
                // Centering at size.z / 2 keeps the back face at zero: size 4 puts the center at 2
                // and the front at 4.
                Vector3 center = new Vector3(collider.center.x, collider.center.y, size.z / 2);
                collider.center = center;
            }
        }

        initTime += TimeSystem.Instance.GetDeltaTime(true);
    }
}
