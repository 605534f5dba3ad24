/*
 * Just before each render, turns this object so its forward axis points against the main camera's
 * view direction.
 */
using UnityEngine;

public class BillboardScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnWillRenderObject()
	{
		if (Camera.mainCamera!=null)
		{
		   gameObject.transform.rotation=Quaternion.LookRotation(-Camera.mainCamera.gameObject.transform.forward);
		}
	}
}
