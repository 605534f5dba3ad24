/*
 * Each frame overwrites this object's world rotation with a fixed rotation from LookRotation,
 * cancelling any rotation inherited from its parent.
 */
using UnityEngine;

public class ParticleAlwaysUp : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        Quaternion rot = Quaternion.LookRotation(Vector3.zero, Vector3.up);
        transform.rotation = rot;
    }
}
