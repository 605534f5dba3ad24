/*
 * Slides the center of an attached box and/or sphere collider by speed per second, using
 * TimeSystem's GetDeltaTime(true), once startTime has passed. Each collider is disabled as soon as
 * any center component passes maxLength. A positive maxLength is an upper bound; zero or negative
 * is a lower bound.
 */
using UnityEngine;

public class ParticleMove : MonoBehaviour {
    public Vector3 speed;
    public float maxLength = 20;
    public float startTime; //after startTime, it starts to move
    BoxCollider boxCollider;
    SphereCollider sphereCollider;
    /// <summary>
    /// Time since start, one timer per collider, so each reaches startTime after startTime seconds.
    /// </summary>
    float initTime = 0;
    float sphereInitTime = 0;
    // Use this for initialization
    void Start() {
        // Either collider may be missing; its update method then returns at once.
        boxCollider = gameObject.GetComponent<BoxCollider>();
        if (boxCollider) {
            boxCollider.enabled = true;
        }
        sphereCollider = gameObject.GetComponent<SphereCollider>();
        if (sphereCollider) {
            sphereCollider.enabled = true;
        }
    }

    // Update is called once per frame
    void Update() {
        UpdateBoxCollider();
        UpdateSphereCollider();
    }

    void UpdateBoxCollider() {
        if (!boxCollider) {
            return;
        }

        bool result = false;
        // With maxLength 20 the box stops once any of x, y or z exceeds 20; with -20, once any
        // drops below -20. Example: speed (0,0,5) from a zero center stops after a little over 4 s
        // of movement.
        if (maxLength > 0) {
            result = boxCollider.center.x > maxLength ||
             boxCollider.center.y > maxLength ||
             boxCollider.center.z > maxLength;
        } else {
            result = boxCollider.center.x < maxLength ||
             boxCollider.center.y < maxLength ||
             boxCollider.center.z < maxLength;
        }

        // Nothing here re-enables the collider. Once disabled, its center stays where it is and
        // this method stops advancing initTime.
        if (result) {
            boxCollider.enabled = false;
        }
        else {
            // Strict comparison: movement begins on the frame after initTime passes startTime.
            if (initTime > startTime) {
                boxCollider.center = boxCollider.center + speed * TimeSystem.Instance.GetDeltaTime(true);

            }

            initTime += TimeSystem.Instance.GetDeltaTime(true);
        }
    }


    /// <summary>
    /// Applies the same bound test, disabling and movement to the sphere's center, and advances its
    /// own sphereInitTime.
    /// </summary>
    void UpdateSphereCollider() {
        if (!sphereCollider) {
            return;
        }


        bool result = false;
        if (maxLength > 0) {
            result = sphereCollider.center.x > maxLength ||
             sphereCollider.center.y > maxLength ||
             sphereCollider.center.z > maxLength;
        }
        else {
            result = sphereCollider.center.x < maxLength ||
             sphereCollider.center.y < maxLength ||
             sphereCollider.center.z < maxLength;
        }

        if (result) {
            sphereCollider.enabled = false;
        } else {
            if (sphereInitTime > startTime) {
                sphereCollider.center = sphereCollider.center + speed * TimeSystem.Instance.GetDeltaTime(true);

            }

            sphereInitTime += TimeSystem.Instance.GetDeltaTime(true);
        }
    }
}
