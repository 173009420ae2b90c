/*
 * Tracks which of three consumables (ids 1 to 3) is selected and whether it is armed, and shows
 * this in an icon, a tip, a count and a highlight. Every state change ends with UpdateState.
 * Arming needs a non-zero count and no object tagged "Consumable" in the scene, and
 * CanUseConsumable repeats that scene test.
 */
using UnityEngine;

public class UIConsumableManager : Singleton<UIConsumableManager> {

	public GameObject backGroundLight;

	public GameObject labelCount;

	public GameObject labelTip;

	public GameObject iconAvia;

	private bool isActive = false;

	private int currentConsumable = 1;

	void Start () {
		isActive = false;
		currentConsumable = 1;

		UpdateState();
	}

	public void ConsumablesChoiceNext() {

		if (GUIManager.testVersion) {
			game.battle.BattleCliker2Manager.BeginDungeon();
		}

		isActive = false;

		UISprite sprite = iconAvia.GetComponent<UISprite>();

		UILocalize localize = labelTip.GetComponent<UILocalize>();
	
		// Cycles the id 1 → 2 → 3 → 1 and disarms. The sprite and key set here match what
		// UpdateState sets again for the new id.
		if (currentConsumable == 1) {
			currentConsumable = 2;
			sprite.spriteName = "sk_1_web";
			localize.key = "consumable_tip1";
	
		} else if (currentConsumable == 2) {
			currentConsumable = 3;
			sprite.spriteName = "sk_3_web";
			localize.key = "consumable_tip3";
		} else if (currentConsumable == 3) {
			currentConsumable = 1;
			sprite.spriteName = "sk_2_web";
			localize.key = "consumable_tip2";
		}

		labelTip.GetComponent<UILabel>().text = Localization.Get(localize.key);

		UpdateState();
	}

	/// <summary>
	/// Disarming always works. Arming with a count of "0" opens the store screen instead and stays
	/// disarmed. With stock, it arms only if no object tagged "Consumable" exists yet.
	/// </summary>
	public void ConsumablesSetActive() {

		if (isActive == true) {
			isActive = false;

		} else {
			if (GetConsumableCount().Equals("0")) {
				Singleton<GUIManager>.Instance.ShowScreenStorePicks(2);
			} else {
				GameObject[] consumables = GameObject.FindGameObjectsWithTag("Consumable");
				
				if (consumables.Length == 0) {
					isActive = true;
					
				}
		}
		}

		UpdateState();
	}

	public void ConsumablesExplode() {

		if (isActive == true) {
			isActive = false;

			UpdateState();
		}
	}

	/// <summary>
	/// Looks for an item string of the form type-id-count whose type is CONSUMABLE and whose id is
	/// the current one, and returns its count as text. For id 2 with count 7 this gives "7"; null
	/// items or no match give "0".
	/// </summary>
	string GetConsumableCount ()
	{
		string count = "0";

		if (Singleton<PlayerStat>.Instance.Items == null) return count;

		foreach (var item in Singleton<PlayerStat>.Instance.Items) {

			string itemstring = (string)item;

			int type = int.Parse(itemstring.Split('-')[0]);

			int id = int.Parse(itemstring.Split('-')[1]);
			
			if (type == (int)ItemsType.CONSUMABLE && id == currentConsumable) {
				return itemstring.Split('-')[2];
			}
			
		}

		return count;
	}

	public void UpdateState() {

		UISprite sprite = iconAvia.GetComponent<UISprite>();

		UILocalize localize = labelTip.GetComponent<UILocalize>();

		if (currentConsumable == 2) {
			sprite.spriteName = "sk_1_web";
			localize.key = "consumable_tip1";

		} else if (currentConsumable == 1) {
			sprite.spriteName = "sk_2_web";
			localize.key = "consumable_tip2";
		}else if (currentConsumable == 3) {
			sprite.spriteName = "sk_3_web";
			localize.key = "consumable_tip3";
		}

		labelTip.GetComponent<UILabel>().text = Localization.Get(localize.key);

		UILabel textLabelCount = labelCount.GetComponent<UILabel>();
	
		textLabelCount.text = GetConsumableCount();

		UISprite spriteBackGroundLight = backGroundLight.GetComponent<UISprite>();

		UILabel labelTipComponent = labelTip.GetComponent<UILabel>();

		if (isActive) {
			spriteBackGroundLight.enabled = true;
			labelTipComponent.enabled = true;

		} else {
			spriteBackGroundLight.enabled = false;
			labelTipComponent.enabled = false;
		}
	}

	public bool CanUseConsumable(){

		GameObject[] consumables = GameObject.FindGameObjectsWithTag("Consumable");
		
		if (isActive == true && (consumables.Length == 0 ))
		{
	
			return true;
		}
		else
		{
			return false;
		}

	}

	public int GetIDConsumable() {
		return currentConsumable;
	}
}
