using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A game started as the example starts it, against the server stand-in on a free loopback port.
public class Session : IDisposable
{
	public readonly List<string> Seen = new List<string>();
	public GameServer.Server Server;

	// A new device starts with no saved preferences; a known one keeps them, as a restart does.
	public Session(bool server = true, string device = null)
	{
		if (device == null) PlayerPrefs.DeleteAll();
		int port = server ? (Server = GameHost.StartServer()).Port : FreePort();
		EngineHost.Render = true;
		EngineHost.Output = Seen.Add;
		GameHost.Start(port);
		SystemInfo.deviceUniqueIdentifier = device ?? Guid.NewGuid().ToString("N");
	}

	public static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static T Get<T>() where T : MonoBehaviour => Singleton<T>.Instance;

	public void Until(Func<bool> condition, float seconds = 10f) => Assert.True(GameHost.WaitUntil(condition, seconds));

	public bool Saw(string line) => Seen.Contains(line);

	public void Dispose()
	{
		EngineHost.Reset();
		Server?.Stop();
		EngineHost.Output = Console.WriteLine;
	}
}
