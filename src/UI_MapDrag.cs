/*
 * Moves UI_Map's current map one-to-one with the drag delta, and rejects any move that would put
 * its local position outside fixed x and y bounds.
 */
using UnityEngine;

public class UI_MapDrag : MonoBehaviour
{
    private float widthDelta;
    private float heightDelta;

    private float minMapLeft = 650;
    private float minMapRight = -300;
    private float minMapTop = -400;
    private float minMapDown = 250;

	// Use this for initialization
	void Start () 
    {
	    
	}

    void OnDrag(Vector2 delta)
    {
        if (UI_Map.Inst.currentMap != null )
        {
            Vector3 mapPos = UI_Map.Inst.currentMap.transform.localPosition;
            Vector3 targetPos = new Vector3(mapPos.x + delta.x, mapPos.y + delta.y, mapPos.z);
            // The bounds are exclusive, and the whole move is dropped if either axis fails. For
            // example, at x 640 a drag of (20, 5) is ignored, including its y part.
            if (targetPos.x < minMapLeft && targetPos.x > minMapRight && targetPos.y < minMapDown && targetPos.y > minMapTop )
            {
                UI_Map.Inst.currentMap.transform.localPosition = targetPos;
                
            }
        }
    }
}
