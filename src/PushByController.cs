/*
 * When this object's CharacterController hits a non-kinematic rigidbody on layer 15 or 17, pushes
 * it with an impulse along this object's forward direction, scaled by mass / 5. A mass of 10 gets
 * an impulse of magnitude 2.
 */
using UnityEngine;

public class PushByController : MonoBehaviour {

    public PushByController() {
    }

    void OnControllerColliderHit(ControllerColliderHit hit) {
        Rigidbody body = hit.collider.attachedRigidbody;
        // no rigidbody
        if (body == null || body.isKinematic) return;

        int layer = hit.collider.gameObject.layer;
        // Bodies on any other layer are left alone.
        if (layer == LayerManager.DeadBody || layer == LayerManager.RagDoll) {

            Vector3 forwardDir = transform.forward.normalized;
            Vector3 pushDir = forwardDir * body.mass / 5f;
            body.AddForce(pushDir, ForceMode.Impulse);
        }
    }
}
