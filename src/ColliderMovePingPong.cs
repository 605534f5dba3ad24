/*
 * Moves the box collider's center back and forth along local z between 0 and MaxDistance at Speed
 * once StartTime has passed, and switches the collider off after ColliderMaxTime.
 */
using UnityEngine;

public class ColliderMovePingPong : MonoBehaviour
{
	private BoxCollider collider;
	private float initTime;
	
	public float MaxDistance = 2;
	public float Speed = 1;
	public float StartTime = 0;
	public float ColliderMaxTime = 3;
	private float currSpeed;
	
	// Use this for initialization
	void Start ()
	{
		collider = gameObject.GetComponent<BoxCollider>();
		collider.enabled = true;
		currSpeed = Speed;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (initTime > StartTime)
		{
			// Direction flips only once the center is already past a bound, so it can overshoot by
			// one frame's step.
			if(collider.center.z > MaxDistance){
				currSpeed = -Speed;
			}else if (collider.center.z < 0){
				currSpeed = Speed;
			}
			
			Vector3 newPos = new Vector3(collider.center.x,collider.center.y,collider.center.z + currSpeed*TimeSystem.Instance.GetDeltaTime(true));
			collider.center = newPos;
		}
		
		// The timer runs from the first frame, so StartTime and ColliderMaxTime both count from
		// when the script starts.
		initTime += TimeSystem.Instance.GetDeltaTime(true);
		if (initTime > ColliderMaxTime)
		{
			collider.enabled=false;
		}	
	}
		
}
