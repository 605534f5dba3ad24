/*
 * Each frame copies the current player's animator speed to every child Animator found at Start, so
 * these animations slow down and speed up with the player.
 */
using UnityEngine;

public class SlowWithPlayer : MonoBehaviour {
	Animator[] animators;
    // Use this for initialization
    void Start() {
        animators = gameObject.GetComponentsInChildren<Animator>();
    }

    // Update is called once per frame
    void Update() {
        // With no player or no player animator, the children keep their last speed.
        if (PlayerManager.Instance.CurrentPlayer != null &&
            PlayerManager.Instance.CurrentPlayer.MyAnimator != null) {
                UpdateSpeed(PlayerManager.Instance.CurrentPlayer.MyAnimator.speed);
        }
    }

    void UpdateSpeed(float speed) {
		foreach(Animator animator in animators) {
			animator.speed = speed;
		}
    }
}
