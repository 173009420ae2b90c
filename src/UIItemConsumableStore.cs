/*
 * Backs one consumable entry in the store. Start prices ids 1 to 3 from the game balance, and
 * other ids keep their set cost. The label properties build localized text, so a count of 4 reads
 * "4 " followed by the store_pcs entry.
 */
using UnityEngine;

public class UIItemConsumableStore : MonoBehaviour {

	public string title;

	public string description;

	public int cost;

	public int id;

	private int count;

	public GameObject buyPanel;

	public string localizationKeyTitle;
	
	public string localizationKeyDesc;

	public void Start() {

		CheckShowHideBuyPanel();

		if (id == 1) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetEquipmentBomb();
		}
		else if (id == 2) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetEquipmentAirDrop();
		}
		else if (id == 3) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetEquipmentDrill();
		}
	}

	/// <summary>
	/// Always shows the panel, so setting countConsumable re-shows it whatever the count.
	/// </summary>
	public  void CheckShowHideBuyPanel()
	{
		buyPanel.SetActive (true);
	}

	public int countConsumable
	{
		get
		{
			return count;
		}
		
		set
		{
			count = value;
			CheckShowHideBuyPanel();
		}
	}

	public string labelTitle
	{
		get
		{
			if (localizationKeyTitle.Length > 0)
				return Localization.Get(localizationKeyTitle);

			return title;
		}
	}

	public string labelDesc
	{
		get
		{
			if (localizationKeyDesc.Length > 0)
				return Localization.Get(localizationKeyDesc);
			
			return description;
		}
	}

	public string labelCount
	{
		get
		{
			return string.Empty + count + " " + Localization.Get("store_pcs");
		}
	}

	public string labelBuyCount
	{
		get
		{
			// The quantity per purchase is fixed at one.
			return string.Empty + "1" + " " + Localization.Get("store_pcs");
		}
	}
}
