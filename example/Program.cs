// The example: starts the server stand-in (or uses --port N), then the game, and reads commands on stdin.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : GameHost.StartServer().Port;
		EngineHost.Render = true;
		GameHost.Start(port);
		var commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!EngineHost.QuitCalled)
		{
			if (commands.TryTake(out var line, (int)(GameHost.FrameTime * 1000)))
			{
				Console.WriteLine("> " + line);
				try
				{
					if (!GameHost.Execute(line)) break;
				}
				catch (Exception e)
				{
					Console.WriteLine("Exception: " + (e.InnerException ?? e));
				}
			}
			else if (commands.IsCompleted) break;
			else EngineHost.Step(GameHost.FrameTime);
		}
		// Unity's quit step: OnApplicationQuit (the notification check, closing the connection).
		EngineHost.QuitApp();
		GameHost.Server?.Stop();
	}
}
