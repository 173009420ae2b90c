/*
 * Drives a collectible that first arcs to a random landing spot near where it spawned, then flies
 * along a second arc to a UI element and is destroyed. Start chooses the landing spot and begins
 * the first arc. Update rebuilds the path each frame and moves the item along it by percent. When
 * the first arc ends, isPickUp is set. After that, hover, click or a timer starts the pickup, and
 * workPickUpAnimation makes sure it starts only once. WaitPickUp then aims the path at the UI
 * element. When that second arc ends, the item is destroyed and idType is reported to the artefact
 * hall.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;


public class ArtefactItem : MonoBehaviour {
	public float radiusCreate = 5f;
	public float percent;

	public bool isITweenScale;
	Vector3[] path;
	public float h;
	private Vector3 pathStart;
	private Vector3 pathEnd;
	public Vector2 endposition;
	private bool endPathDestroy;
	public Transform uiEndPosition;
	public Camera gameCamera;
	public int idType;
	public float timeAutoPickUpDiamond = 5;
	
	public bool workMove;
	public bool workPickUpAnimation;
	public bool isPickUp;
	public bool onMouseEnter;
	
	void Start()
	{
		gameCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		uiEndPosition = GUIManager.Instance.endPositionMoveArtefact.transform;
		iTweenEvent.GetEvent(gameObject, "Show").Play();
		
		// The landing spot is chosen uniformly inside a circle of radiusCreate around the spawn
		// point, and the first arc uses z = -1.
		Vector2 pos = UnityEngine.Random.insideUnitCircle*radiusCreate;
		
		pos.x += transform.position.x;
		pos.y += transform.position.y;
		
		endposition = pos;
		workMove = true;
		pathStart = gameObject.transform.position;
		pathEnd = new Vector3(endposition.x, endposition.y, -1);
		path = GetPath ();
		StartCoroutine(AutoPickUpDiamonds());
	}
	
	
	private IEnumerator WaitPickUpWork()
	{
		yield return new WaitForSeconds(0.5f);
		isPickUp = true;
		if(onMouseEnter && !workPickUpAnimation)
		{
			iTweenEvent.GetEvent(gameObject, "Bounce").Stop();
			iTweenEvent.GetEvent(gameObject, "BouncePickUp").Play();
			workPickUpAnimation = true;
			StartCoroutine("WaitPickUp");
		}
	}		
	
	/// <summary>
	/// Collects the item after timeAutoPickUpDiamond seconds if hover or click has not already
	/// started the pickup.
	/// </summary>
	private IEnumerator AutoPickUpDiamonds()
	{
		
		yield return new WaitForSeconds(timeAutoPickUpDiamond);
		
		if(!workPickUpAnimation)
		{
			iTweenEvent.GetEvent(gameObject, "Bounce").Stop();
			iTweenEvent.GetEvent(gameObject, "BouncePickUp").Play();
			
			workPickUpAnimation = true;
			StartCoroutine("WaitPickUp");
		}
	}	
	
	/// <summary>
	/// After 0.3 s, this aims the path at the UI element, but only once the first arc has finished
	/// (workMove false). Setting endPathDestroy means the next completed arc destroys the item.
	/// </summary>
	private IEnumerator WaitPickUp()
	{
		yield return new WaitForSeconds(0.3f);
		
		if(!workMove)
		{
			 pathStart = gameObject.transform.position;
			 // Converts the UI element's position through the viewport into the game camera's
			 // world, so the item flies to where the element appears on screen.
			 Vector3 viewportPoint = UICamera.currentCamera.WorldToViewportPoint(uiEndPosition.position);
			 Vector3 worldPoint = gameCamera.ViewportToWorldPoint(viewportPoint); 
			 pathEnd = new Vector3(worldPoint.x, worldPoint.y, 0);
			path = GetPath ();
			workMove = true;
			endPathDestroy = true;
		}
	}	
	
	public void OnMouseEnter()
	{
		if(isPickUp && !workPickUpAnimation)
		{
			iTweenEvent.GetEvent(gameObject, "Bounce").Stop();
			iTweenEvent.GetEvent(gameObject, "BouncePickUp").Play();
			workPickUpAnimation = true;
			StartCoroutine("WaitPickUp");
		}
	}
	
	public void OnMouseDown()
	{
		if(isPickUp && !workPickUpAnimation)
		{
			
			iTweenEvent.GetEvent(gameObject, "Bounce").Stop();
			iTweenEvent.GetEvent(gameObject, "BouncePickUp").Play();
			workPickUpAnimation = true;
			StartCoroutine("WaitPickUp");
		}
	}
	
	private void EndBouncePickUp()
	{
		
	}
	
	void Update () 
	{
		if(workMove && path != null && path.Length > 0)
		{
			// The path is rebuilt every frame. It leads either to the UI target, so camera
			// movement is followed, or to the fixed landing spot.
			if(endPathDestroy ){
				Vector3 viewportPoint = UICamera.currentCamera.WorldToViewportPoint(uiEndPosition.position);
				Vector3 worldPoint = gameCamera.ViewportToWorldPoint(viewportPoint); 
				pathEnd = new Vector3(worldPoint.x, worldPoint.y, 0);
				path = GetPath ();
			}else{
				pathEnd = new Vector3(endposition.x, endposition.y, -1);
				path = GetPath ();
			}
			iTween.PutOnPath(gameObject, path, percent);
			// The item advances 0.03 along the path per frame, so an arc takes about 34 frames. On
			// the frame percent passes 1, the checks below end the flight. The next moving frame
			// resets percent to 0, which starts the flight to the UI.
			percent = percent >= 1f ? 0 : percent +  0.03f;
			
			if(endPathDestroy)
			{
				if(percent >= 1)
				{
					Destroy(gameObject);
					GUIManager.Instance.uiItemArtefactHall.UpdateDataArtefat(idType);
				}
				
			}else{
				if(percent >= 1)
				{
					isPickUp = true;
					workMove = false;
				}
			}
			
			if(!isITweenScale)
			{
				isITweenScale = true;
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, radiusCreate);
		
		if(path != null)
		{
			if(path.Length > 0)
			{	
				iTween.DrawPath ( path );
			}
		}
	}
	
	Vector3[] GetPath ()
		
	{
		List<Vector3> listPosNode = new List<Vector3>();
		// Takes 21 samples at t = 0, 0.05, ..., 1, including both ends. countNode is a float, so i
		// / countNode does not truncate.
		float countNode = 20;
		for(int i = 0; i < countNode + 1;i++)
		{
			Vector3 node = SampleParabola ( pathStart, pathEnd, h, i / countNode );
			
			listPosNode.Add(node);
		}
		return listPosNode.ToArray();
		
	}
	
	
	Vector3 SampleParabola ( Vector3 start, Vector3 end, float height, float t ){
		if(Mathf.Abs(start.y - end.y) < 0.1f) { //start and end are roughly level, pretend they are - simpler solution with less steps
			Vector3 travelDirection = end - start;
			Vector3 result = start + t * travelDirection;
			result.y += Mathf.Sin ( t * Mathf.PI ) * height;
			return result;
		} else {//start and end are not level, gets more complicated
			Vector3 travelDirection = end - start;
			// levelDirection drops the height difference, and the two cross products give a vector
			// perpendicular to the travel direction in the vertical plane. That vector is flipped
			// when the end is higher. With dx = 1 and dy = ±1, the offset leans upward in both
			// cases. If start and end share x and z, the vector is zero and no arc is added.
			Vector3 levelDirection = end - new Vector3(start.x, end.y, start.z);
			Vector3 right = Vector3.Cross(travelDirection, levelDirection);
			Vector3 up = Vector3.Cross(right, travelDirection);
			if(end.y > start.y) up = -up;
			Vector3 result = start + t * travelDirection;
			result += ((Mathf.Sin (t * Mathf.PI) * height) * up.normalized);
			return result;
		}
	}
}
