/*
 * Scales this object to the map size minus the camera's visible extents, and rescales it whenever
 * the visible width changes.
 */
using UnityEngine;
using InfiniteWorld;
public class ResizeCameraBoundaries : MonoBehaviour {


	public tk2dCamera Tk2dCamera;

	public float startWidthCamera;
	private int size;
	// Use this for initialization
	void Start ()
	{
		// Integer arithmetic runs left to right, so the division drops its remainder before the
		// multiply: 100/32 gives 3.
		size = InfiniteWorld.StaticData.sizeMap/InfiniteWorld.StaticData.PixelsPreMeter*InfiniteWorld.StaticData.TileSize;
		startWidthCamera =  Tk2dCamera.ScreenExtents.width;
		transform.localScale = new Vector3(size - Tk2dCamera.ScreenExtents.width,size - Tk2dCamera.ScreenExtents.height,0);
	}
	
	// Update is called once per frame
	void Update () {
		// Only the width is compared, so a change in height alone does not rescale.
		if(Tk2dCamera.ScreenExtents.width != startWidthCamera)
		{
			transform.localScale = new Vector3(size - Tk2dCamera.ScreenExtents.width,size - Tk2dCamera.ScreenExtents.height,0);
			startWidthCamera =  Tk2dCamera.ScreenExtents.width;
		}
	}
}
