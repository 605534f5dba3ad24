using UnityEngine;

public class CombineScene : MonoBehaviour {
    private GameObject[] gos;

	// Use this for initialization
	void Start () {
        StaticBatchingUtility.Combine(gameObject);
	}
}
