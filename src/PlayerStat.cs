using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityIAP;

/// <summary>
/// Store information about current player.
/// </summary>
public class PlayerStat:Singleton<PlayerStat>
{
	public const int ChatItemId = 401;

	public int _countTurn = 999;

	public int _countTurnExtra;

	public int _diamonds;

	public int _diamondsShown;

	public int _level;

	public int _exp;

	public int _countArtifact;

	public List<object> _items;

	public bool _dayBonus;

	public bool _newUserBonus;

	public int _selectPick = 1;

	public Vector2 _playerPosition;
	
	public int _dayWinDiamond;

	public int _timeNewUserBonus;
	
	public long SendGiftTimeLeft;

	public string _sessionidId;

	public Dictionary<string, FriendData> friends = new Dictionary<string, FriendData>();

	public List<Gift> gifts = new List<Gift>();

	public bool IsChatEnabled;

	[HideInInspector]
	public List<EventDelegate> onLevelUp = new List<EventDelegate>();

	/// <summary>
	/// Сообщения чата.
	/// </summary>
	public List<ChatMessage> ChatMessages = new List<ChatMessage>();

	private List<EventDelegate> mTemp;

	public bool userQuestActive = false;
	public UserQuestInfo userQuest;
	public game.battle.IPerson dungeonPlayerParam;

	public bool LimitOfGiftNotExtended = true;

	public List<MarketItem> marketItemList = new List<MarketItem>();

	/// <summary>
	/// Сообщения чата.
	/// </summary>
	public class ChatMessage
	{
		public string UId;
		public string Message;
		public string imageUrl;
		public string uname;
		public bool messageProcessed;

		public override string ToString()
		{
			return UId + " (" + messageProcessed + ") " + uname +" - " + (Message.Length > 10 ? Message.Remove(10) : Message);
		}
	}

	/// <summary>
	/// Подарки
	/// </summary>
	public class Gift
	{
		public string UId;
		public string Type;
		public int Count;
		public bool CanGet;
		public string giftId;
		public int socialType;
	}

	public Vector2 PlayerPosition{get{return _playerPosition;}set{_playerPosition = value;}}

	public bool DayBonus
	{
		get { return _dayBonus; }
		set { _dayBonus = value; }
	}

	public int TimeNewUserBonus
	{
			get { return _timeNewUserBonus; }
			set { _timeNewUserBonus = value; }
	}
	/// <summary>
	/// Список камней (артефактов, монметок).
	/// </summary>
	public List<int> Relics { get; set; }

	public int DayWinDiamond
	{
		get { return _dayWinDiamond; }
		set { _dayWinDiamond = value; }
	}

	public bool NewUserBonus
	{
		get { return _newUserBonus; }
		set { _newUserBonus = value; }
	}

	/// <summary>
	/// Each loop waits two fixed steps and counts both of them. Only the shown count _diamondsShown
	/// is written, so the Diamonds setter's effects do not fire again. Mathf.Lerp clamps count/times at 1.
	/// </summary>
	IEnumerator LerpText(uint oldValue, uint newValue, float times)
	{
		float count = 0;
		while (count < times)
		{
			count += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
			count += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
			_diamondsShown = Mathf.RoundToInt(Mathf.Lerp(oldValue, newValue, count/times));
		} 
	}
	/// <summary>
	/// Амулеты.
	/// </summary>
	public int Diamonds
	{
		get { return _diamonds; }
		set
		{
			// Assigning the current value plays the not-enough-diamonds effect and, if the store
			// screen is open, switches to the diamonds store.
			if (_diamonds == value)
			{
				Singleton<EffectManager>.Instance.NotEnoughDiamontPlay();
                if (Singleton<GUIManager>.Instance.screenStore.activeSelf)
                {
                    Singleton<GUIManager>.Instance.ShowScreenStoreDiamonds();
                }
			}
			else
			{

				if (_diamonds > value)
				{
					FindObjectOfType<SoundManager>().SpendMoney();
				}
				else if (_diamonds < value)
				{
                    FindObjectOfType<SoundManager>().AddMoney();
				}
				// The new value is stored at once; LerpText moves the shown count to it over 0.7 s.
				StartCoroutine(LerpText((uint)_diamondsShown, (uint)value, 0.7f));
				_diamonds = value;
				Singleton<GUIManager>.Instance.diamondAddAnimationStore.PlayAnimation();
			}
		}
	}

	/// <summary>
	/// Уровень
	/// </summary>
	public int Level
	{
		get { return _level; }
		set { _level = value; }
	}
	/// <summary>
	/// Опыт.
	/// </summary>
	public int Exp
	{
		get { return _exp; }
		set
		{
			_exp = value;
			// The next level needs (level + 1) * 15 exp, e.g. 45 at level 2. Exp beyond the
			// threshold is dropped, and one assignment raises at most one level.
			if (_exp >= (_level + 1) * 15)
			{
				Level += 1;
				_exp = 0;
				if (onLevelUp != null)
				{
					mTemp = onLevelUp;
					onLevelUp = new List<EventDelegate>();

					// Execute all of the callbacks
					EventDelegate.Execute(mTemp);

					// The list should now be empty. However if it's not, that means callbacks added new delegates to this list, and we don't want that.
					// We can either clear it (thus removing all the added delegates), or we can find all persistent ones and restore them.
					// It's cheaper to clear it and restore only persistent ones.
					foreach (EventDelegate del in mTemp)
						if (del != null && !del.oneShot)
							EventDelegate.Add(onLevelUp, del, del.oneShot);

					mTemp = null;
				}
				Singleton<GUIManager>.Instance.ShowScreenLevelUp();
				FindObjectOfType<SoundManager>().PlayWinSound();

			    Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.LevelUp);
				
			}
			Singleton<GUIManager>.Instance.UpdateProgressBarLevel(_exp,_level);
		}
	}

	/// <summary>
	/// Количество артефактов.
	/// </summary>
	public int CountArtifact
	{
		get { return _countArtifact; }
		set {
			_countArtifact = value;
		    // The AddArtifact event is logged on any positive assignment, not only on an increase.
		    if (value > 0)
		    {
                Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.AddArtifact);
            }
		  
		    Singleton<GUIManager>.Instance.UpdateArtefactIconSelectMap(_countArtifact);
		  
		}
	}

	/// <summary>
	/// Количество подарков.
	/// </summary>
	public int CountGifts { get { return gifts.Count; } }

	/// <summary>
	/// With saveToServer false, the pick changes locally only.
	/// </summary>
	public void SetSelectPick(int idPick, bool saveToServer)
	{
		_selectPick = idPick;
		if (saveToServer)
			Singleton<SocketScript>.Instance.SetChangePick();
	}

	public int CountTurn
	{
		get { return _countTurn; }
		set { _countTurn = value; }
	}

	public int CountTurnExtra
	{
        get { return _countTurnExtra; }
        set { _countTurnExtra = value; }
	}

	public string GiftText {
		get {
			if (SendGiftTimeLeft == 0)
				return Localization.Get("friens_post_gift");
			else
			{
				// Shown as hours:minutes without zero padding, e.g. 3725 s -> "1:2". Whole days
				// are dropped because Hours is 0-23.
				TimeSpan totalTimeLeft = new TimeSpan(0, 0, (int) SendGiftTimeLeft);
				return Localization.Get("friens_post_gift2") + totalTimeLeft.Hours + ":" + totalTimeLeft.Minutes;
			}
		}
	}

	public bool SendGiftEnable {
		 // Gifts can be sent only when the remaining time is exactly zero.
		 get { return SendGiftTimeLeft == 0; }
	}

	/// <summary>
	/// Кирка.
	/// </summary>
	public int SelectPick{get{return _selectPick;}}

	public string SessionidId{get{return _sessionidId;}set{_sessionidId = value;}}

	/// <summary>
	/// Инвентарь.
	/// </summary>
	public List<object> Items { get { return _items; } set { _items = value; } }

	public void AddOnLevelUp(EventDelegate del)
	{
		EventDelegate.Add(onLevelUp, del);
	}

	public string LoginedId { get; set; }
}
