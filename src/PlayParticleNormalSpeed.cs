/*
 * Drives child particle systems by real time. Each frame while the game runs, every child
 * ParticleSystem found at Start is advanced by the real seconds since the previous frame. During
 * bullet time it also sets every child animation state and animator speed to 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayParticleNormalSpeed : MonoBehaviour {
    float lastRealTime;
    float deltaTime;
    List<ParticleEmitter> emitters;
    List<Particle> allParticles;
    ParticleSystem[] allSystem;
    Animation[] allAnim;
    Animator[] allAnimator;
	// Use this for initialization
	void Start () {
        // Seeding with the start time makes the first step measure time since Start.
        lastRealTime = Time.realtimeSinceStartup;
        emitters = new List<ParticleEmitter>();
        allParticles = new List<Particle>();
        allSystem = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        allAnim = this.gameObject.GetComponentsInChildren<Animation>();
        allAnimator = this.gameObject.GetComponentsInChildren<Animator>();
    }


	
	// Update is called once per frame
	void Update () {
        // While paused lastRealTime still follows the clock, so the first frame after the game
        // resumes simulates one frame, not the whole paused span.
        if (!GameInfoManager.Instance.IsGameRuning()) {
            lastRealTime = Time.realtimeSinceStartup;
            return;
        }

        deltaTime = Time.realtimeSinceStartup - lastRealTime;
        if (allSystem != null) {
            foreach (ParticleSystem elem in allSystem) {
                // withChildren true and restart false: systems continue from their current state
                // rather than restarting.
                elem.Simulate(deltaTime, true, false);
            }
        }

        //meanSpeed
        if (BulletTimeSystem.Instance.IsPlaying) {
            foreach (Animation elem in allAnim) {
                foreach (AnimationState state in elem) {
                    // This component never sets these speeds back after bullet time ends.
                    state.speed = BulletTimeSystem.NormalInverBulletTimeScale;
                }
            }

            foreach (Animator elem in allAnimator) {
                elem.speed = BulletTimeSystem.NormalInverBulletTimeScale;
            }
        }

        lastRealTime = Time.realtimeSinceStartup;
	}
}
