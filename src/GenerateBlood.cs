/*
 * When this object collides with ground or detect-layer geometry, spawns a random blood mark at
 * the first contact point. It does this at most once every 0.2 seconds.
 */
using UnityEngine;

public class GenerateBlood : MonoBehaviour
{
    private float lastGenTime;
    private void OnCollisionEnter(Collision collision)
    {
        ContactPoint cp = collision.contacts[0];
        GameObject other = cp.otherCollider.gameObject;
        if (other.layer != (int)Tools.SceneLayer.GroundLayer
            && other.layer != (int)Tools.SceneLayer.DetectLayer)
        {
            return;
        }
        if (Time.time - lastGenTime < 0.2f)
        {
            return;
        }
        lastGenTime = Time.time;
        Utility.generateRandomBlood(cp.point);
    }
}
