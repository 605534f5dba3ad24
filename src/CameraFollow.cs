using UnityEngine;

public class CameraFollow : MonoBehaviour {
    public Transform target;
    private Vector3 offset = Vector3.zero;
    // Use this for initialization
    void Start () {
        offset = transform.position - target.position;	
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = target.position + offset;	
	}
}
