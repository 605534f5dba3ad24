/*
 * On wake, finds the NGUI camera for this object's layer if none is set, then multiplies the
 * UIPanel's clip width and height by the camera's pixel size times relativeSize, leaving the clip
 * center where it was.
 */
using UnityEngine;

public class AutoScaleBuffSelect : MonoBehaviour
{
	public Camera uiCamera; // 在NGUI下必须 
	
	private UIPanel scalePanel ;
	public Vector2  relativeSize = Vector2.one;	// 相对大小 
	
	private Vector4 oldClip = Vector4.zero;
	
	void Awake()
	{
		if (uiCamera == null)
		{
			// 寻找到UI相机，
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		} 
	    if(scalePanel== null)
		{
		   scalePanel = gameObject.GetComponent<UIPanel>();
		}
		
		if (scalePanel != null)
		{
			Rect rec = uiCamera.pixelRect;
			float width = rec.width;
			float height = rec.height;
			
			// 根据周围的相机大小，重新调整UI的大小 
			Vector3 scale = transform.localScale;
			// scale is only a local copy here; the transform itself is never written.
			scale.x = relativeSize.x * width;
			scale.y = relativeSize.y * height; 
			Vector4 clip = scalePanel.clipRange;
			clip.z *= scale.x;
			clip.w *= scale.y;
			
			scalePanel.clipRange = clip;
		}		
	}
}
