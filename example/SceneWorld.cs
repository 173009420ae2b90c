// World area's scene set-up: what the scene and prefabs hold for the map, its chunks, treasure and mines.
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	// A prefab with the given components, tag and (for what a tap finds) a collider of the given size.
	static GameObject WorldPrefab(string name, string tag, float size, params System.Type[] parts)
	{
		var prefab = EngineHost.NewPrefab(name);
		if (tag != null) prefab.tag = tag;
		foreach (var t in parts) prefab.AddComponent(t);
		if (size > 0) prefab.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		return prefab;
	}

	static T WorldChild<T>(GameObject owner, string name) where T : Component
	{
		var go = EngineHost.NewPrefab(name);
		go.transform.SetParent(owner.transform);
		return go.AddComponent<T>();
	}

	static partial void SetUpWorld()
	{
		var gui = Part<GUIManager>();
		var world = Part<InfiniteWorld.SampleInfiniteWorldGame>();
		var camera = Part<CameraController>();
		// The map's camera: tk2d camera, pan and tap gestures on the main camera object.
		camera.transform.position = new Vector3(0, 0, -10);
		world.gameCamera = camera.GetComponent<Camera>();
		world.Tk2dCamera = camera.Tk2dCamera = camera.gameObject.AddComponent<tk2dCamera>();
		camera.tbPan = camera.gameObject.AddComponent<TBPan>();
		camera.gameObject.AddComponent<TapRecognizer>();
		camera.distance = 1f;
		// The pan's bounds: the world (chunks -24..25 of 15 units) less the screen, kept by ResizeCameraBoundaries.
		var bounds = new GameObject("CameraBoundaries") { layer = 2 };
		bounds.transform.position = new Vector3(15, 15, 10);
		camera.tbPan.moveArea = bounds.AddComponent<BoxCollider2D>();
		bounds.AddComponent<ResizeCameraBoundaries>().Tk2dCamera = camera.Tk2dCamera;
		var tiles = new GameObject("TilesCollection").AddComponent<tk2dSpriteCollection>();
		tiles.spriteCollection = tiles.gameObject.AddComponent<tk2dSpriteCollectionData>();
		tiles.spriteCollection.spriteSize = new Vector2(1.5f, 1.5f);
		world.listMapCollectionData.Add(tiles);
		// Taps that no widget takes fall through NGUI to its root.
		UICamera.hoveredObject = new GameObject("UI Root");

		// Things on the map.
		var items = Part<ManagerObjectInMap>();
		items.prefabNoDig = WorldPrefab("NoDigIcon", null, 0, typeof(NoDigIcon));
		var diamond = WorldPrefab("DiamondItem", "Items", 0.5f, typeof(DiamondItem));
		items.prefabItemDiamondBox = WorldPrefab("DiamondBox", "Items", 1.5f, typeof(MeshRenderer), typeof(DiamondBoxItem));
		items.prefabItemDiamondBox.GetComponent<DiamondBoxItem>().prefabsDiamond = diamond;
		items.prefabItemArtefact = WorldPrefab("ArtefactItem", "Items", 1f, typeof(tk2dSprite), typeof(ArtefactItem));
		items.prefabItemArt = WorldPrefab("ArtMarker", "Items", 0);
		for (int i = 0; i < items.prefabsPickCursor.Length; i++)
			items.prefabsPickCursor[i] = WorldPrefab("PickCursor" + (i + 1), null, 0, typeof(tk2dSpriteAnimator));
		EngineHost.AddResource("Prefabs/AviaBomb", WorldPrefab("AviaBomb", null, 0, typeof(AviaBomb)));
		EngineHost.AddResource("Prefabs/BombDrill", WorldPrefab("BombDrill", null, 0, typeof(BombDrill)));
		EngineHost.AddResource("Prefabs/WormObject", WorldPrefab("WormObject", "Items", 0, typeof(Worm)));

		// A mine entrance and the mine's grid tile.
		var mines = Part<MinesController>();
		var mine = WorldPrefab("ItemMine", "Mine", 1.5f, typeof(Scripts.MineEngine.Map), typeof(Scripts.MineEngine.MineController));
		var mineController = mine.GetComponent<Scripts.MineEngine.MineController>();
		mineController.map = mine.GetComponent<Scripts.MineEngine.Map>();
		mineController.textMesh = WorldChild<tk2dTextMesh>(mine, "textMoves");
		mineController.prefabDestroyEffect = EngineHost.NewPrefab("MineDestroyEffect");
		var tile = WorldPrefab("MineTile", null, 0, typeof(BoxCollider), typeof(Scripts.MineEngine.Tile));
		var mineTile = tile.GetComponent<Scripts.MineEngine.Tile>();
		mineTile.tileSprite = WorldChild<UISprite>(tile, "tileSprite");
		mineTile.crackTexture = WorldChild<UITexture>(tile, "crack");
		mineTile.noDigIcon = WorldChild<UITexture>(tile, "noDig");
		mineTile.crackTexture.gameObject.SetActive(false);
		mineTile.noDigIcon.gameObject.SetActive(false);
		GameObject[] Shadows(string corner) => Enumerable.Range(0, 4).Select(i => { var g = WorldChild<Transform>(tile, corner + i).gameObject; g.SetActive(false); return g; }).ToArray();
		mineTile.shadowsTL = Shadows("shadowTL");
		mineTile.shadowsTR = Shadows("shadowTR");
		mineTile.shadowsBL = Shadows("shadowBL");
		mineTile.shadowsBR = Shadows("shadowBR");
		mineController.tile = tile;
		mines.prefabItemMine = mine;
		// The mine's grid and its effects are in the mine screen; a found diamond bounces, then its pickup animation credits it.
		foreach (var part in new[] { mines.parentInstanceTiles, mines.effects }) { part.transform.SetParent(gui.screenMine.transform); part.SetActive(true); }
		var gem = mines.prefabItemDiamond = WorldPrefab("DiamondItemMine", null, 0, typeof(DiamondItemMine), typeof(Animation), typeof(BoxCollider));
		gem.GetComponent<Collider>().enabled = false;
		gem.AddComponent<UIPlayAnimation>().onFinished.Add(new EventDelegate(gem.GetComponent<DiamondItemMine>(), "DeleteDiamond"));

		// The minimap window marks the camera's place.
		var minimap = gui.screenMiniMap.AddComponent<UIWindowsMiniMap>();
		minimap.camPosition = camera.transform;
		minimap.point = WorldChild<Transform>(gui.screenMiniMap, "point");
		iTweenEvent.GetEvent(gui.screenMiniMap, "Hide").oncomplete = "CallbackComplateHide";
		iTweenEvent.GetEvent(gui.screenMine, "Hide").oncomplete = "CallbackComplateHide";

		// The artefact hall counts the map's four artefact kinds.
		var hall = gui.uiItemArtefactHall;
		hall.labelsItemsCount = Items<UILabel>(hall, "labelsItemsCount", 4);
		foreach (var label in hall.labelsItemsCount) label.text = "0";
		hall.spritesItems = Items<UISprite>(hall, "spritesItems", 4);
	}
}
