/*
 * Backs one buff entry in the store: its cost comes from the game balance by id, and its buy panel
 * is shown until the buff is bought. When the countdown finishes, GetItemsPlayer makes the buff
 * buyable again. The labels prefer localization keys over the raw title and description.
 */
using UnityEngine;

public class UIItemBuffStore : MonoBehaviour {

	public string title;

	public string description;

	public int cost;

	public string time;

	private int _secondLife;

	public CountDownTimer countDownTimer;

	public UILabel timeLabel;

	public string timeLife;

	public bool isBuy;

	public int id;

	bool _select;

	public GameObject buyPanel;

	public string localizationKeyTitle;

	public string localizationKeyDesc;

	public void Start() {

		// The handler is added only while onFinished is empty, so if several entries share one
		// timer, only the first to start is called back.
		if (countDownTimer.onFinished == null) {
			countDownTimer.onFinished += GetItemsPlayer;
		}

		CheckShowHideBuyPanel();

		// Ids 1 to 4 take their price from the game balance; any other id keeps the cost set on
		// the component.
		if (id == 1) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetBufExp();
		}
		else if (id == 2) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetBufTurns();
		}
		else if (id == 3) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetBufForce();
		}
		else if (id == 4) {
			this.cost = Singleton<GUIManager>.Instance.gameBalance.GetBufDiamonds();
		}
	}
	/// <summary>
	/// When the timer ends, requests fresh stats, clears the bought flag (which re-shows the buy
	/// panel), turns the collider back on and deselects the buff.
	/// </summary>
	public void GetItemsPlayer() {
		Singleton<SocketScript>.Instance.GetPlayerStats();
		
		IsBuy = false;
		GetComponent<BoxCollider>().enabled = true;


		Singleton<BuffManager>.Instance.SelectBuff(id, false);
	}

	

	public void Update() {

	}

	public  void CheckShowHideBuyPanel()
	{
		if (isBuy == true)
			buyPanel.SetActive (false);
		else
			buyPanel.SetActive (true);

	}

	public int SecondLife
	{
		get
		{
			return _secondLife;
		}

		set
		{
			_secondLife = value;
		}
	}

	public void SelectPick() {

		// UIToggle.current is the toggle whose callback is running, so this must be wired as a
		// toggle's change handler.
		_select =  UIToggle.current.value;

	}

	public bool IsBuy
	{
		get
		{
			return isBuy;
		}
		
		set
		{
			isBuy = value;

			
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

	public string labelTime
	{
		get
		{
			// A timeLife containing the fixed one-day text is replaced by the store_item_1day
			// entry; any other value is shown as is.
			if (timeLife.Contains("1 день"))
			{return Localization.Get("store_item_1day");}

			return timeLife;
		}
	}
}
