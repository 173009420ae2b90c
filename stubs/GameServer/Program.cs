// Stand-in for the game's server: entry point of a small in-memory server, not the real one.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Server server = Server.Start(args.Length > 0 ? int.Parse(args[0]) : 25555);
			Console.Out.WriteLine("listening on 127.0.0.1:" + server.Port);
			Console.Out.Flush();
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
