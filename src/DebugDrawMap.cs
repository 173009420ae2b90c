/*
 * Holds a map's grid point, which CameraController uses to look up the tapped Map, and draws the
 * map's rectangle as an editor gizmo; setting show logs the length of dat once.
 */
using InfiniteWorld;
using UnityEngine;

public class DebugDrawMap : MonoBehaviour
{
	public Vector3 _screenRectangle;
	public Vector3 _center;
	public Point point;
	public Vector3 centerDraw;
	public byte[] dat;
	public bool show;

	private void Update()
	{
		if (show)
		{
			Debug.Log(dat.Length);
			show = false;
		}
	}

	private void OnDrawGizmos()
	{
		// _center and _screenRectangle are in pixels; the box is centered at _center plus half the
		// rectangle, both divided by PixelsPreMeter.
		centerDraw = new Vector3(_center.x/StaticData.PixelsPreMeter + _screenRectangle.x/StaticData.PixelsPreMeter/2, _center.y/StaticData.PixelsPreMeter + _screenRectangle.y/StaticData.PixelsPreMeter/2,
			transform.position.z);
		Gizmos.DrawWireCube(centerDraw, new Vector3(_screenRectangle.x/StaticData.PixelsPreMeter, _screenRectangle.y/StaticData.PixelsPreMeter, _screenRectangle.z));
	}
}
