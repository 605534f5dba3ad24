/*
 * Pans the main camera when the level screen is dragged, and on a click casts a ray from the last
 * touch point to pick a level marker, keeping one marker selected at a time. Screen Y drives world
 * X, and screen X drives negative world Z.
 */
using UnityEngine;

public class UI_LevelDragCamera : MonoBehaviour
{
    private UI_LevelHudInfo lastLevel;

	// Use this for initialization
	void Start ()
    {
	    
	}

    void OnDrag(Vector2 delta)
    {
        if(Camera.main != null)
        {
            Vector3 cameraPos = Camera.main.transform.localPosition;
            // The delta is scaled by one fifth, so a drag of (10, 20) moves x by +4 and z by -2.
            Vector3 targetPos = new Vector3(cameraPos.x + delta.y/5.0f, cameraPos.y, cameraPos.z - delta.x / 5.0f);
            // A move that would leave the box is dropped whole rather than clamped, so the camera
            // stops at the edge.
            if (targetPos.x > -200 && targetPos.x < 400 && targetPos.z > -300 && targetPos.z < 200)
            {
                Camera.main.transform.localPosition = targetPos;
            }
        }
    }

    void OnClick()
    {
        Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
        RaycastHit hit;
        if(Physics.Raycast(ray,out hit,1000))
        {
            UI_LevelHudInfo levelHudInfo = hit.transform.GetComponent<UI_LevelHudInfo>();
            if(levelHudInfo != null && levelHudInfo.isOpen)
            {
                // The old marker is unselected first so that its label turns white again and
                // UI_Level clears its scene before the new one is set.
                if(lastLevel != null)
                {
                    lastLevel.UnSelected();
                }
                lastLevel = levelHudInfo;
                lastLevel.Selected();
            }
        }
    }
}
