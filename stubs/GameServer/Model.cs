// Stand-in for the game's server: its in-memory records (players, cells, mines, connections), not the real ones.
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
	public class Player
	{
		public string Uid, Name, Avatar = "", SocialKey, SocialUid, Position = Server.StartPosition;
		public int SocialType, Diamonds = Server.StartDiamonds, Level = 1, Exp, Pick = 1, Moves = Server.MaxMoves, MovesExtra, Worms;
		public long Created, RegenAt, GiftSentAt, LastDaily = -1;
		public bool SpecialDone;
		// The quest under way (0 none), its progress, and the next quest to give.
		public int Quest, QuestCount, NextQuest = 1, EventDug;
		// (type, id) -> expiry in unix seconds (picks, buffs), count (consumables) or 1 (purchased).
		public readonly Dictionary<(int, int), long> Items = new Dictionary<(int, int), long>();
		public readonly List<int> Artifacts = new List<int> { 0 };
		public readonly List<int> Relics = new List<int>();
		// Achievement counters by id: 1 blocks dug, 2 diamonds found, 3 treasures, 4 mine tiles.
		public readonly int[] Ach = new int[5], AchLevel = new int[5];
		public readonly Dictionary<long, int> DugByDay = new Dictionary<long, int>();
		public readonly List<Gift> Gifts = new List<Gift>();
	}

	public class Gift
	{
		public long Id;
		public string From;
		public int Type, Count, SocialType;
	}

	class Cell
	{
		// Layer: the current layer 0..4, 5 when dug through. T[l]: type digit of layer l.
		public int Layer, Detail, Mine, DiaLayer, DiaCount, TrLayer, TrType, TrInfo;
		public bool TrOpen;
		public string TrTaker;
		public readonly int[] T = new int[5];
	}

	class Mine
	{
		public int Id, Chunk, Cell, Depth;
		public readonly int[] Left = new int[16], Dia = new int[16];
		public readonly HashSet<Conn> Obs = new HashSet<Conn>();

		public int Total
		{
			get { int n = 0; foreach (int l in Left) n += l; return n; }
		}
	}

	class Conn
	{
		public readonly TcpClient Client;
		public readonly HashSet<int> Chunks = new HashSet<int>();
		public Player Player;
		public Mine Mine;
		public string PendingSocial;
		readonly StreamWriter writer;

		public Conn(TcpClient client)
		{
			Client = client;
			writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
		}

		public void Send(string line)
		{
			lock (writer)
			{
				try
				{
					writer.Write(line + "\n");
					writer.Flush();
				}
				catch (System.Exception)
				{
				}
			}
		}
	}
}
