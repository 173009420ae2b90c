/*
 * One pick item in the store. Start hooks the countdown timer's finish to a request for fresh
 * player stats, sets the buy panel from isBuy, and for ids 2 and 3 replaces cost with the iron or
 * diamond pick price from the game balance. Turning the toggle on selects the pick in both the
 * player stats and the GUI, and setting IsBuy refreshes the panel.
 */
using UnityEngine;

public class UIItemPickStore : MonoBehaviour
{
    public string title;
    public string destroyTurn;
    public int cost;
    public string time;
    [SerializeField]
    private int _secondLife;
    public CountDownTimer countDownTimer;
    public UILabel timeLabel;
    public string timeLife;
    public bool isBuy;
    public UIToggle uiToggle;
    public int id;
    private bool _select;
    public GameObject buyPanel;

    public void Start()
    {
        // The callback is added only when the timer has no handler yet, so an existing handler is
        // never joined by this one.
        if (countDownTimer.onFinished == null)
        {
            countDownTimer.onFinished += GetItemsPlayer;
        }
        CheckShowHideBuyPanel();
        if(id==2)
        {
            cost=Singleton<GUIManager>.Instance.gameBalance.GetPickIron();
        }
        else
        {
            if(id==3)
            {
                cost = Singleton<GUIManager>.Instance.gameBalance.GetPickDiamond();
            }
        }
    }

    public void GetItemsPlayer()
    {
        Singleton<SocketScript>.Instance.GetPlayerStats();
    }

    public void Update()
    {
        
    }

    public void CheckShowHideBuyPanel()
    {
        // A bought item hides the buy panel and enables its toggle. An unbought item shows the
        // panel and leaves the toggle as it was.
        if (isBuy)
        {
            buyPanel.SetActive(false);
            uiToggle.enabled = true;
        }
        else
        {
            buyPanel.SetActive(true);
        }
    }

    public int SecondLife
    {
        get { return this._secondLife; }
        set { this._secondLife = value; }
    }

    public void SelectPick()
    {
        // Only turning the toggle on selects the pick; turning it off just records the new state
        // in _select.
        if (UIToggle.current.value)
        {
            Singleton<PlayerStat>.Instance.SetSelectPick(id, true);
            Singleton<GUIManager>.Instance.SelectPickIcon(id);
        }
        else
        {
        }

        this._select = UIToggle.current.value;
    }

    public bool IsBuy
    {
        get { return this.isBuy; }
        // Set this property rather than the field so that the buy panel follows the change.
        set
        {
            this.isBuy = value;
            CheckShowHideBuyPanel();
        }
    }

    public string labelTimeLife
    {
        get {
            if (timeLife.Contains("1 день"))
            {
                return Localization.Get("store_item_1day");
            }
            else
            {
                return timeLife;
            }
        
        }
    }
}
