/*
 * Each frame puts this object at the current player's position, raised by the full height of the
 * player's collider bounds.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Player player =  PlayerManager.Instance.CurrentPlayer;
		if (player != null) {			
			Collider cCollider = player.gameObject.collider;	
			Vector3 pos = player.transform.position;
			pos.y +=  cCollider.bounds.size.y;
			transform.position = pos;
		}	
	}
}
