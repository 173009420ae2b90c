/*
 * Runs the client against the local game server through Session and checks login end to end. Stats
 * and labels on the client must match the server's player record, found by the device id. A
 * missing or stopped server must bring up the reconnection window until Reconnect succeeds.
 * Leaving BeginScene and coming back must log in again without the other-device window.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoginFillsPlayerStatAndShowsMainMenuWithServerFigures()
	{
		using var s = new Session();
		// Waits for both the level and the menu, so the player record exists on the server before
		// it is looked up.
		s.Until(() => Session.Get<PlayerStat>().Level > 0 && s.Saw("show ShowHideiTweenMainMenu/panelMainMenu"));
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		s.Until(() => s.Saw("label GUIManager/diamondsLabel: " + player.Diamonds));
		Assert.Equal(player.Level, Session.Get<PlayerStat>().Level);
		Assert.Equal(player.Moves, Session.Get<PlayerStat>().CountTurn);
		Assert.Contains("label HUD/labelMoves0: " + player.Moves, s.Seen);
	}

	[Fact]
	public void ReconnectsOnceTheServerIsUp()
	{
		using var s = new Session(server: false);
		s.Until(() => s.Saw("show GUIManager/reconnectionWindow"));
		Assert.False(Session.Get<SocketScript>().myTCP.socketReady);
		s.Server = GameServer.Server.Start(GameHost.Port);
		Session.Get<SocketScript>().Reconnect();
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
		Assert.True(Session.Get<SocketScript>().myTCP.socketReady);
	}

	[Fact]
	public void PingFindsADroppedConnectionAndTheRetryLogsInAgain()
	{
		using var s = WorldTests.Enter();
		s.Server.Stop();
		// A tap's request goes out into the dropped connection; the ping's then fails.
		WorldTests.Tap(8.2f, 8.2f);
		// The move is spent on the client before any reply, so the shown count drops from 100 to
		// 99 even though the server is stopped.
		Assert.Contains("label HUD/labelMoves0: 99", s.Seen);
		GameHost.Wait(300, paced: false);
		s.Until(() => s.Saw("show GUIManager/reconnectionWindow"));
		Assert.False(Session.Get<SocketScript>().myTCP.socketReady);
		s.Server = GameServer.Server.Start(GameHost.Port);
		// Clearing the log means the label awaited next can only come from the new login.
		s.Seen.Clear();
		Session.Get<SocketScript>().Reconnect();
		// The lost tap was never charged on the server, so after the new login the label goes back
		// to 100.
		s.Until(() => s.Saw("label HUD/labelMoves0: 100"));
		WorldTests.Tap(8.2f, 8.2f, 3);
		s.Until(() => s.Server.Find(SystemInfo.deviceUniqueIdentifier).Exp > 0);
	}

	[Fact]
	public void BeginSceneLoadedAgainLogsInOnItsOwnConnection()
	{
		using var s = new Session();
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		// Each entry is a different way out of BeginScene; a BattleScene is ended at once so both
		// routes return to BeginScene.
		foreach (var leave in new[] { "Manager1.btnBack", "DungeonManager.StartDungeon" })
		{
			s.Seen.Clear();
			GameHost.Call(leave);
			s.Until(() => s.Saw("scene loaded BattleScene") || s.Saw("scene loaded BeginScene"));
			if (s.Saw("scene loaded BattleScene")) GameHost.Call("BattleManager.EndDungeon");
			s.Until(() => s.Saw("label GUIManager/diamondsLabel: " + player.Diamonds));
			Assert.Equal(player.Level, Session.Get<PlayerStat>().Level);
			Assert.DoesNotContain("show GUIManager/windowOtherDeviceConnected", s.Seen);
		}
	}
}
