/*
 * At start, with probability 0.1 via Utility.Probability, spawns one randomly chosen weather
 * particle object. It parents that object to the main camera at the camera's local origin, so it
 * follows the view.
 */
using System;
using UnityEngine;
public class RandomWeather : MonoBehaviour {
    string[] allWeathers = new string[] {"Weather1",
    "Weather3", 
    "Weather4",
    };

    private void Start() {
        if (Utility.Probability(0.1f)) {
            SpawnRandomWeather();
        }
    }

    void SpawnRandomWeather() {
        // The integer Range excludes its upper bound, so each of the three entries is equally
        // likely.
        string name = "Weather/" + allWeathers[UnityEngine.Random.Range(0, allWeathers.Length)];
        GameObject go = GameGoManager.Instance.GetParticleByName(name, Vector3.zero);
        go.transform.parent = Camera.main.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
    }
}
