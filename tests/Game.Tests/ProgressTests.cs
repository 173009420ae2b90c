/*
 * Drives the running game through its progress features and checks what the engine reports back.
 * These include the hall of fame, achievements, level-ups, daily and new-user bonuses, special
 * works, quests, the global event, the miner's log and the moves timer. Each test starts from Menu
 * and then feeds actions in, either as GameHost.Call by name or as raw JSON lines the client
 * sends. It reads results from the Session's Seen output lines, from singleton component fields,
 * and from the server's record of this player. Every wait goes through Session.Until, which fails
 * the test when its timeout passes.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// Clears saved preferences, opens a Session with its own server, and waits for both a positive
	/// level and the main menu panel's show line. It then presses play, so every test here begins
	/// past the menu.
	/// </summary>
	static Session Menu()
	{
		PlayerPrefs.DeleteAll();
		var s = new Session();
		s.Until(() => Session.Get<PlayerStat>().Level > 0 && s.Saw("show ShowHideiTweenMainMenu/panelMainMenu"));
		GameHost.Call("GUIManager.PlayMainMenu");
		return s;
	}

	/// <summary>
	/// Finds the server's record for this client by the device id that Session assigned, so
	/// client-side PlayerStat values can be compared with what the server holds.
	/// </summary>
	static GameServer.Player Me(Session s) => s.Server.Find(SystemInfo.deviceUniqueIdentifier);

	// What the client sends for a block dug through (the dig itself is the world's).
	static void Dig(int from, int n)
	{
		// Sends one destroytile message per block at x 1224, with y running from 'from' up to
		// from+n-1; for example, Dig(1, 5) sends y values 1 through 5.
		for (int i = from; i < from + n; i++) GameHost.Call("SocketScript.SendToServer", "{\"msgid\":\"destroytile\",\"position\":[1224," + i + ",0]}");
	}

	/// <summary>
	/// The achievement grid must hold four rows. Relic 3 is added on the server before the relics
	/// screen opens, and only its Found marker may show. A friend's artefacts are then read through
	/// the hall.
	/// </summary>
	[Fact]
	public void HallShowsAchievementsArtefactsAndRelicsAlsoAFriends()
	{
		using var s = Menu();
		GameHost.Call("GUIManager.ShowScreenHallAchievements");
		s.Until(() => s.Saw("label GUIManager/screenHall/Achievements/Grid/Row(Clone)/Description: hallofame_achieverow_desc4 16 hallofame_achieverow_desc44"));
		Assert.Equal(4, Session.Get<GUIManager>().screenHall.transform.Find("Achievements/Grid").childCount);
		Me(s).Relics.Add(3);
		GameHost.Call("GUIManager.ShowScreenHallRelics");
		s.Until(() => s.Saw("show GUIManager/screenHall/Relics/Grid/Relic3/Found"));
		Assert.DoesNotContain(s.Seen, l => l.Contains("Relic1/Found"));
		// A raw socket acts as a second player and logs in with the same JSON shape the client
		// sends.
		using var friend = new TcpClient("127.0.0.1", GameHost.Port);
		var w = new StreamWriter(friend.GetStream()) { AutoFlush = true };
		w.WriteLine("{\"msgid\":\"login\",\"uid\":\"friend\",\"version\":19,\"client\":2,\"status\":1}");
		// The artefacts can only be added after the server has created the friend's record, hence
		// this wait.
		s.Until(() => s.Server.Find("friend") != null);
		s.Server.Find("friend").Artifacts.AddRange(new[] { 2, 1, 1 });
		GameHost.Call("GUIManager.HideScreenHall");
		GameHost.Call("GUIManager.ShowScreenHallFriends", "friend");
		s.Until(() => s.Saw("label GUIManager/screenHall/Artefacts/Found: hallofame_relic_detail3hallofame_relic_from4"));
		GameHost.Call("GUIManager.HideScreenHall");
		// Hiding the hall must reset the stored friend id to null.
		Assert.Null(Session.Get<GUIManager>().screenHall.GetComponent<UserId>().userId);
	}

	/// <summary>
	/// Ten dug blocks must raise an achievement popup at level 1 with icon ach_1 and a +10 crystal
	/// label.
	/// </summary>
	[Fact]
	public void NewAchievementShowsPopupAndAddsDiamonds()
	{
		using var s = Menu();
		Dig(0, 10);
		s.Until(() => s.Saw("label GUIManager/AchievementPopUp/Level: 1"));
		Assert.Contains("sprite GUIManager/AchievementPopUp/Icon: ach_1", s.Seen);
		Assert.Contains("label GUIManager/AchievementPopUp/Cristals: +10", s.Seen);
		s.Until(() => s.Saw("hide GUIManager/AchievementPopUp"));
		// The last check waits rather than asserts once, letting the client's count settle on the
		// server's over several frames.
		s.Until(() => Session.Get<PlayerStat>().Diamonds == Me(s).Diamonds);
	}

	[Fact]
	public void LevelUpFillsBarShowsLevelAndRewardAddsMoves()
	{
		using var s = Menu();
		var stat = Session.Get<PlayerStat>();
		// The bar must read exactly 0.5 at 15 experience, and 30 must reach level 2: 15 out of a
		// 30-point span gives 0.5.
		stat.Exp = 15;
		s.Until(() => Session.Get<GUIManager>().progressBarLevel.value == 0.5f);
		stat.Exp = 30;
		s.Until(() => s.Saw("label GUIManager/screenLevelUp/Level: 2"));
		// The reward line carries +12 moves, and the miner's log must also show its seventh entry.
		Assert.Contains("label GUIManager/screenLevelUp/Reward: newlevel_infoadd1 +12 newlevel_infoadd2", s.Seen);
		Assert.Contains("show GUIManager/screenMinerLog/Entry7", s.Seen);
		GameHost.Call("UIWindowsLevelUp.PickUp");
		GameHost.Call("GUIManager.HideScreenLevelUp");
		// PickUp followed by hiding must leave exactly 12 extra moves, matching the +12 in the
		// reward line.
		Assert.Equal(12, stat.CountTurnExtra);
		s.Until(() => s.Saw("hide GUIManager/screenLevelUp"));
	}

	/// <summary>
	/// Two PickUp calls in a row must each add 10 diamonds to PlayerStat at once, giving 20 over
	/// the server's earlier count. The diamonds label must finally show that sum.
	/// </summary>
	[Fact]
	public void TwoRewardsWhileTheDiamondCountRollsBothCount()
	{
		using var s = Menu();
		var stat = Session.Get<PlayerStat>();
		int before = Me(s).Diamonds;
		GameHost.Call("UIWindowsLevelUp.PickUp");
		GameHost.Call("UIWindowsLevelUp.PickUp");
		Assert.Equal(before + 20, stat.Diamonds);
		s.Until(() => s.Saw("label GUIManager/diamondsLabel: " + (before + 20)));
	}

	[Fact]
	public void LevelUpsQueuedInAMineShowEachLevelReached()
	{
		using var s = Menu();
		// With isShowWindowsMine set, two level-ups in a row must not open the level-up screen.
		Session.Get<MinesController>().isShowWindowsMine = true;
		var stat = Session.Get<PlayerStat>();
		stat.Exp = 30;
		stat.Exp = 45;
		Assert.False(Session.Get<GUIManager>().screenLevelUp.activeSelf);
		// ExitMine releases the held level-ups one at a time: level 2 appears, and level 3 follows
		// only after level 2 is hidden. The pending count then returns to 0.
		Session.Get<MinesController>().ExitMine();
		s.Until(() => s.Saw("label GUIManager/screenLevelUp/Level: 2"));
		GameHost.Call("GUIManager.HideScreenLevelUp");
		s.Until(() => s.Saw("label GUIManager/screenLevelUp/Level: 3"));
		GameHost.Call("GUIManager.HideScreenLevelUp");
		Assert.Equal(0, Session.Get<GUIManager>().countShowLevelUp);
	}

	[Fact]
	public void DayBonusWheelStopsOnServerPrizeAndPaysIt()
	{
		using var s = Menu();
		GameHost.Call("SocketScript.GetDayBonus");
		GameHost.Call("GUIManager.ShowScreenDayBonus");
		var stat = Session.Get<PlayerStat>();
		// The server's prize reaches PlayerStat before payout. The client's diamonds stay at
		// 'before', which is the server's count minus the prize.
		s.Until(() => stat.DayWinDiamond > 0);
		int prize = stat.DayWinDiamond, before = Me(s).Diamonds - prize;
		s.Until(() => stat.Diamonds == before);
		GameHost.Call("UIWindowsSpinDayBonus.ButtonClick");
		s.Until(() => s.Saw("label GUIManager/screenDayBonus/labelButtonPickUp: common_pickup"));
		var wheel = Session.Get<GUIManager>().screenDayBonus.GetComponent<UIWindowsSpinDayBonus>();
		// SetStopItem must set the visible position to spinTime * 301 + posT, rounded; for
		// example, spinTime 2 and posT 10 give 612.
		wheel.SetStopItem(prize);
		Assert.Equal(Mathf.Round(wheel.spinTime * 301 + wheel.posT), wheel.visibleProgressBarLevel);
		// Stopping the wheel pays nothing. The second ButtonClick pays the prize and hides the
		// screen, after which the client and server counts must match.
		Assert.Equal(before, stat.Diamonds);
		GameHost.Call("UIWindowsSpinDayBonus.ButtonClick");
		s.Until(() => stat.Diamonds == before + prize && s.Saw("hide GUIManager/screenDayBonus"));
		Assert.Equal(Me(s).Diamonds, stat.Diamonds);
	}

	[Fact]
	public void NewUserBonusShowsItsTimers()
	{
		using var s = Menu();
		GameHost.Call("SocketScript.GetNewBonus");
		s.Until(() => s.Saw("show GUIManager/screenBonusNewUser"));
		// Only the prefix is matched, so any seconds value after 23:59: passes.
		s.Until(() => s.Seen.Any(l => l.StartsWith("label GUIManager/screenBonusNewUser/timerBonusDiamonds/NguiTimeLabel: 23:59:")));
	}

	[Fact]
	public void SpecialWorkRewardUnlocksWhenAllTasksAreDone()
	{
		using var s = Menu();
		var works = Session.Get<VKManager>().specialWorks;
		GameHost.Call("GUIManager.ShowScreenSpecialWork");
		var window = Session.Get<GUIManager>().screenSpecialWork.GetComponent<UIWindowsSpecialWork>();
		// The pick button's collider must stay disabled until all four entries of specialWorks are
		// 1 and UpdateData runs again.
		Assert.False(window.buttonPick.GetComponent<Collider>().enabled);
		works[0] = works[1] = works[2] = works[3] = 1;
		window.UpdateData();
		Assert.True(window.buttonPick.GetComponent<Collider>().enabled);
		// With every task done, the fourth tab must be selected, and GetSpecialBonus must add 50
		// to the server's earlier count.
		Assert.True(window.tabsWorks[3].GetComponent<UIToggle>().value);
		int before = Me(s).Diamonds;
		GameHost.Call("SocketScript.GetSpecialBonus");
		s.Until(() => Session.Get<PlayerStat>().Diamonds == before + 50);
	}

	[Fact]
	public void QuestStartsProgressesCompletesAndRewardHides()
	{
		using var s = Menu();
		// The server-side level is set to 3 before the first dig.
		Me(s).Level = 3;
		Dig(0, 1);
		// Either of two label paths is accepted for the first reward button.
		s.Until(() => s.Saw("label GUIManager/screenTaskUser/LabelRewardButton: usertast_btn1_reward") || s.Saw("label GUIManager/screenTaskUser/ButtonReward/LabelRewardButton: usertast_btn1_reward"));
		Assert.Contains("label ShowHideiTweenPanelZoom/panelUserQuest/labelProgress: 0/5", s.Seen);
		GameHost.Call("GUIManager.HideScreenTaskUser");
		// Five more digs must show the second reward button, after the progress panel has shown
		// 4/5 and hidden; GetQuestReward then closes the task screen at once.
		Dig(1, 5);
		s.Until(() => s.Saw("label GUIManager/screenTaskUser/ButtonReward/LabelRewardButton: usertast_btn2_reward"));
		Assert.Contains("label ShowHideiTweenPanelZoom/panelUserQuest/labelProgress: 4/5", s.Seen);
		Assert.Contains("hide ShowHideiTweenPanelZoom/panelUserQuest", s.Seen);
		GameHost.Call("GUIManager.GetQuestReward");
		Assert.False(Session.Get<GUIManager>().screenTaskUser.activeSelf);
	}

	[Fact]
	public void GlobalEventShowsProgressAndStageChange()
	{
		using var s = Menu();
		GameHost.Call("ShowHideiTweenPanelZoom.PanelGlobalState");
		// Twenty digs must bring this player's part to 5/5 and show userCompleted. After that the
		// event name must change to the second event's key, and a message naming the first event
		// must appear.
		Dig(0, 20);
		s.Until(() => s.Saw("label ShowHideiTweenPanelZoom/panelGlobalEvent/labelUser: 5/5"));
		Assert.Contains("show ShowHideiTweenPanelZoom/panelGlobalEvent/userCompleted", s.Seen);
		s.Until(() => s.Saw("label ShowHideiTweenPanelZoom/panelGlobalEvent/labelName: global_event2_name"));
		Assert.Contains(s.Seen, l => l.Contains("global_event_someone global_event1_message1"));
	}

	[Fact]
	public void MinersLogRecordsEachEventOnceAndOpensItsEntry()
	{
		using var s = Menu();
		s.Until(() => s.Saw("label GUIManager/newEventWindow/Button/Label: event_titlebook_item1_title"));
		// Preferences must record the shown events in eventMap as ",0,1" before the log entry is
		// checked.
		s.Until(() => PlayerPrefs.GetString("eventMap") == ",0,1");
		Assert.Contains("show GUIManager/screenMinerLog/Entry2", s.Seen);
		GameHost.Execute("call @Button UIButton.OnClick");
		Assert.Contains("show GUIManager/screenMinerLog", s.Seen);
		// One of the first two event entries must have its toggle on after the button opens the
		// log.
		Assert.Contains(Session.Get<GUIManager>().eventsMap.Take(2), e => e.GetComponentInParent<UIToggle>().value);
		// Adding FirstOpen again must not show the new-event window another time; the show lines
		// are counted before and after a one-second wait.
		int shown = s.Seen.Count(l => l == "show GUIManager/newEventWindow");
		Session.Get<GUIManager>().AddEvent(GUIManager.EventLogType.FirstOpen);
		GameHost.Wait(1);
		Assert.Equal(shown, s.Seen.Count(l => l == "show GUIManager/newEventWindow"));
	}

	[Fact]
	public void MovesTimerCountsDownAndStopsAtZero()
	{
		using var s = Menu();
		// A hittile message reporting 1 move starts the add-turn countdown.
		GameHost.Call("SocketScript.SendToServer", "{\"msgid\":\"hittile\",\"moves\":1}");
		s.Until(() => s.Saw("label GUIManager/countDownTimerLeftAddTurn/NguiTimeLabel: 0:14"));
		// The timer must pass 0:14 and reach 0:00 within 20 seconds. CountTurn is then 100, the
		// moves panel hides, and the timer's start flag is off.
		s.Until(() => s.Saw("label GUIManager/countDownTimerLeftAddTurn/NguiTimeLabel: 0:00"), 20);
		s.Until(() => Session.Get<PlayerStat>().CountTurn == 100 && s.Saw("hide GUIManager/panelMoves"));
		Assert.False(Session.Get<GUIManager>().countDownTimerLeftAddTurn.start);
	}
}
