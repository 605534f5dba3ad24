/*
 * Each frame adds the real time since the previous frame, which ignores time scale, to every
 * animation state found under this object at start.
 */
using UnityEngine;

public class ForcePlayAnimation : MonoBehaviour {
	private Animation[] allAnim;
	private float lastTime;
	// Use this for initialization
	void Start () {
		allAnim = gameObject.GetComponentsInChildren<Animation>();
		lastTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		foreach (Animation anim in allAnim) {
			foreach(AnimationState state in anim){
				state.time += Time.realtimeSinceStartup - lastTime;	
			}
		}
		// Storing the time after the loop makes the next frame's step cover exactly one frame.
		lastTime = Time.realtimeSinceStartup;
	}
}
