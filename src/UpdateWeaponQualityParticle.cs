/*
 * Start and Update have empty bodies, so this component does no work.
 */
using UnityEngine;

public class UpdateWeaponQualityParticle : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
