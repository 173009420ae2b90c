/*
 * Runs a mine diamond: its collider turns on after 1 second, and it picks itself up after 2.5
 * seconds unless a click or hover picked it up earlier while isPickUp was set. DeleteDiamond
 * credits countDiamondAdd to PlayerStat, clears the tile's diamond flag and destroys the object.
 */
using UnityEngine;
using System.Collections;
using Scripts.MineEngine;

public class DiamondItemMine : MonoBehaviour {
	
	public int countDiamondAdd;
	public bool workPickUpAnimation;
	public bool isPickUp;
	public Tile tileObject;
	
	public void OnMouseDownNGUI()
	{
		if (isPickUp)
		{
			PickUp();
		}
	}
	public void OnMouseEnterNGUI()
	{
		if (isPickUp)
		{
			PickUp();
		}
	}
	
	void Start()
	{
		StartCoroutine("AutoPickUpDiamonds");
		StartCoroutine("EnabledPickUp");
	}
	IEnumerator EnabledPickUp()
	{
		yield return new WaitForSeconds(1f);

		GetComponent<Collider>().enabled = true;
	}
	
	IEnumerator AutoPickUpDiamonds()
	{
		yield return new WaitForSeconds(2.5f);
		PickUp();
	}

	public void PickUp()
	{
		StopCoroutine("AutoPickUpDiamonds");
		DisableBounce();
		GetComponent<Animation>().GetComponent<UIPlayAnimation>().Play(true);
		isPickUp = false;
	}

	public void DisableBounce()
	{
		iTweenEvent.GetEvent(this.gameObject, "Bounce").Stop();
	}
	
	void EndBouncePickUp()
	{
	}
	
	public void DeleteDiamond()
	{
		PlayerStat.Instance.Diamonds += countDiamondAdd;
		if (tileObject != null)
			tileObject.isDiamond = false;
		Destroy(gameObject);
	}
}
