// Stand-in for the game's server: a small in-memory server speaking the client's line protocol, not the real one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		// The client's enums: ResponseStatus, ResponseStatusBuy and ItemsType.
		public const int StatusOk = 1, StatusTryAgain = 2, StatusDeviceConnected = 3, StatusActiveOtherDevice = 4, StatusHasSocial = 5;
		public const int BuyOk = 1, BuyRepeated = 2, BuyNotEnoughDiamonds = 3;
		public const int Move = 1, PickItem = 2, Buff = 3, Purchased = 4, Consumable = 5;
		// checkandroidpurchase: the client counts only 1 as paid.
		public const int PurchaseRefused = 0;
		public const int MaxMoves = 100, MoveSeconds = 15, StartDiamonds = 100, MapId = 1, MinVersion = 1, MineBase = 5;
		public const string StartPosition = "1224-55";
		const int Chunks = 2500, PickSeconds = 3 * 86400, BuffSeconds = 3600, GiftSeconds = 86400, GiftCount = 10, RoundSeconds = 7 * 86400;
		const int Quests = 5, GlobalGoal = 20, UserGoal = 5, UserReward = 5, ArtifactKinds = 4, RelicKinds = 5, WormDiamonds = 3, SpecialDiamonds = 50, ChatLines = 25;

		static readonly (string Key, int Type, int Id, int Price)[] Prices =
		{
			("bufexp", Buff, 1, 20), ("bufturns", Buff, 2, 20), ("bufforce", Buff, 3, 30), ("bufdiamonds", Buff, 4, 40),
			("ironpick", PickItem, 2, 50), ("diamondpick", PickItem, 3, 150),
			("equipmentbomb", Consumable, 1, 10), ("equipmentairdrop", Consumable, 2, 25), ("equipmentdrill", Consumable, 3, 15),
			("limitgiftsupgrade", Purchased, 2, 20), ("", Purchased, 1, 30),
			("", Move, 1, 10), ("", Move, 2, 25), ("", Move, 3, 60), ("", Move, 4, 120),
		};
		static readonly int[] MovePacks = { 0, 50, 150, 400, 1000 };
		static readonly int[] DailyPrizes = { 1, 2, 5, 10, 15, 20, 25 };
		static readonly int[][] AchTargets = { null, new[] { 10, 50, 150, 500, 1500, 5000 }, new[] { 10, 100, 500, 2000 }, new[] { 1, 5, 20, 50 }, new[] { 16, 100, 500, 2000 } };
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly TcpListener listener;
		readonly object sync = new object();
		readonly List<Conn> conns = new List<Conn>();
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly Dictionary<string, string> alias = new Dictionary<string, string>();
		readonly Dictionary<int, Cell[]> chunks = new Dictionary<int, Cell[]>();
		readonly Dictionary<int, HashSet<Conn>> observers = new Dictionary<int, HashSet<Conn>>();
		readonly Dictionary<int, Mine> mines = new Dictionary<int, Mine>();
		readonly List<JsonObject> chat = new List<JsonObject>();
		readonly long started = Now;
		List<(Conn, JsonObject)> outbox;
		string note;
		long dug, giftIds;

		public int Port { get; private set; }

		static long Now
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		Server(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public static Server Start(int port)
		{
			return new Server(port);
		}

		public void Stop()
		{
			listener.Stop();
			lock (sync)
				foreach (Conn c in conns)
					c.Client.Close();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					Conn c = new Conn(listener.AcceptTcpClient());
					lock (sync)
						conns.Add(c);
					new Thread(() => Serve(c)) { IsBackground = true }.Start();
				}
			}
			catch (Exception)
			{
			}
		}

		void Serve(Conn c)
		{
			try
			{
				StreamReader reader = new StreamReader(c.Client.GetStream(), new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Trim().Length > 0)
						Handle(c, line);
			}
			catch (Exception)
			{
			}
			lock (sync)
			{
				Leave(c);
				c.Player = null;
				conns.Remove(c);
			}
			c.Client.Close();
		}

		static void Log(string line)
		{
			Console.Error.WriteLine(line);
		}

		// A request refused or not understood: added to its log line, no reply.
		void Note(string text)
		{
			note = text;
		}

		// The client formats booleans as True/False and savepostion's position without quotes.
		static string Lenient(string line)
		{
			line = Regex.Replace(line, @"(""(?:friends|game|immunity)""\s*:\s*)True\b", "$1true");
			line = Regex.Replace(line, @"(""(?:friends|game|immunity)""\s*:\s*)False\b", "$1false");
			return Regex.Replace(line, @"(""position""\s*:\s*)(-?\d+-\d+)", "$1\"$2\"");
		}

		void Handle(Conn c, string line)
		{
			List<(Conn, string)> sends;
			lock (sync)
			{
				outbox = new List<(Conn, JsonObject)>();
				JsonObject m = null;
				string type = null;
				try
				{
					m = JsonNode.Parse(Lenient(line)) as JsonObject;
					type = Str(m, "msgid");
				}
				catch (Exception)
				{
				}
				string who = c.Player != null ? c.Player.Uid : type == "login" ? Str(m, "uid") : "-";
				note = null;
				if (type == null)
					Log(who + " unreadable: " + line);
				else
				{
					try
					{
						Dispatch(c, type, m);
					}
					catch (Exception e)
					{
						note = "failed: " + e.Message;
					}
					Log(who + " " + type + (note != null ? " " + note : ""));
				}
				sends = outbox.Select(x => (x.Item1, x.Item2.ToJsonString(Json))).ToList();
			}
			foreach ((Conn to, string text) in sends)
				to.Send(text);
		}

		static string Str(JsonObject m, string key)
		{
			return m != null && m[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;
		}

		static long Num(JsonObject m, string key, long otherwise = 0)
		{
			return Num(m[key], otherwise);
		}

		static long Num(JsonNode n, long otherwise = 0)
		{
			if (n is JsonValue v)
			{
				if (v.TryGetValue(out long l))
					return l;
				if (v.TryGetValue(out double d))
					return (long)d;
				if (v.TryGetValue(out string s) && long.TryParse(s, out l))
					return l;
			}
			return otherwise;
		}

		static List<long> Nums(JsonObject m, string key)
		{
			return m[key] is JsonArray a ? a.Select(x => Num(x, -1)).ToList() : new List<long>();
		}

		static List<string> Strs(JsonObject m, string key)
		{
			return m[key] is JsonArray a ? a.Select(x => x is JsonValue v && v.TryGetValue(out string s) ? s : x?.ToString()).Where(x => x != null).ToList() : new List<string>();
		}

		static JsonArray A(params int[] values)
		{
			return new JsonArray(values.Select(x => (JsonNode)x).ToArray());
		}

		void Reply(Conn c, JsonObject msg)
		{
			outbox.Add((c, msg));
		}

		void ToChunk(int chunk, Conn except, JsonObject msg)
		{
			if (observers.TryGetValue(chunk, out HashSet<Conn> set))
				foreach (Conn o in set)
					if (o != except)
						Reply(o, msg);
		}

		static uint H(int a, int b, int salt)
		{
			uint x = (uint)a * 73856093u ^ (uint)b * 19349663u ^ (uint)salt * 83492791u;
			x ^= x >> 13;
			x *= 0x5bd1e995u;
			x ^= x >> 15;
			return x;
		}

		static int H(string s)
		{
			int h = 17;
			foreach (char ch in s)
				h = h * 31 + ch;
			return h & 0x7fffffff;
		}

		static int R(int a, int b, int salt, int n)
		{
			return (int)(H(a, b, salt) % (uint)n);
		}

		// A chunk made from its id: a type per layer, surface objects, one mine in a hundred cells,
		// diamonds in a tenth of the cells and a treasure in one cell of twenty-five.
		Cell[] Chunk(int id)
		{
			if (chunks.TryGetValue(id, out Cell[] cells))
				return cells;
			cells = new Cell[100];
			for (int i = 0; i < 100; i++)
			{
				Cell x = new Cell();
				x.T[1] = 1 + R(id, i, 1, 4);
				x.T[2] = 1 + R(id, i, 2, 3);
				x.T[3] = 1 + R(id, i, 3, 4);
				x.T[4] = 1 + R(id, i, 4, 2);
				int r = R(id, i, 5, 100);
				if (r == 0)
					x.Mine = MineBase + id * 100 + i;
				else if (r < 12)
					x.Detail = 1 + r % 4;
				if (R(id, i, 6, 10) == 0)
				{
					x.DiaLayer = 1 + R(id, i, 7, 4);
					x.DiaCount = 1 + R(id, i, 8, 5);
				}
				if (R(id, i, 9, 25) == 0)
				{
					x.TrLayer = 1 + R(id, i, 10, 4);
					r = R(id, i, 11, 10);
					x.TrType = r < 6 ? 1 : r < 9 ? 2 : 3;
					x.TrInfo = x.TrType == 1 ? 5 + R(id, i, 12, 16) : 1 + R(id, i, 12, x.TrType == 2 ? ArtifactKinds : RelicKinds);
				}
				cells[i] = x;
			}
			return chunks[id] = cells;
		}

		// [cell, layer, detail or mine id / type digit, next layer, its type digit]; dug through = lava.
		static JsonArray Row(int i, Cell x)
		{
			if (x.Layer > 4)
				return A(i, 0, 0, 0, 1);
			if (x.Layer == 0)
				return A(i, 0, x.Mine > 0 ? x.Mine : x.Detail, 1, x.T[1]);
			if (x.Layer == 4)
				return A(i, 4, x.T[4], 0, 1);
			return A(i, x.Layer, x.T[x.Layer], x.Layer + 1, x.T[x.Layer + 1]);
		}

		JsonObject TileState(int chunk, IEnumerable<int> cells)
		{
			Cell[] all = Chunk(chunk);
			return new JsonObject { ["msgid"] = "tilestate", ["chunk"] = chunk, ["tiles"] = new JsonArray(cells.Select(i => (JsonNode)Row(i, all[i])).ToArray()) };
		}

		Mine GetMine(int id)
		{
			if (mines.TryGetValue(id, out Mine m))
				return m;
			int chunk = (id - MineBase) / 100, cell = (id - MineBase) % 100;
			if (id < MineBase || chunk >= Chunks || Chunk(chunk)[cell].Mine != id)
				return null;
			m = new Mine { Id = id, Chunk = chunk, Cell = cell, Depth = 3 + R(id, 0, 30, 4) };
			for (int t = 0; t < 16; t++)
			{
				m.Left[t] = m.Depth;
				m.Dia[t] = R(id, t, 31, 4) == 0 ? 1 + R(id, t, 32, 3) : 0;
			}
			return mines[id] = m;
		}

		static bool Active(Player p, int type, int id)
		{
			return p.Items.TryGetValue((type, id), out long v) && (type == PickItem || type == Buff ? v > Now : v > 0);
		}

		static void Expire(Player p)
		{
			foreach ((int, int) key in p.Items.Keys.ToList())
				if ((key.Item1 == PickItem || key.Item1 == Buff) && p.Items[key] <= Now)
					p.Items.Remove(key);
			if (p.Pick != 1 && !Active(p, PickItem, p.Pick))
				p.Pick = 1;
		}

		static int MoveInterval(Player p)
		{
			return Active(p, Buff, 2) ? MoveSeconds / 2 : MoveSeconds;
		}

		static void Regen(Player p)
		{
			int interval = MoveInterval(p);
			long n = (Now - p.RegenAt) / interval;
			if (p.Moves < MaxMoves && n > 0)
			{
				p.Moves = (int)Math.Min(MaxMoves, p.Moves + n);
				p.RegenAt += n * interval;
			}
			if (p.Moves >= MaxMoves)
				p.RegenAt = Now;
		}

		static long Day
		{
			get { return Now / 86400; }
		}

		public Player Find(string uid)
		{
			if (string.IsNullOrEmpty(uid))
				return null;
			lock (sync)
			{
				if (players.TryGetValue(uid, out Player p))
					return p;
				return players.Values.FirstOrDefault(x => x.SocialUid == uid);
			}
		}

		// A mine's layers left and diamonds per tile, for a test to set.
		public (int[] Left, int[] Dia) FindMine(int id)
		{
			Mine m = GetMine(id);
			return m == null ? default : (m.Left, m.Dia);
		}

		Conn Online(Player p, Conn except)
		{
			return conns.FirstOrDefault(x => x != except && x.Player == p);
		}

		string PublicId(Player p)
		{
			return p.SocialUid ?? p.Uid;
		}

		void Leave(Conn c)
		{
			foreach (int id in c.Chunks)
				if (observers.TryGetValue(id, out HashSet<Conn> set))
					set.Remove(c);
			c.Chunks.Clear();
			if (c.Mine != null)
				c.Mine.Obs.Remove(c);
			c.Mine = null;
		}

		void Dispatch(Conn c, string type, JsonObject m)
		{
			Player p = c.Player;
			if (p == null && type != "login" && type != "ping")
			{
				Note("refused: not logged in");
				return;
			}
			if (p != null)
				Expire(p);
			switch (type)
			{
				case "login": Login(c, m); break;
				case "ping": break;
				case "disconnect": Leave(c); break;
				case "playerstats": Reply(c, Stats(p)); break;
				case "movesstate": Reply(c, Moves(p)); break;
				case "gamestate": Reply(c, GameState()); break;
				case "joingame": JoinGame(c, p); break;
				case "observechunk": ObserveChunk(c, (int)Num(m, "id", -1)); break;
				case "removeobserverchunk": RemoveChunks(c, Nums(m, "ids")); break;
				case "destroytile": DestroyTile(c, p, Nums(m, "position")); break;
				case "hittile": HitTile(p, (int)Num(m, "moves")); Reply(c, Moves(p)); break;
				case "buyitem": BuyItem(c, p, (int)Num(m, "type"), (int)Num(m, "id")); break;
				case "changepick": ChangePick(p, (int)Num(m, "pick")); break;
				case "savepostion": SavePosition(p, Str(m, "position")); break;
				case "observemine": ObserveMine(c, (int)Num(m, "id")); break;
				case "removeobservermine": RemoveMine(c, (int)Num(m, "id")); break;
				case "destroytilemine": DestroyTileMine(c, p, Nums(m, "position")); break;
				case "taketreasure": TakeTreasure(c, p, Nums(m, "position")); break;
				case "useequipment": UseEquipment(c, p, (int)Num(m, "id"), Nums(m, "pos")); break;
				case "objectused": ObjectUsed(c, p, (int)Num(m, "type")); break;
				case "dailybonus": DailyBonus(c, p); break;
				case "newbonus": Reply(c, new JsonObject { ["msgid"] = "newbonus", ["timeleft"] = NewBonusLeft(p) }); break;
				case "specialbonus": SpecialBonus(c, p); break;
				case "getrating": Rating(c, p, (int)Num(m, "type", 1), (int)Num(m, "time", 1), m["friends"] is JsonValue f && f.TryGetValue(out bool b) && b, Strs(m, "listfriends")); break;
				case "friendstats": FriendStats(c, Strs(m, "friends")); break;
				case "achievements": Achievements(c, Find(Str(m, "user")) ?? p); break;
				case "artifacts": Reply(c, new JsonObject { ["msgid"] = "artifacts", ["artifactcat"] = string.Join("-", (Find(Str(m, "user")) ?? p).Artifacts) }); break;
				case "relics": Reply(c, new JsonObject { ["msgid"] = "relics", ["relics"] = Relics(Find(Str(m, "user")) ?? p) }); break;
				case "chatmessage": Chat(p, Str(m, "text") ?? ""); break;
				case "sendgifts": SendGifts(p, Strs(m, "friends")); break;
				case "statusgifts": Reply(c, GiftStatus(p)); break;
				case "getgift": GetGift(p, Num(m, "giftid", -1)); break;
				case "bindsocial": BindSocial(c, p, m); break;
				case "awardforads": Award(c, p, (int)Num(m, "count")); break;
				case "payment": Payment(c, p, (int)Num(m, "diamonds")); break;
				case "rewarddungeon": RewardDungeon(c, p, m); break;
				case "checkandroidpurchase": Reply(c, new JsonObject { ["msgid"] = "checkandroidpurchase", ["status"] = PurchaseRefused }); break;
				default: Note("not understood: " + m.ToJsonString()); break;
			}
		}

		void Login(Conn c, JsonObject m)
		{
			string uid = Str(m, "uid");
			if (string.IsNullOrEmpty(uid))
			{
				Note("refused: no uid");
				return;
			}
			if (Num(m, "version") < MinVersion)
			{
				Reply(c, new JsonObject { ["msgid"] = "login", ["status"] = StatusTryAgain });
				return;
			}
			if (alias.TryGetValue(uid, out string owner))
				uid = owner;
			if (!players.TryGetValue(uid, out Player p))
				p = players[uid] = new Player { Uid = uid, Name = "Miner " + (uid.Length > 6 ? uid.Substring(0, 6) : uid), Created = Now, RegenAt = Now };
			Conn other = Online(p, c);
			if (other != null && Num(m, "status") != 2)
			{
				Reply(c, new JsonObject { ["msgid"] = "login", ["status"] = StatusDeviceConnected });
				return;
			}
			if (other != null)
			{
				Reply(other, new JsonObject { ["msgid"] = "login", ["status"] = StatusDeviceConnected });
				Leave(other);
				other.Player = null;
			}
			Leave(c);
			c.Player = p;
			Expire(p);
			Reply(c, new JsonObject { ["msgid"] = "login", ["status"] = StatusOk, ["dailybonus"] = p.LastDaily != Day, ["newbonus"] = NewBonusLeft(p) > 0, ["specialbonus"] = !p.SpecialDone });
			JsonObject balance = new JsonObject { ["msgid"] = "gamebalance" };
			foreach (var price in Prices)
				if (price.Key != "")
					balance[price.Key] = price.Price;
			Reply(c, balance);
			Reply(c, Stats(p));
			Reply(c, Moves(p));
			foreach (JsonObject line in chat)
				Reply(c, line);
		}

		static long NewBonusLeft(Player p)
		{
			return Math.Max(0, p.Created + 86400 - Now);
		}

		static string Relics(Player p)
		{
			return p.Relics.Count == 0 ? "0" : string.Join("-", p.Relics);
		}

		JsonObject Stats(Player p)
		{
			JsonArray items = new JsonArray();
			foreach (KeyValuePair<(int, int), long> item in p.Items)
			{
				long value = item.Key.Item1 == PickItem || item.Key.Item1 == Buff ? item.Value - Now : item.Key.Item1 == Purchased ? 0 : item.Value;
				if (value > 0 || item.Key.Item1 == Purchased)
					items.Add((JsonNode)(item.Key.Item1 + "-" + item.Key.Item2 + "-" + value));
			}
			return new JsonObject
			{
				["msgid"] = "playerstats", ["diamonds"] = p.Diamonds, ["level"] = p.Level, ["exp"] = p.Exp,
				["artifactcat"] = string.Join("-", p.Artifacts), ["items"] = items, ["pick"] = p.Pick, ["relics"] = Relics(p),
				["dailybonus"] = p.LastDaily != Day, ["newbonus"] = NewBonusLeft(p) > 0, ["specialbonus"] = !p.SpecialDone,
				["playerdungeonparam"] = new JsonObject { ["hitpoints"] = 90 + 10 * p.Level },
			};
		}

		JsonObject Moves(Player p)
		{
			Regen(p);
			long left = p.Moves < MaxMoves ? Math.Max(1, MoveInterval(p) - (Now - p.RegenAt)) : 0;
			return new JsonObject { ["msgid"] = "movesstate", ["count"] = p.Moves, ["countextra"] = p.MovesExtra, ["timeleft"] = left };
		}

		JsonObject GameState()
		{
			return new JsonObject
			{
				["msgid"] = "gamestate", ["players"] = conns.Count(x => x.Player != null), ["blocks"] = (long)Chunks * 100 * 5 - dug,
				["timeleft"] = RoundSeconds - (Now - started) % RoundSeconds, ["mapid"] = MapId,
			};
		}

		void JoinGame(Conn c, Player p)
		{
			Leave(c);
			Reply(c, new JsonObject { ["msgid"] = "joingame", ["position"] = p.Position, ["mapid"] = MapId });
			Reply(c, GlobalQuest(p));
		}

		// Quest q, given at the first block dug without one past level q: dig 5q blocks; quest 2 pays moves, the others diamonds.
		static JsonObject QuestMsg(string type, Player p)
		{
			int q = p.Quest;
			return new JsonObject
			{
				["msgid"] = type, ["questid"] = q, ["goaltype"] = 1, ["goalcount"] = 5 * q, ["currentcount"] = p.QuestCount,
				["rewardtype"] = q == 2 ? Move : 0, ["rewardcount"] = q == 2 ? 20 : 10 * q,
			};
		}

		// The global event: every player's blocks count towards the stage's goal, and a player's own towards theirs.
		JsonObject GlobalQuest(Player p)
		{
			return new JsonObject
			{
				["msgid"] = "globalqueststate", ["state"] = 1 + (int)(dug / GlobalGoal), ["globalcurrent"] = dug % GlobalGoal, ["globalmax"] = GlobalGoal,
				["usercurrent"] = Math.Min(p.EventDug, UserGoal), ["usermax"] = UserGoal, ["userreward"] = UserReward, ["usercompleted"] = p.EventDug >= UserGoal ? 1 : 0,
			};
		}

		void Progress(Conn c, Player p)
		{
			if (dug % GlobalGoal == 0)
				foreach (Conn o in conns.Where(x => x.Player != null))
				{
					o.Player.EventDug = 0;
					Reply(o, new JsonObject { ["msgid"] = "globalquestchanged", ["oldstate"] = dug / GlobalGoal, ["newstate"] = 1 + dug / GlobalGoal });
				}
			else if (++p.EventDug == UserGoal)
				p.Diamonds += UserReward;
			Reply(c, GlobalQuest(p));
			if (p.Quest == 0)
			{
				if (p.NextQuest <= Quests && p.Level > p.NextQuest)
				{
					p.Quest = p.NextQuest++;
					p.QuestCount = 0;
					Reply(c, QuestMsg("queststart", p));
				}
				return;
			}
			if (++p.QuestCount < 5 * p.Quest)
			{
				Reply(c, QuestMsg("queststate", p));
				return;
			}
			if (p.Quest == 2)
				p.MovesExtra += 20;
			else
				p.Diamonds += 10 * p.Quest;
			Reply(c, QuestMsg("questcompleted", p));
			p.Quest = 0;
		}

		// Maintenance: every player online is told the server is unavailable (503).
		public void Maintenance()
		{
			List<(Conn, string)> sends;
			lock (sync)
				sends = conns.Where(x => x.Player != null).Select(x => (x, "{\"msgid\":\"systemmessage\",\"status\":503}")).ToList();
			foreach ((Conn to, string text) in sends)
				to.Send(text);
		}

		void ObserveChunk(Conn c, int id)
		{
			if (id < 0 || id >= Chunks)
			{
				Reply(c, new JsonObject { ["msgid"] = "tilestate", ["chunk"] = id, ["tiles"] = new JsonArray() });
				return;
			}
			if (!observers.TryGetValue(id, out HashSet<Conn> set))
				set = observers[id] = new HashSet<Conn>();
			set.Add(c);
			c.Chunks.Add(id);
			Reply(c, TileState(id, Enumerable.Range(0, 100)));
			Cell[] cells = Chunk(id);
			for (int i = 0; i < 100; i++)
				if (cells[i].TrType == 1 && cells[i].TrOpen && cells[i].TrTaker == null)
					Reply(c, Treasure(id, i, cells[i]));
		}

		void RemoveChunks(Conn c, List<long> ids)
		{
			foreach (int id in ids)
			{
				c.Chunks.Remove(id);
				if (observers.TryGetValue(id, out HashSet<Conn> set))
					set.Remove(c);
			}
		}

		static JsonObject Treasure(int chunk, int cell, Cell x)
		{
			return new JsonObject { ["msgid"] = "treasure", ["position"] = A(chunk, cell, x.TrLayer), ["info"] = x.TrInfo, ["type"] = x.TrType };
		}

		bool ValidCell(List<long> pos, int count)
		{
			return pos.Count >= count && pos[0] >= 0 && pos[0] < Chunks && pos[1] >= 0 && pos[1] < 100;
		}

		void DestroyTile(Conn c, Player p, List<long> pos)
		{
			if (!ValidCell(pos, 3))
			{
				Note("refused: bad position");
				return;
			}
			int chunk = (int)pos[0], i = (int)pos[1];
			Cell x = Chunk(chunk)[i];
			Regen(p);
			if (x.Layer != pos[2] || x.Layer > 4 || p.Moves + p.MovesExtra <= 0)
			{
				Note("refused: " + (x.Layer != pos[2] ? "cell is on layer " + x.Layer : "no moves"));
				Reply(c, TileState(chunk, new[] { i }));
				return;
			}
			AddExp(p);
			Dig(c, chunk, i, 1);
			ToChunk(chunk, null, TileState(chunk, new[] { i }));
			CheckAchievements(c, p);
		}

		// Digs up to n layers of a cell for c's player: diamonds, treasures and worms it uncovers.
		int Dig(Conn c, int chunk, int i, int n)
		{
			Player p = c.Player;
			Cell x = Chunk(chunk)[i];
			int layer = x.Layer;
			for (; n > 0 && x.Layer <= 4; n--)
			{
				layer = x.Layer++;
				x.Detail = 0;
				dug++;
				p.Ach[1]++;
				Progress(c, p);
				p.DugByDay[Day] = p.DugByDay.GetValueOrDefault(Day) + 1;
				if (x.DiaLayer == layer && x.DiaCount > 0)
				{
					int count = x.DiaCount * (Active(p, Buff, 4) ? 2 : 1);
					x.DiaCount = 0;
					p.Diamonds += count;
					p.Ach[2] += count;
					Reply(c, new JsonObject { ["msgid"] = "finddiamond", ["position"] = A(chunk, i), ["count"] = count });
				}
				if (x.TrLayer == layer && x.TrType > 0 && !x.TrOpen)
				{
					x.TrOpen = true;
					if (x.TrType == 1)
						ToChunk(chunk, null, Treasure(chunk, i, x));
					if (x.TrType != 1 || !c.Chunks.Contains(chunk))
						Reply(c, Treasure(chunk, i, x));
					if (x.TrType == 2)
					{
						while (p.Artifacts.Count < x.TrInfo)
							p.Artifacts.Add(0);
						p.Artifacts[x.TrInfo - 1]++;
					}
					else if (x.TrType == 3 && !p.Relics.Contains(x.TrInfo))
						p.Relics.Add(x.TrInfo);
					if (x.TrType != 1)
						p.Ach[3]++;
				}
				if (R(chunk, i, 20 + layer, 100) == 0)
				{
					p.Worms++;
					Reply(c, new JsonObject { ["msgid"] = "objectspawn", ["type"] = 1, ["position"] = A(chunk, i) });
				}
			}
			return layer;
		}

		// The client's rule: the next level at (level + 1) * 15 exp; a new level gives level + 10 moves and 10 diamonds.
		static void AddExp(Player p)
		{
			p.Exp += Active(p, Buff, 1) ? 2 : 1;
			if (p.Exp >= (p.Level + 1) * 15)
			{
				p.Exp = 0;
				p.Level++;
				p.MovesExtra += p.Level + 10;
				p.Diamonds += 10;
			}
		}

		static void HitTile(Player p, int moves)
		{
			Regen(p);
			int take = Math.Min(Math.Max(moves, 0), p.Moves);
			p.Moves -= take;
			p.MovesExtra = Math.Max(0, p.MovesExtra - (Math.Max(moves, 0) - take));
		}

		void BuyItem(Conn c, Player p, int type, int id)
		{
			var price = Prices.FirstOrDefault(x => x.Type == type && x.Id == id);
			if (price.Type == 0)
			{
				Note("not understood: no item " + type + "-" + id);
				return;
			}
			int status;
			long time = 0;
			if (type != Move && type != Consumable && Active(p, type, id))
			{
				status = BuyRepeated;
				time = type == Purchased ? 0 : p.Items[(type, id)] - Now;
			}
			else if (p.Diamonds < price.Price)
				status = BuyNotEnoughDiamonds;
			else
			{
				status = BuyOk;
				p.Diamonds -= price.Price;
				if (type == Move)
					p.MovesExtra += (int)(time = MovePacks[id]);
				else if (type == Consumable)
					time = p.Items[(type, id)] = p.Items.GetValueOrDefault((type, id)) + 1;
				else if (type == Purchased)
					p.Items[(type, id)] = 1;
				else
				{
					time = type == PickItem ? PickSeconds : BuffSeconds;
					p.Items[(type, id)] = Now + time;
					if (type == PickItem)
						p.Pick = id;
				}
			}
			Note(type + "-" + id + " status " + status);
			Reply(c, new JsonObject { ["msgid"] = "buyitem", ["type"] = type, ["id"] = id, ["status"] = status, ["time"] = time });
		}

		void ChangePick(Player p, int pick)
		{
			if (pick == 1 || Active(p, PickItem, pick))
				p.Pick = pick;
			else
				Note("refused: pick " + pick + " not owned");
		}

		void SavePosition(Player p, string position)
		{
			string[] parts = (position ?? "").Split('-');
			if (parts.Length == 2 && int.TryParse(parts[0], out int chunk) && int.TryParse(parts[1], out int cell) && chunk >= 0 && chunk < Chunks && cell >= 0 && cell < 100)
				p.Position = position;
			else
				Note("refused: " + position);
		}

		void ObserveMine(Conn c, int id)
		{
			Mine mine = GetMine(id);
			if (mine == null)
			{
				Note("refused: no mine " + id);
				return;
			}
			if (c.Mine != null)
				c.Mine.Obs.Remove(c);
			c.Mine = mine;
			mine.Obs.Add(c);
			JsonArray tiles = new JsonArray();
			for (int t = 0; t < 16; t++)
				tiles.Add(A(t, mine.Left[t]));
			Reply(c, new JsonObject { ["msgid"] = "tilestatemine", ["mine"] = id, ["depth"] = mine.Depth, ["tiles"] = tiles });
		}

		void RemoveMine(Conn c, int id)
		{
			if (c.Mine != null && c.Mine.Id == id)
			{
				c.Mine.Obs.Remove(c);
				c.Mine = null;
			}
		}

		void DestroyTileMine(Conn c, Player p, List<long> pos)
		{
			Mine mine = pos.Count >= 3 ? GetMine((int)pos[0]) : null;
			int t = pos.Count >= 3 ? (int)pos[1] : -1;
			if (mine == null || t < 0 || t > 15 || mine.Left[t] <= 0 || pos[2] != mine.Depth - mine.Left[t])
			{
				Note("refused: stale or bad position");
				if (mine != null)
					Reply(c, new JsonObject { ["msgid"] = "tilesinmine", ["id"] = mine.Id, ["count"] = mine.Total });
				return;
			}
			mine.Left[t]--;
			AddExp(p);
			p.Ach[4]++;
			dug++;
			if (mine.Left[t] == 0 && mine.Dia[t] > 0)
			{
				p.Diamonds += mine.Dia[t];
				p.Ach[2] += mine.Dia[t];
				Reply(c, new JsonObject { ["msgid"] = "finddiamondmine", ["tile"] = t, ["count"] = mine.Dia[t] });
				mine.Dia[t] = 0;
			}
			foreach (Conn o in mine.Obs)
			{
				if (o != c)
					Reply(o, new JsonObject { ["msgid"] = "destroytilemine", ["position"] = A(mine.Id, t, (int)pos[2]) });
				Reply(o, new JsonObject { ["msgid"] = "tilesinmine", ["id"] = mine.Id, ["count"] = mine.Total });
			}
			if (mine.Total == 0)
				Chunk(mine.Chunk)[mine.Cell].Mine = 0;
			CheckAchievements(c, p);
		}

		void TakeTreasure(Conn c, Player p, List<long> pos)
		{
			Cell x = ValidCell(pos, 3) ? Chunk((int)pos[0])[pos[1]] : null;
			if (x == null || x.TrType != 1 || !x.TrOpen || x.TrLayer != pos[2] || x.TrTaker == p.Uid)
			{
				Note("refused: no treasure to take there");
				return;
			}
			JsonArray position = A((int)pos[0], (int)pos[1], (int)pos[2]);
			if (x.TrTaker != null)
			{
				Reply(c, new JsonObject { ["msgid"] = "treasuredisappeared", ["position"] = position, ["collected"] = false, ["found"] = true, ["name"] = players[x.TrTaker].Name });
				return;
			}
			x.TrTaker = p.Uid;
			p.Diamonds += x.TrInfo;
			p.Ach[2] += x.TrInfo;
			p.Ach[3]++;
			Reply(c, new JsonObject { ["msgid"] = "treasuredisappeared", ["position"] = position, ["collected"] = true, ["found"] = true });
			ToChunk((int)pos[0], c, new JsonObject { ["msgid"] = "treasuredisappeared", ["position"] = position.DeepClone(), ["collected"] = false, ["found"] = true, ["name"] = p.Name });
			CheckAchievements(c, p);
		}

		// 1 bomb: the 3x3 square, one layer; 2 air drop: a cross of radius 2, one layer; 3 drill: the cell, all layers.
		void UseEquipment(Conn c, Player p, int id, List<long> pos)
		{
			if (id < 1 || id > 3 || !ValidCell(pos, 2) || !Active(p, Consumable, id))
			{
				Note("refused: " + (id < 1 || id > 3 || !ValidCell(pos, 2) ? "bad request" : "none left"));
				Reply(c, Stats(p));
				return;
			}
			p.Items[(Consumable, id)]--;
			int gx = (int)pos[0] % 50 * 10 + (int)pos[1] % 10, gy = (int)pos[0] / 50 * 10 + (int)pos[1] / 10;
			List<(int, int)> offsets = new List<(int, int)>();
			for (int dx = -2; dx <= 2; dx++)
				for (int dy = -2; dy <= 2; dy++)
					if (id == 1 ? Math.Abs(dx) <= 1 && Math.Abs(dy) <= 1 : id == 2 ? dx == 0 || dy == 0 : dx == 0 && dy == 0)
						offsets.Add((dx, dy));
			JsonArray hit = new JsonArray();
			Dictionary<int, List<int>> touched = new Dictionary<int, List<int>>();
			int before = outbox.Count;
			foreach ((int dx, int dy) in offsets)
			{
				int x = gx + dx, y = gy + dy;
				if (x < 0 || y < 0 || x >= 500 || y >= 500)
					continue;
				int chunk = x / 10 + 50 * (y / 10), cell = x % 10 + 10 * (y % 10);
				if (Chunk(chunk)[cell].Layer > 4)
					continue;
				hit.Add(A(chunk, cell, Dig(c, chunk, cell, id == 3 ? 5 : 1)));
				if (!touched.ContainsKey(chunk))
					touched[chunk] = new List<int>();
				touched[chunk].Add(cell);
			}
			List<(Conn, JsonObject)> found = outbox.GetRange(before, outbox.Count - before);
			outbox.RemoveRange(before, found.Count);
			Reply(c, new JsonObject { ["msgid"] = "tileexplosion", ["id"] = id, ["pos"] = hit });
			foreach (KeyValuePair<int, List<int>> chunk in touched)
			{
				ToChunk(chunk.Key, c, TileState(chunk.Key, chunk.Value));
				Reply(c, TileState(chunk.Key, chunk.Value));
			}
			outbox.AddRange(found);
			Reply(c, Stats(p));
			CheckAchievements(c, p);
		}

		void ObjectUsed(Conn c, Player p, int type)
		{
			if (type != 1 || p.Worms <= 0)
			{
				Note("refused: no worm");
				return;
			}
			p.Worms--;
			p.Diamonds += WormDiamonds;
			Reply(c, new JsonObject { ["msgid"] = "adddiamonds" });
		}

		void DailyBonus(Conn c, Player p)
		{
			if (p.LastDaily == Day)
			{
				Note("refused: taken today");
				return;
			}
			p.LastDaily = Day;
			int count = DailyPrizes[(H(p.Uid) + Day) % DailyPrizes.Length];
			p.Diamonds += count;
			Reply(c, new JsonObject { ["msgid"] = "dailybonus", ["count"] = count });
		}

		void SpecialBonus(Conn c, Player p)
		{
			if (p.SpecialDone)
			{
				Note("refused: taken");
				return;
			}
			p.SpecialDone = true;
			p.Diamonds += SpecialDiamonds;
			Reply(c, Stats(p));
		}

		// Page 1: blocks dug in the period (time 1 all, 2 month, 3 week, 4 day); other pages: level.
		void Rating(Conn c, Player p, int page, int time, bool friends, List<string> list)
		{
			int days = time == 2 ? 30 : time == 3 ? 7 : time == 4 ? 1 : int.MaxValue;
			Func<Player, long> points = x => page == 1 ? x.DugByDay.Where(d => Day - d.Key < days).Sum(d => (long)d.Value) : x.Level;
			List<Player> all = players.Values.OrderByDescending(points).ThenBy(x => x.Uid, StringComparer.Ordinal).ToList();
			JsonArray rows = new JsonArray();
			foreach (Player x in all)
				if (!friends || x == p || list.Contains(x.Uid) || x.SocialUid != null && list.Contains(x.SocialUid))
					rows.Add(new JsonObject { ["uid"] = PublicId(x), ["socialtype"] = x.SocialType, ["points"] = points(x) });
			Reply(c, new JsonObject { ["msgid"] = "getrating", ["type"] = page + "-" + time, ["user"] = all.IndexOf(p) + 1, ["rating"] = rows });
		}

		void FriendStats(Conn c, List<string> uids)
		{
			JsonArray rows = new JsonArray();
			foreach (string uid in uids)
			{
				Player f = Find(uid);
				if (f != null)
					rows.Add(new JsonObject { ["uid"] = uid, ["level"] = f.Level, ["currentpick"] = f.Pick });
			}
			Reply(c, new JsonObject { ["msgid"] = "friendstats", ["friends"] = rows });
		}

		void Achievements(Conn c, Player p)
		{
			JsonArray rows = new JsonArray();
			for (int i = 1; i < AchTargets.Length; i++)
			{
				int next = Math.Min(p.AchLevel[i], AchTargets[i].Length - 1);
				rows.Add((JsonNode)(i + "-" + p.AchLevel[i] + "-" + p.Ach[i] + "-" + AchTargets[i][next] + "-" + 10 * (next + 1)));
			}
			Reply(c, new JsonObject { ["msgid"] = "achievements", ["achievements"] = rows });
		}

		void CheckAchievements(Conn c, Player p)
		{
			for (int i = 1; i < AchTargets.Length; i++)
				while (p.AchLevel[i] < AchTargets[i].Length && p.Ach[i] >= AchTargets[i][p.AchLevel[i]])
				{
					int prize = 10 * ++p.AchLevel[i];
					p.Diamonds += prize;
					Reply(c, new JsonObject { ["msgid"] = "newachievement", ["achievement"] = i, ["level"] = p.AchLevel[i], ["diamonds"] = prize });
				}
		}

		void Chat(Player p, string text)
		{
			JsonObject line = new JsonObject { ["msgid"] = "chatmessage", ["uid"] = PublicId(p), ["text"] = text, ["name"] = p.Name, ["avatar"] = p.Avatar };
			chat.Add(line);
			if (chat.Count > ChatLines)
				chat.RemoveAt(0);
			foreach (Conn o in conns)
				if (o.Player != null)
					Reply(o, line);
		}

		void SendGifts(Player p, List<string> friends)
		{
			if (Now - p.GiftSentAt < GiftSeconds)
			{
				Note("refused: sent less than a day ago");
				return;
			}
			p.GiftSentAt = Now;
			foreach (string uid in friends)
			{
				Player f = Find(uid);
				if (f != null && f != p && f.Gifts.Count < (Active(f, Purchased, 2) ? 25 : 10))
					f.Gifts.Add(new Gift { Id = ++giftIds, From = PublicId(p), Type = Move, Count = GiftCount, SocialType = p.SocialType });
			}
		}

		JsonObject GiftStatus(Player p)
		{
			JsonArray gifts = new JsonArray();
			foreach (Gift g in p.Gifts)
				gifts.Add(new JsonObject { ["fromuid"] = g.From, ["type"] = g.Type, ["count"] = g.Count, ["isget"] = 0, ["giftid"] = g.Id, ["socialtype"] = g.SocialType });
			return new JsonObject { ["msgid"] = "statusgifts", ["timeleftsend"] = Math.Max(0, p.GiftSentAt + GiftSeconds - Now), ["gifts"] = gifts };
		}

		void GetGift(Player p, long id)
		{
			Gift g = p.Gifts.FirstOrDefault(x => x.Id == id);
			if (g == null)
			{
				Note("refused: no gift " + id);
				return;
			}
			p.Gifts.Remove(g);
			p.MovesExtra += g.Count;
		}

		// status 1 binds (or, after HAS_SOCIAL, switches to the social account); 3 keeps the device's progress.
		void BindSocial(Conn c, Player p, JsonObject m)
		{
			string social = Str(m, "socialid") ?? Num(m, "socialid").ToString(), uid = Str(m, "socialuid");
			int status = (int)Num(m, "status");
			if (string.IsNullOrEmpty(uid) || (status != 1 && status != 3))
			{
				Note("not understood");
				return;
			}
			string key = social + ":" + uid;
			Player owner = players.Values.FirstOrDefault(x => x.SocialKey == key);
			int reply = StatusOk;
			if (owner != null && owner != p && status == 1)
			{
				if (Online(owner, c) != null)
					reply = StatusActiveOtherDevice;
				else if (c.PendingSocial != key)
				{
					c.PendingSocial = key;
					reply = StatusHasSocial;
				}
				else
				{
					alias[p.Uid] = owner.Uid;
					Leave(c);
					c.Player = p = owner;
				}
			}
			else if (owner != null && owner != p)
				owner.SocialKey = owner.SocialUid = null;
			if (reply == StatusOk)
			{
				c.PendingSocial = null;
				p.SocialKey = key;
				p.SocialUid = uid;
				p.SocialType = int.TryParse(social, out int t) ? t : 0;
				p.Name = Str(m, "name") ?? p.Name;
				p.Avatar = Str(m, "avatar") ?? p.Avatar;
			}
			Reply(c, new JsonObject { ["msgid"] = "bindsocial", ["status"] = reply });
			if (reply == StatusOk)
			{
				Reply(c, Stats(p));
				Reply(c, Moves(p));
			}
		}

		void Award(Conn c, Player p, int count)
		{
			p.Diamonds += count;
			Reply(c, new JsonObject { ["msgid"] = "awardforads" });
		}

		void Payment(Conn c, Player p, int diamonds)
		{
			if (diamonds < 0 || p.Diamonds < diamonds)
				Note("refused: " + diamonds + " of " + p.Diamonds);
			else
				p.Diamonds -= diamonds;
			Reply(c, Stats(p));
		}

		void RewardDungeon(Conn c, Player p, JsonObject m)
		{
			int type = (int)Num(m, "itemtype"), id = (int)Num(m, "itemid"), amount = (int)Num(m, "itemamount");
			p.Diamonds += (int)Num(m, "diamonds");
			if (type == Move)
				p.MovesExtra += amount * 10;
			else if (type == Consumable && id >= 1 && id <= 3)
				p.Items[(type, id)] = p.Items.GetValueOrDefault((type, id)) + amount;
			else if ((type == Buff && id >= 1 && id <= 4 || type == PickItem && id >= 2 && id <= 3) && amount > 0)
				p.Items[(type, id)] = Math.Max(Now, p.Items.GetValueOrDefault((type, id))) + amount * 3600L;
			Reply(c, Stats(p));
			if (type == Move)
				Reply(c, Moves(p));
		}
	}
}
