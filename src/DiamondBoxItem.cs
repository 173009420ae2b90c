/*
 * Runs a treasure box that bursts into diamonds. Init stores idChank, idTile and zPos, which
 * EqualPosition compares and a click sends to the server through SocketScript, and plays the Show
 * tween. EndHitTween plays Hide and spawns countDiamonds diamonds that fly to random points around
 * the box. After timeAutoPickUpDiamond seconds it picks up every diamond still present and
 * destroys the box. InitHideBox turns off the box's collider and renderer and spawns the diamonds
 * at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiamondBoxItem : MonoBehaviour {
	
	public GameObject prefabsDiamond;

	private int _curDiamonds;
	
	private int idChank = 0;
	private int idTile = 0;
	private int zPos = 0;

	public float timeAutoPickUpDiamond = 5f;
	public float radiusCreate = 5f;
	public float frequencyCreate = 1f;

	public List<GameObject> diamons = new List<GameObject>();
	public int countDiamonds = 1;

	public bool EqualPosition(int idChank, int idTile, int zPos)
	{
		return this.idChank == idChank && this.idTile == idTile && this.zPos == zPos;
	}

	public void Init(int countDiamonds, int idChank, int idTile, int zPos)
	{
		this.idChank = idChank;
		this.idTile = idTile;
		this.zPos = zPos;

		if (GUIManager.testVersion)
		{
			Debug.Log("idChank="+idChank+"; idTile="+idTile);
		}
		this.countDiamonds = countDiamonds;
		iTweenEvent.GetEvent(this.gameObject, "Show").Play();
	}
	public void InitHideBox(int countDiamonds)
	{
		this.countDiamonds = countDiamonds;
		this.GetComponent<Collider2D>().enabled = false;
		this.GetComponent<Renderer>().enabled = false;
		iTweenEvent.GetEvent(this.gameObject, "Hit").Play();
		GenerateDiamonds();
	}

	
	// Update is called once per frame
	void Update () {
		
	}
	void OnDrawGizmos(){
		Gizmos.DrawWireSphere(transform.position, radiusCreate);
	}
	public void OnMouseDown()
	{
		SocketScript.Instance.TakeTreasure(idChank, idTile, zPos);
	}
	public void EndHitTween()
	{
		iTweenEvent.GetEvent(this.gameObject, "Hide").Play();
		GenerateDiamonds();
		StartCoroutine(AutoPickUpDiamonds());
	}

	/// <summary>
	/// _curDiamonds is never reset, so a later call, such as EndHitTween after InitHideBox, adds no
	/// diamonds; a countDiamonds of zero or less creates none.
	/// </summary>
	void GenerateDiamonds()
	{
		while (_curDiamonds < countDiamonds)
		{
			CreateDiamonds();
		}
	}

	IEnumerator AutoPickUpDiamonds()
	{
		yield return new WaitForSeconds(timeAutoPickUpDiamond);
		foreach (GameObject item in diamons) {
			if (item != null){
				item.GetComponent<DiamondItem>().PickUp();
			}
		}
			Destroy(gameObject);
	}
	public void CreateDiamonds(){
		// A point inside the circle of radius radiusCreate around the box: with radiusCreate 5,
		// the spawned diamond lands up to 5 units from the box.
		Vector2 landingPoint = Random.insideUnitCircle * radiusCreate;
		GameObject diamond = Instantiate(prefabsDiamond, transform.position, Quaternion.identity);
		landingPoint.x += transform.position.x;
		landingPoint.y += transform.position.y;
		
		diamond.GetComponent<DiamondItem>().Init(landingPoint);
		diamons.Add (diamond);
		
		_curDiamonds++;
		Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.OpenDiamont);
	}
	
}
