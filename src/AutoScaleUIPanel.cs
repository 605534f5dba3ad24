/*
 * Does the same NGUI clip rescale as AutoScaleBuffSelect, but also scales the clip center so the
 * whole clip rectangle grows with the camera.
 */
using UnityEngine;

public class AutoScaleUIPanel : MonoBehaviour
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
			scale.x = relativeSize.x * width;
			scale.y = relativeSize.y * height; 
			Vector4 clip = scalePanel.clipRange;
			// Worked case: relativeSize (0.5,1) on a 1024x768 camera turns a clip of (0.2,0,0.5,1)
			// into (102.4,0,256,768).
			clip.x *= scale.x;
			clip.z *= scale.x;    //调节x坐标
			clip.y *= scale.y;
			clip.w *= scale.y;    //调节y坐标
			
			scalePanel.clipRange = clip;
		}		
	}
}
