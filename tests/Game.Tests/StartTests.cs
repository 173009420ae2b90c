using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoginFillsPlayerStatAndShowsMainMenuWithServerFigures()
	{
		using var s = new Session();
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
}
