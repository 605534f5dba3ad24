/*
 * Plain data row of camera distance, zoom, shake and far-plane settings.
 */
using UnityEngine;


public class DBC_CAMERA_CFG
{
    public int id;
	public float minDis;
	public float maxDis;
	public float defaultZoom;
	public float shakeFreq;
	public float shakeDis;
	public float shakeTime;


    public float farPlaneDis;
}
