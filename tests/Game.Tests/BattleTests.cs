/*
 * Runs the dungeon battles end to end from a logged-in Session. Digging first-layer tiles turns on
 * GUIManager's dungeon mode, and the tests then play the tap clicker, the turn-based battle and
 * the older clicker by stepping game time one frame at a time. Play is the shared loop: it
 * advances EngineHost by GameHost.FrameTime until a condition holds or the time is used up.
 * Assertions read the session's log of shown objects, sounds, labels and loaded scenes, the
 * server's player record, and private fields reached by reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using game.battle;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests
{
	/// <summary>
	/// Found anew on each read, so it gives null when no BattleCliker2Manager exists.
	/// </summary>
	static BattleCliker2Manager Clicker => Object.FindObjectOfType<BattleCliker2Manager>();
	static MonsterCliker[] Board => Clicker.battleObjectsPanel.GetComponentsInChildren<MonsterCliker>(true);
	static bool DungeonOn => (bool)GameHost.Show("GUIManager.dungeonModeOn");
	/// <summary>
	/// Reads a private instance field; with a wrong name GetField returns null and GetValue then
	/// throws.
	/// </summary>
	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

	// Game time stepped without pacing, as the battle needs no server.
	static bool Play(Func<bool> until, float seconds)
	{
		// The condition is checked before each step and once more after the loop. A condition that
		// already holds costs no step, and at most about seconds / GameHost.FrameTime steps are
		// taken.
		for (float t = 0; t < seconds; t += GameHost.FrameTime)
		{
			if (until()) return true;
			EngineHost.Step(GameHost.FrameTime);
		}
		return until();
	}

	static Session Login()
	{
		var s = new Session();
		// Waits for a player level above zero and the main menu panel shown, then lets one more
		// second pass before play starts.
		s.Until(() => Session.Get<PlayerStat>().Level > 0 && s.Saw("show ShowHideiTweenMainMenu/panelMainMenu"));
		GameHost.Wait(1f);
		return s;
	}

	// Dug tiles of the first layer raise the chance until the dungeon starts.
	static void Dig()
	{
		// Stops after 2000 tiles, so the assert fails instead of the test hanging when dungeon
		// mode never comes on.
		for (int i = 0; i < 2000 && !DungeonOn; i++) Session.Get<GUIManager>().AmountTile(1);
		Assert.True(DungeonOn);
	}

	[Fact]
	public void DiggingStartsTheDungeonWithItsStartWindow()
	{
		using var s = Login();
		Dig();
		Assert.True(s.Saw("show MainCameraClicker") && s.Saw("sound DungeonMainThemeClip") && s.Saw("show Battle Manager/windowStart"));
		Assert.Contains("label Battle Manager/windowStart/text_crystall_count: 50", s.Seen);
		Assert.Equal(1.5f, Clicker.timePeriod);
		Assert.Equal(100, Clicker.player.GetInt(PersonParamType.HIT_POINT));
	}

	[Fact]
	public void TappedMonstersDieAndTheWinSendsTheReward()
	{
		using var s = Login();
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		int diamonds = player.Diamonds;
		Dig();
		Clicker.StartGame();
		Assert.True(Play(() => Board.Length > 0, 3f));
		var first = Board[0];
		int hp = first.GetInt(PersonParamType.HIT_POINT);
		first.OnClick();
		// One tap must either take hit points or kill the monster outright, which shows as its
		// death animation being played.
		Assert.True(first.GetInt(PersonParamType.HIT_POINT) < hp || first.GetComponent<Animator>().Played.Contains("death"));
		Assert.True(Play(() => { foreach (var m in Board) m.OnClick(); return Clicker.windowWin.activeSelf; }, 60f));
		Assert.Contains("sound OnExplosionClips0", s.Seen);
		Clicker.WinGameContinue();
		Assert.False(DungeonOn);
		Assert.Contains("sound GreenMapAmbientClip", s.Seen);
		// The win pays 50 diamonds, checked on the server record and in the client's PlayerStat,
		// plus one item under key (5, 1).
		s.Until(() => player.Diamonds == diamonds + 50 && Session.Get<PlayerStat>().Diamonds == diamonds + 50);
		Assert.Equal(1, player.Items[(5, 1)]);
	}

	[Fact]
	public void AWeakPlayersTapStillHurtsTheMonster()
	{
		using var s = Login();
		Dig();
		Clicker.StartGame();
		Assert.True(Play(() => Board.Length > 0, 3f));
		// Adds the negative of the attack, taking it to zero, yet a tap must still take exactly
		// one hit point.
		Clicker.player.ChangeParam(PersonParamType.ATTACK, -Clicker.player.GetInt(PersonParamType.ATTACK));
		var monster = Board[0];
		int hp = monster.GetInt(PersonParamType.HIT_POINT);
		monster.OnClick();
		Assert.Equal(hp - 1, monster.GetInt(PersonParamType.HIT_POINT));
	}

	[Fact]
	public void LossOffersPaidContinueThenLeaveClearsTheBoard()
	{
		using var s = Login();
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		int diamonds = player.Diamonds;
		Dig();
		Clicker.StartGame();
		// No taps are made, so the monsters are left to wear the player down until the defeat
		// window opens.
		Assert.True(Play(() => Clicker.hpLine.value < 1f, 20f));
		Assert.True(Clicker.player.GetInt(PersonParamType.HIT_POINT) < 100);
		Assert.True(Play(() => Clicker.windowDefeat.activeSelf, 60f));
		Assert.Equal(0, Clicker.player.GetInt(PersonParamType.HIT_POINT));
		// A paid continue restores 100 hit points and costs 35 diamonds on both sides. With only
		// 10 diamonds, the second continue opens the no-crystals window instead.
		Clicker.DefeatContinueGame();
		Assert.Equal(100, Clicker.player.GetInt(PersonParamType.HIT_POINT));
		Assert.False(Clicker.windowDefeat.activeSelf);
		s.Until(() => player.Diamonds == diamonds - 35 && Session.Get<PlayerStat>().Diamonds == diamonds - 35);
		Assert.True(Play(() => Clicker.windowDefeat.activeSelf, 60f));
		Session.Get<PlayerStat>().Diamonds = 10;
		Assert.True(Play(() => Session.Get<PlayerStat>().Diamonds == 10, 2f));
		Clicker.DefeatContinueGame();
		Assert.True(Clicker.windowNoCrystals.activeSelf);
		Clicker.DefeatCloseGame();
		// Closing is checked after one frame: the board is empty, dungeon mode is off and the time
		// scale is back at 1.
		EngineHost.Step(GameHost.FrameTime);
		Assert.Empty(Board);
		Assert.False(DungeonOn);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void WaveStateDoesNotCarryOverToTheNextRun()
	{
		using var s = Login();
		Dig();
		Clicker.StartGame();
		// Taps every monster each frame until the private isWave flag comes on, so the run is
		// ended during a wave.
		Assert.True(Play(() => { foreach (var m in Board) m.OnClick(); return Field<bool>(Clicker, "isWave"); }, 17f));
		Clicker.DefeatGame();
		Clicker.DefeatCloseGame();
		Dig();
		Clicker.StartGame();
		int spawned = 0;
		// Counts every frame for 10 seconds the monsters standing at local x 12, so a monster adds
		// one for each frame it stays there; 5 to 7 is the accepted total.
		Play(() => { spawned += Board.Count(m => m.transform.localPosition.x == 12); return false; }, 10f);
		Assert.InRange(spawned, 5, 7);
	}

	[Fact]
	public void DungeonNumbersReadAlikeUnderAnyCulture()
	{
		var culture = CultureInfo.CurrentCulture;
		using var s = Login();
		try
		{
			// ru-RU writes decimals with a comma. It is set only for the dig and restored even if
			// Dig throws.
			CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
			Dig();
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(1.5f, Clicker.timePeriod);
	}

	[Fact]
	public void TurnBasedBattleStrikesAfterAttackIsChosenAndWinsTheDungeon()
	{
		using var s = Login();
		GameHost.Call("DungeonManager.StartDungeon");
		Assert.True(Play(() => Object.FindObjectOfType<BattleManager>() != null, 1f));
		EngineHost.Step(GameHost.FrameTime);
		var battle = Object.FindObjectOfType<BattleManager>();
		var attack = GameObject.Find("Action0").GetComponent<ActionPlayer>();
		Assert.Equal(3, battle.groupOfMonsters.childCount);
		int rounds = 0;
		Assert.True(Play(() =>
		{
			if (battle == null) return true;
			var idle = new[] { "Attack", "Damage", "Death" };
			// A monster is ready only when none of its Attack, Damage or Death animator bools is
			// set.
			var monster = Object.FindObjectsOfType<Monster>().FirstOrDefault(m => !idle.Any(m.GetComponent<Animator>().GetBool));
			// Acts only on the player's turn with no action chosen yet, so each pass makes at most
			// one attack.
			if (battle.playerActionType != ActionType.NONE || battle.monsterTurn || battle.IsMonsterTurn() || monster == null) return false;
			attack.ClickAction();
			Assert.Equal(ActionType.ATTACK, battle.playerActionType);
			int hp = monster.GetInt(PersonParamType.HIT_POINT);
			monster.OnClick();
			Assert.True(monster.GetInt(PersonParamType.HIT_POINT) < hp);
			rounds++;
			return false;
		}, 60f), battle == null ? "gone" : battle.playerActionType + " " + battle.IsMonsterTurn() + " " + rounds + " " + string.Join(",", Object.FindObjectsOfType<Monster>().Select(m => m.name + m.GetInt(PersonParamType.HIT_POINT))));
		Assert.True(rounds >= 7, "rounds " + rounds);
		Assert.True(s.Saw("scene loaded BeginScene"));
	}

	[Fact]
	public void TurnBasedBattleFleesByDialogAndLosesAtZeroHp()
	{
		using var s = Login();
		GameHost.Call("DungeonManager.StartDungeon");
		Assert.True(Play(() => Object.FindObjectOfType<BattleManager>() != null, 1f));
		EngineHost.Step(GameHost.FrameTime);
		var battle = Object.FindObjectOfType<BattleManager>();
		GameObject.Find("Action2").GetComponent<ActionPlayer>().ClickAction();
		Assert.True(battle.dialogWindow.gameObject.activeSelf);
		Object.FindObjectOfType<DialogAction>().ActionNo();
		Assert.True(battle.groupOfMonsters.gameObject.activeSelf);
		// Takes 99 hit points away before a single attack, after which BeginScene must load within
		// 5 seconds.
		Field<IPerson>(battle, "player").ChangeParam(PersonParamType.HIT_POINT, -99);
		GameObject.Find("Action0").GetComponent<ActionPlayer>().ClickAction();
		Object.FindObjectOfType<Monster>().OnClick();
		Assert.True(Play(() => s.Saw("scene loaded BeginScene"), 5f));
		Assert.NotNull(GameObject.Find("GUIManager"));
	}

	[Fact]
	public void OlderClickerStrikesAndLosesToTheMonstersTimer()
	{
		using var s = Login();
		GameHost.Call("DungeonManager.StartClickerDungeon");
		Assert.True(Play(() => Object.FindObjectOfType<BattleClikerManager>() != null, 1f));
		var monster = Object.FindObjectOfType<Monster>();
		monster.OnClick();
		Assert.Equal(0, monster.GetInt(PersonParamType.HIT_POINT));
		Assert.True(Play(() => s.Saw("scene loaded BeginScene"), 30f));
	}

	[Fact]
	public void OlderClickerWinsItsLastBattleWithoutAnError()
	{
		using var s = Login();
		GameHost.Call("DungeonManager.StartClickerDungeon");
		Assert.True(Play(() => Object.FindObjectOfType<BattleClikerManager>() != null, 1f));
		var player = Field<IPerson>(Object.FindObjectOfType<BattleClikerManager>(), "player");
		int frame = 0;
		// Taps the current monster on every eighth frame, skipping frames with no monster, until
		// BeginScene loads.
		Assert.True(Play(() => { if (frame++ % 8 == 0) Object.FindObjectOfType<Monster>()?.OnClick(); return s.Saw("scene loaded BeginScene"); }, 60f));
		Assert.True(player.GetInt(PersonParamType.HIT_POINT) > 0);
		Assert.Empty(EngineHost.Errors);
	}
}
