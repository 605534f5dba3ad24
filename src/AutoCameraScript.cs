/*
 * When the current player enters this trigger, starts a camera animation toward destTransform's
 * rotation that lasts CameraAnimationTime seconds; leaving the trigger does nothing.
 */
using UnityEngine;

public class AutoCameraScript : MonoBehaviour
{
    public Transform destTransform;

    public float CameraAnimationTime = 0.2f;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerManager.Instance.CurrentPlayer.gameObject)
        {
            SceneCamera.Instance.SetCameraAnimation(destTransform.rotation, -1, CameraAnimationTime);
        }
    }

    private void OnTriggerExit(Collider other)
    {

    }
}
