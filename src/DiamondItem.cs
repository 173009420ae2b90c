/*
 * Flies a diamond along a parabolic arc, first from its spawn point to a landing point. After
 * pick-up it flies to the GUI's endPositionMoveDiamond object, where it asks the server for player
 * stats and destroys itself. Update rebuilds the 21-point path each frame, so a moving target is
 * followed, and places the object on it with iTween. Clicking or hovering works only after the
 * first flight ends; PickUp then runs once, plays BouncePickUp and starts the second flight 0.3
 * seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DiamondItem : MonoBehaviour {

	public float percent;

	Vector3[] path;

	Vector3 pathStart;
	Vector3 pathEnd;
	
	public bool drawGizmos;
	public bool workMove;

	public bool endPathDestroy;

	public float h = 1;
	public Vector2 endposition;

	public bool workPickUpAnimation;
	public bool isPickUp;
	public Camera gameCamera;
	public bool isITweenScale = true;

	public void OnMouseDown()
	{
		if (isPickUp)
		{
			PickUp();
		}
	}
	public void OnMouseEnter()
	{
		if (isPickUp)
		{
			PickUp();
		}
	}

	IEnumerator WaitPickUp()
	{
		yield return new WaitForSeconds(0.3f);
		// Goes through viewport space, from the UI camera to the game camera, to find the
		// game-world point shown at the same screen spot as the GUI target.
		Vector3 viewportPoint = UICamera.currentCamera.WorldToViewportPoint(Singleton<GUIManager>.Instance.endPositionMoveDiamond.transform.position);
		Vector3 worldPoint = gameCamera.ViewportToWorldPoint(viewportPoint);
		percent = 0f;
		Init(new Vector2(worldPoint.x, worldPoint.y));
		endPathDestroy = true;
		isITweenScale = false;
	}
	void Start()
	{
		gameCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}
	public void PickUp()
	{
		if (!workPickUpAnimation)
		{
			iTweenEvent.GetEvent(this.gameObject, "Bounce").Stop();
			iTweenEvent.GetEvent(this.gameObject, "BouncePickUp").Play();
			workPickUpAnimation = true;
			StartCoroutine("WaitPickUp");
		}
	}
	void EndBouncePickUp()
	{
	}

	public void Init(Vector2 endposition)
	{
		this.endposition = endposition;
		pathStart = gameObject.transform.position;
		pathEnd = new Vector3(endposition.x, endposition.y, -1);
		
		path = GetPath();
		workMove = true;
	}
	
	void Update () {
		if (workMove && path != null && path.Length > 0)
		{
			if (endPathDestroy)
			{
				Vector3 viewportPoint = UICamera.currentCamera.WorldToViewportPoint(Singleton<GUIManager>.Instance.endPositionMoveDiamond.transform.position);
				Vector3 worldPoint = gameCamera.ViewportToWorldPoint(viewportPoint);
				pathEnd = new Vector3(worldPoint.x, worldPoint.y, 0);
				path = GetPath();
			}
			else
			{
				 pathEnd = new Vector3(endposition.x, endposition.y, -1);
				path = GetPath();
			}
			
			iTween.PutOnPath(gameObject, path, percent);
			// Each frame adds 0.03, so a flight takes about 34 frames whatever its length.
			percent = percent >= 1 ? 0 : percent + 0.03f;
			if (percent >= 1)
			{
				workMove = false;
				if (endPathDestroy)
				{

					SocketScript.Instance.GetPlayerStats();
					Destroy(gameObject);
				}
				else
				{
					isPickUp = true;
				}
			}

			if (!isITweenScale)
			{
				isITweenScale = true;
			}
		}
	}

	
	void OnDrawGizmos()
	{
		if (drawGizmos && path != null && path.Length > 0)
		{
			iTween.DrawPath(path);
		}
	}
	
	Vector3[] GetPath()
	{
		List<Vector3> arrayPoints = new List<Vector3>();
		float segments = 20;
		for (float i = 0; i < segments+1; i ++)
		{
			// i runs from 0 to 20, so t = i/20 gives 21 points including both ends.
			Vector3 point = SampleParabola(pathStart, pathEnd, h, i / segments);
			arrayPoints.Add(point);
		}
		return arrayPoints.ToArray();
	}


	Vector3 SampleParabola(Vector3 start, Vector3 end, float height, float t)
	{
		
		// The offset is sin(tπ)·height: zero at t=0 and t=1, so the path meets start and end
		// exactly, and equal to height at t=0.5 (1 unit with h=1).
		if (Mathf.Abs(start.y - end.y) < 0.1f)
		{
			//start and end are roughly level, pretend they are - simpler solution with less steps
			Vector3 travelDirection = end - start;
			Vector3 result = start + t*travelDirection;
			result.y += Mathf.Sin(t*Mathf.PI)*height;
			return result;
		}
		else
		{
			//start and end are not level, gets more complicated
			Vector3 travelDirection = end - start;
			// up lies in the plane of travel, perpendicular to it; if start and end share x and z,
			// both cross products are zero and the path is a straight line.
			Vector3 levelDirection = end - new Vector3(start.x, end.y, start.z);
			Vector3 right = Vector3.Cross(travelDirection, levelDirection);
			Vector3 up = Vector3.Cross(right, travelDirection);
			
			if (end.y > start.y) up = -up;
			
			Vector3 result = start + t*travelDirection;
			result += (Mathf.Sin(t*Mathf.PI)*height)*up.normalized;
			return result;
		}
	}
}
