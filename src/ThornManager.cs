/*
 * Runs one thorn at a time from the array through a timed cycle: show it with its warning effect,
 * raise it while its particle and sound play, hold it, lower it, then restore its position and
 * hide it. A random thorn is picked for the next cycle. thorns, particles and thornEffects are
 * parallel by index. handleLevelEnd destroys the fence and box objects and unregisters itself.
 */
using UnityEngine;
using System.Collections.Generic;


public class ThornManager : MonoBehaviour {
    /// <summary>
    /// Phase lengths in seconds of TimeSystem delta: warning 1, rise 0.2, stay 1 and fall 0.2, for
    /// a 2.4 s cycle. Each move covers about speed × moveTime = 2 units.
    /// </summary>
    const float warnTime = 1f;
    const float moveTime = 0.2f;
    const float stayTime = 1;
    const float speed = 10f;
    public GameObject boxFencing;
    public GameObject box;
    public GameObject[] thorns;
    Vector3[] thornPosition;
    public ParticleSystem[] particles;
    public GameObject[] thornEffects;

    public GameObject ThornSound;

    GameObject currentThorn = null;
    bool particleActive = false;
    float time = 0;
    int currentIndex = -1;
    // Use this for initialization
    void Start() {
        CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, handleLevelEnd);
        // Start positions are saved so each cycle can restore the thorn exactly, since
        // frame-stepped rise and fall distances needn't cancel.
        thornPosition = new Vector3[thorns.Length];
        for (int i = 0; i < thorns.Length; ++i) {
            thorns[i].SetActive(false);
            thornPosition[i] = thorns[i].transform.position;
        }

        foreach (GameObject effect in thornEffects) {
            effect.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {
        if (currentThorn == null) {
            // Picks are independent, so the same thorn can run twice in a row.
            int index = UnityEngine.Random.Range(0, thorns.Length);
            currentThorn = thorns[index];
            currentThorn.SetActive(true);
            currentIndex = index;
            thornEffects[currentIndex].SetActive(true);
            particleActive = false;
            // The particle stays hidden until the rise phase.
            particles[currentIndex].gameObject.SetActive(false);
        }
        else {
            float delta = TimeSystem.Instance.GetDeltaTime();
            time += delta;

            // Phases are chosen by cumulative time: 0.5 is warning, 1.1 rising, 1.5 staying, 2.3
            // falling, and 2.4 or more resets.
            if (time < warnTime) {
                return;
            }

            if (time < warnTime + moveTime) {
                thornEffects[currentIndex].SetActive(false);
                currentThorn.transform.position += Vector3.up * speed * delta;
                if (!particleActive) {
                    particles[currentIndex].gameObject.SetActive(true);
                    // Simulate(0) followed by Play restarts the effect from its beginning on every
                    // cycle.
                    particles[currentIndex].Simulate(0);
                    particles[currentIndex].Play();
                    // The sound object is moved under the active particle so it plays at this
                    // thorn.
                    ThornSound.transform.parent = particles[currentIndex].transform;
                    ThornSound.transform.localPosition = Vector3.zero;
                    ThornSound.audio.Play();
                    particleActive = true;
                }

                return;
            }

            if (time < warnTime + moveTime + stayTime) {
                return;
            }

            if (time < warnTime + 2 * moveTime + stayTime) {
                currentThorn.transform.position -= Vector3.up * speed * delta;
                return;
            }

            // Any time past 2.4 is discarded; the next Update picks a new thorn.
            time = 0;
            currentThorn.transform.position = thornPosition[currentIndex];
            currentThorn.SetActive(false);
            currentThorn = null;
        }
    }

    public void handleLevelEnd(GAME_EVENT_ID gameEventId, List<string> vParam) {
        Destroy(boxFencing);
        Destroy(box);
        CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_FINISH_LEVEL, handleLevelEnd);
    }

}
