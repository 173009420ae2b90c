/*
 * Enters the world map through the menu and checks digging, streaming of map chunks, items found
 * in tiles, consumables and mines against the local server's player record. Enter is the shared
 * setup, also used by StartTests, and Tap, DigUntil and Map wrap the input and the map lookup
 * every test uses. Taps are in world units on tiles 1.5 wide: (11.25, 6.75) gives 7.5 and 4.5, so
 * it hits Tiles[7,4] of chunk (0,0), and (2.25, -3.75) hits Tiles[1,7] of chunk (0,-1). Server
 * figures are changed directly on the player record and pulled into the client with GetPlayerStats
 * or GetMovesState.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using InfiniteWorld;
using UnityEngine;
using Xunit;

// The world map (chunks 1224 = local (0,0) and 1174 = (0,-1) of the server stand-in's deterministic map) and its mines.
public class WorldTests
{
	/// <summary>
	/// Setting Tutorial to 4, the value saved once the tutorial is finished, keeps it from taking
	/// over taps. Entry is complete when touch is enabled and tile [5,5] of chunk (0,0) has a type
	/// above L0_None, meaning the server's tiles have arrived.
	/// </summary>
	internal static Session Enter()
	{
		var s = new Session();
		s.Until(() => Session.Get<PlayerStat>().Level > 0 && s.Saw("show ShowHideiTweenMainMenu/panelMainMenu"));
		PlayerPrefs.SetInt("Tutorial", 4);
		Session.Get<TutorialController>().ShowWindows();
		GameHost.Call("GUIManager.PlayMainMenu");
		GameHost.Call("SocketScript.Joingame");
		s.Until(() => Session.Get<CameraController>().isWorkToch && Map(0, 0)?.Tiles[5, 5].Type > Tile.TileType.L0_None);
		return s;
	}

	/// <summary>
	/// Gives null while the map storage is not created; tests also expect null for a chunk that has
	/// been dropped.
	/// </summary>
	static Map Map(int x, int y) => Session.Get<SampleInfiniteWorldGame>().TempMapStorage?.GetMapAtNoLoad(new Point(x, y));

	/// <summary>
	/// The half-second wait comes once after all the taps, not after each.
	/// </summary>
	internal static void Tap(float x, float y, int times = 1)
	{
		for (int i = 0; i < times; i++) GameHost.Execute("tap " + x + " " + y);
		GameHost.Wait(0.5f);
	}

	// Digs a tile a layer's hits at a time until what the server sends for it shows.
	static void DigUntil(float x, float y, System.Func<bool> found)
	{
		// Up to five rounds of three taps, one layer's hits, each waiting up to 1.5 for the
		// condition.
		for (int i = 0; i < 5 && !found(); i++) { Tap(x, y, 3); GameHost.WaitUntil(found, 1.5f); }
		Assert.True(found());
	}

	[Fact]
	public void EnterDrawsTheServersTilesAtTheSavedPosition()
	{
		using var s = Enter();
		// Camera at 7.5 = 5 × 1.5, the corner of tile [5,5], the saved position.
		Assert.Equal(new Vector3(7.5f, 7.5f, -10f), Camera.main.transform.position);
		Assert.Contains("build Chank_0_0/Layer_Tile: 100 sprites", s.Seen);
		Assert.Contains("show ShowHideiTweenPanelZoom/panelZoom", s.Seen);
		Assert.Equal(0, Map(0, 0).Tiles[5, 5].CurrentLayerIndex);
		Assert.StartsWith("L1_", Map(0, 0).Tiles[5, 5].Type.ToString());
	}

	[Fact]
	public void DigShowsEachNextLayerSpendsMovesAndGivesExp()
	{
		using var s = Enter();
		int blocks = Session.Get<GameState>().Blocks;
		for (int layer = 1; layer <= 2; layer++)
			s.Until(() => { Tap(8.2f, 8.2f); return Map(0, 0).Tiles[5, 5].CurrentLayerIndex == layer; });
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		// One exp per dug layer: two layers give 2, and the local block count drops by the same 2.
		s.Until(() => player.Exp == 2);
		Assert.Equal(2, Session.Get<PlayerStat>().Exp);
		Assert.Equal(blocks - 2, Session.Get<GameState>().Blocks);
		// The enum name must match its value offset by 19: a Type of 22 must read L2_T3.
		Assert.Equal("L2_T" + ((int)Map(0, 0).Tiles[5, 5].Type - 19), Map(0, 0).Tiles[5, 5].Type.ToString());
		Assert.Contains(s.Seen, l => l.StartsWith("sprite Chank_0_0/Layer_Tile/5_5: l2_t"));
		Assert.True(Session.Get<PlayerStat>().CountTurn < 100);
		// Its neighbours are on layer 0: no dig, the icon instead, and no damage that counts once they are dug.
		Tap(8.2f, 8.2f, 3);
		Assert.True(Map(0, 0).Tiles[5, 5].noDigIcon);
		foreach (float x in new[] { 6.7f, 8.2f, 9.7f })
			foreach (float y in new[] { 6.7f, 8.2f, 9.7f })
				if (x != 8.2f || y != 8.2f) Tap(x, y, 6);
		// The no-dig taps did not count, so two hits leave layer 2 and the third reaches layer 3.
		Tap(8.2f, 8.2f, 2);
		Assert.Equal(2, Map(0, 0).Tiles[5, 5].CurrentLayerIndex);
		Tap(8.2f, 8.2f);
		Assert.Equal(3, Map(0, 0).Tiles[5, 5].CurrentLayerIndex);
		// With both move counts at zero on the server and fetched, a tap on an undug tile changes
		// nothing and opens the store.
		player.Moves = player.MovesExtra = 0;
		Session.Get<SocketScript>().GetMovesState();
		s.Until(() => Session.Get<PlayerStat>().CountTurn == 0 && Session.Get<PlayerStat>().CountTurnExtra == 0);
		Tap(11.25f, 6.75f);
		Assert.Equal(0, Map(0, 0).Tiles[7, 4].CurrentLayerIndex);
		Assert.Contains(s.Seen, l => l.StartsWith("show GUIManager/screenStore"));
	}

	[Fact]
	public void AnotherPlayersDigChangesTheTile()
	{
		using var s = Enter();
		// A second connection logs in as another player, watches chunk 1224 and destroys a tile;
		// the test waits for Tiles[7,5] of the local view to go to layer 1.
		using var other = new TcpClient("127.0.0.1", s.Server.Port);
		var w = new StreamWriter(other.GetStream()) { AutoFlush = true };
		w.WriteLine("{\"msgid\":\"login\",\"uid\":\"other\",\"version\":100}");
		w.WriteLine("{\"msgid\":\"observechunk\",\"id\":1224}");
		w.WriteLine("{\"msgid\":\"destroytile\",\"position\":[1224,57,0]}");
		s.Until(() => Map(0, 0).Tiles[7, 5].CurrentLayerIndex == 1);
	}

	[Fact]
	public void ChunksFarAwayAreDroppedAndAskedForAgainOnReturn()
	{
		using var s = Enter();
		// Ten drags carry the view far enough that chunk (0,0) is dropped; at most 32 quadrants
		// may stay in memory.
		for (int i = 0; i < 10; i++) { GameHost.Call("FingerGestures.Drag", "-3000", "0"); GameHost.Wait(0.2f); }
		Assert.Null(Map(0, 0));
		Assert.True(Session.Get<SampleInfiniteWorldGame>().TempMapStorage.QuadrantsCurrentlyInMemory.Count() <= 32);
		// Dragging back must make the chunk come back filled with tiles.
		GameHost.Call("FingerGestures.Drag", "30000", "0");
		s.Until(() => Map(0, 0)?.Tiles[5, 5].Type > Tile.TileType.L0_None);
		// The view stays inside the world: the left edge is at most the world's (-360).
		GameHost.Call("FingerGestures.Drag", "100000", "0");
		// The camera's x minus the half view width 6.4 must equal -360.
		Assert.Equal(-360f, Camera.main.transform.position.x - 6.4f, 2);
		GameHost.Call("GUIManager.ShowScreenMiniMap");
		// Camera x is -360 + 6.4 = -353.6, so the expected point is (-353.6 + 117.87) / 1.62 ≈
		// -145.51.
		Assert.Equal((-353.6f - -353.6f / 3) / 1.62f, Object.FindObjectOfType<UIWindowsMiniMap>().point.localPosition.x, 2);
	}

	[Fact]
	public void TreasureBoxAndArtefactAreTakenAndCounted()
	{
		using var s = Enter();
		// Brings chunk (0,-1) into view so its tiles can be dug.
		GameHost.Call("FingerGestures.Drag", "525", "1125");
		s.Until(() => Map(0, -1)?.Tiles[1, 7].Type > Tile.TileType.L0_None);
		DigUntil(2.25f, -3.75f, () => Object.FindObjectOfType<DiamondBoxItem>() != null);
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		int before = player.Diamonds;
		Tap(2.25f, -3.75f);
		// The server credits the box's diamonds before the diamond item has gone.
		s.Until(() => player.Diamonds > before && Object.FindObjectOfType<DiamondItem>() != null);
		// The item must be collected and the client balance match the server's within 12.
		s.Until(() => Object.FindObjectOfType<DiamondItem>() == null && Session.Get<PlayerStat>().Diamonds == player.Diamonds, 12);
		DigUntil(0.75f, -6.75f, () => Object.FindObjectOfType<ArtefactItem>() != null);
		s.Until(() => Object.FindObjectOfType<ArtefactItem>() == null, 12);
		Assert.Contains(s.Seen, l => l.StartsWith("label GUIManager/uiItemArtefactHall/labelsItemsCount") && l.EndsWith(": 1"));
	}

	[Fact]
	public void WormOnATileIsTappedForDiamonds()
	{
		using var s = Enter();
		DigUntil(8.25f, 9.75f, () => Map(0, 0).Tiles[5, 6].wormObject != null);
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		int before = player.Diamonds;
		Tap(8.25f, 9.75f);
		// The worm is worth 3 diamonds, credited on the server and then shown on the client.
		s.Until(() => player.Diamonds == before + 3 && Session.Get<PlayerStat>().Diamonds == player.Diamonds);
		Assert.True(Map(0, 0).Tiles[5, 6].wormObject == null);
	}

	[Fact]
	public void LeavingSavesThePositionAndEnteringAgainStartsThere()
	{
		using var s = Enter();
		s.Until(() => { Tap(11.25f, 6.75f); return Map(0, 0).Tiles[7, 4].CurrentLayerIndex == 1; });
		GameHost.Execute("key Escape");
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		// Escape leaves the map and saves the position on the server; entering again puts the
		// camera at 10.5 = 7 × 1.5 and 6 = 4 × 1.5, the corner of Tiles[7,4].
		s.Until(() => player.Position == "1224-47" && s.Saw("show ShowHideiTweenPanelSelectLevel/panelSelectLevel"));
		Assert.False(Session.Get<SampleInfiniteWorldGame>().gameWork);
		GameHost.Call("SocketScript.Joingame");
		s.Until(() => Session.Get<SampleInfiniteWorldGame>().gameWork);
		Assert.Equal(new Vector3(10.5f, 6f, -10f), Camera.main.transform.position);
	}

	[Fact]
	public void MineIsEnteredDugAndLeft()
	{
		using var s = Enter();
		// Dragging up loads mine 122422, whose entrance is tapped at (11.25, 2.25), tile [7,1].
		GameHost.Call("FingerGestures.Drag", "0", "300");
		s.Until(() => Session.Get<MinesController>().mines.ContainsKey(122422));
		Tap(11.25f, 2.25f);
		s.Until(() => s.Saw("show GUIManager/screenMine") && s.Saw("label MinesController/endCountMovesLabel: 80"));
		// Three Dig calls take one layer: moves drop from 80 to 79, depth becomes 1 and the server
		// gives 1 exp.
		for (int i = 0; i < 3; i++) GameHost.Execute("call @0-0-5 Scripts.MineEngine.Tile.Dig");
		Assert.Contains("label MinesController/endCountMovesLabel: 79", s.Seen);
		Assert.Equal(1, Session.Get<MinesController>().mines[122422].map.Tiles[0, 0].CurrentDepth);
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		s.Until(() => player.Exp == 1);
		GameHost.Call("MinesController.ExitMine");
		s.Until(() => s.Saw("hide GUIManager/screenMine"));
		Assert.False(Session.Get<MinesController>().isShowWindowsMine);
		// Leaving the mine removes every tile object it created.
		Assert.Equal(0, Session.Get<MinesController>().parentInstanceTiles.transform.childCount);
	}

	[Fact]
	public void BombBlastsTheTilesAroundAndIsCounted()
	{
		using var s = Enter();
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		// Two bombs are put on the server and fetched into the client.
		player.Items[(GameServer.Server.Consumable, 1)] = 2;
		Session.Get<SocketScript>().GetPlayerStats();
		s.Until(() => s.Saw("label UIConsumableManager/labelCount: 2"));
		GameHost.Call("UIConsumableManager.ConsumablesSetActive");
		Tap(8.2f, 8.2f);
		s.Until(() => s.Saw("label UIConsumableManager/labelCount: 1") && Map(0, 0).Tiles[4, 4].CurrentLayerIndex == 1);
		// The centre and the corners one tile away reach layer 1; tile [7,7], two away, does not.
		Assert.All(new[] { (4, 4), (5, 5), (6, 6), (4, 6) }, t => Assert.Equal(1, Map(0, 0).Tiles[t.Item1, t.Item2].CurrentLayerIndex));
		Assert.Equal(0, Map(0, 0).Tiles[7, 7].CurrentLayerIndex);
		s.Until(() => Session.Get<GUIManager>().GetConsumableManager() == null);
	}

	[Fact]
	public void DrilledTileTurnsToLavaAndATapOnLavaShowsNoIcon()
	{
		using var s = Enter();
		// One drill is given; the test waits for the items list to contain it and for the label of
		// the selected consumable to read 0.
		s.Server.Find(SystemInfo.deviceUniqueIdentifier).Items[(GameServer.Server.Consumable, 3)] = 1;
		Session.Get<SocketScript>().GetPlayerStats();
		s.Until(() => s.Saw("label UIConsumableManager/labelCount: 0") && Session.Get<PlayerStat>().Items.Contains("5-3-1"));
		// Two steps along the choice select the drill before it is set active.
		GameHost.Call("UIConsumableManager.ConsumablesChoiceNext");
		GameHost.Call("UIConsumableManager.ConsumablesChoiceNext");
		GameHost.Call("UIConsumableManager.ConsumablesSetActive");
		Tap(8.2f, 8.2f);
		s.Until(() => Map(0, 0).Tiles[5, 5].Type == Tile.TileType.L0_LAVA);
		Tap(8.2f, 8.2f);
		Assert.False(Map(0, 0).Tiles[5, 5].noDigIcon);
		// A tap on lava must neither show the icon nor count one.
		Assert.Equal(0, Session.Get<ManagerObjectInMap>().countDigIcon);
	}

	[Fact]
	public void AMineAtZeroMovesExplodesOnceAndClosesOnlyTheShownMine()
	{
		using var s = Enter();
		GameHost.Call("FingerGestures.Drag", "0", "300");
		s.Until(() => Session.Get<MinesController>().mines.ContainsKey(122422));
		Tap(11.25f, 2.25f);
		s.Until(() => s.Saw("show GUIManager/screenMine"));
		var mines = Session.Get<MinesController>();
		// Counts inactive objects too, so an effect that is only hidden still counts.
		int Effects() => Resources.FindObjectsOfTypeAll(typeof(GameObject)).Count(g => g.name == "MineDestroyEffect(Clone)");
		// Another mine at zero moves explodes once, yet the shown mine keeps its window and its 80
		// moves.
		mines.SetMoveMine(mines.mines.Keys.First(k => k != 122422), 0);
		GameHost.Wait(5);
		Assert.True(mines.isShowWindowsMine);
		Assert.Equal("80", mines.endCountMovesLabel.text);
		Assert.Equal(1, Effects());
		// Zero moves on the shown mine closes the window and adds the second effect; the
		// two-second wait checks that no third one follows.
		mines.SetMoveMine(122422, 0);
		s.Until(() => s.Saw("hide GUIManager/screenMine") && Effects() == 2);
		GameHost.Wait(2);
		Assert.Equal(2, Effects());
	}

	// A mine set on the server to two last layers: one has a diamond, each gives a level-up; dug out, it closes and shows both.
	[Fact]
	public void AMineDugOutGivesItsDiamondClosesWithItsExplosionAndShowsEachLevelUp()
	{
		using var s = Enter();
		var player = s.Server.Find(SystemInfo.deviceUniqueIdentifier);
		var (left, dia) = s.Server.FindMine(122422);
		// Every layer count is cleared, then two layers of one each are set and the first gets a
		// diamond worth 2, so the mine opens with 2 moves.
		System.Array.Clear(left);
		left[0] = left[1] = 1;
		dia[0] = 2;
		// An exp of 29 makes the first dug layer a level-up to 2; 44 does the same for level 3.
		player.Exp = 29;
		Session.Get<SocketScript>().GetPlayerStats();
		GameHost.Call("FingerGestures.Drag", "0", "300");
		s.Until(() => Session.Get<MinesController>().mines.ContainsKey(122422) && Session.Get<PlayerStat>().Exp == 29);
		Tap(11.25f, 2.25f);
		s.Until(() => s.Saw("label MinesController/endCountMovesLabel: 2"));
		int before = Session.Get<PlayerStat>().Diamonds;
		for (int i = 0; i < 3; i++) GameHost.Execute("call @0-0-1 Scripts.MineEngine.Tile.Dig");
		s.Until(() => Object.FindObjectOfType<DiamondItemMine>() != null);
		// Picked up by itself, and credited.
		s.Until(() => Object.FindObjectOfType<DiamondItemMine>() == null && Session.Get<PlayerStat>().Diamonds == before + 2);
		Assert.Equal(2, Session.Get<PlayerStat>().Level);
		player.Exp = 44;
		Session.Get<SocketScript>().GetPlayerStats();
		s.Until(() => Session.Get<PlayerStat>().Exp == 44);
		for (int i = 0; i < 3; i++) GameHost.Execute("call @1-0-1 Scripts.MineEngine.Tile.Dig");
		Assert.Equal(3, Session.Get<PlayerStat>().Level);
		// Level-up screens wait for the mine to close and then show one at a time, 2 before 3,
		// each after the previous is hidden.
		Assert.DoesNotContain(s.Seen, l => l.StartsWith("label GUIManager/screenLevelUp/Level"));
		s.Until(() => s.Saw("hide GUIManager/screenMine") && s.Saw("label GUIManager/screenLevelUp/Level: 2"));
		GameHost.Call("GUIManager.HideScreenLevelUp");
		s.Until(() => s.Saw("label GUIManager/screenLevelUp/Level: 3"));
		GameHost.Call("GUIManager.HideScreenLevelUp");
		int Effects() => Resources.FindObjectsOfTypeAll(typeof(GameObject)).Count(g => g.name == "MineDestroyEffect(Clone)");
		// The dug-out mine explodes once and its entry becomes null.
		s.Until(() => !Session.Get<GUIManager>().screenLevelUp.activeSelf && Effects() == 1);
		GameHost.Wait(1);
		Assert.Equal(1, Effects());
		Assert.True(Session.Get<MinesController>().mines[122422] == null);
	}
}
