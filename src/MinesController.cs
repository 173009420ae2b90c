/*
 * Keeps the scene's mine objects in a dictionary keyed by mine id and routes per-mine updates
 * (moves, tile data, tile destruction) to the matching MineController. AddMineGame spawns a mine
 * at a world position computed from a tile id and a chunk point. AddDiamonOnTIle places diamond
 * items on the tiles of the mine whose id is held in currentIdMineShow. ExitMine tears down the
 * open mine view in a fixed order: diamonds and effects, the mine itself, the spawned tiles, then
 * the screens. Level-ups that fire while the mine window is flagged open are counted, so ExitMine
 * can show them afterwards.
 */
using System.Collections.Generic;
using InfiniteWorld;
using Scripts.MineEngine;
using UnityEngine;

public class MinesController : Singleton<MinesController>{
	
	public UILabel endCountMovesLabel;
	
	public GameObject prefabItemDiamond;
	
	public GameObject prefabItemMine;
	
	public GameObject parentInstanceTiles;
	
	public Texture2D[] texturesCrack;
	
	public List<DiamondItemMine> diamonds = new List<DiamondItemMine>();

	/// <summary>
	/// A key can outlive its object, so DeleteMines checks for a destroyed entry before calling
	/// Destroy.
	/// </summary>
	public Dictionary<int, MineController> mines = new Dictionary<int, MineController>();

	/// <summary>
	/// Must be a key of mines before AddDiamonOnTIle runs, because that method indexes the
	/// dictionary without a check.
	/// </summary>
	public int currentIdMineShow;

	public GameObject effects;

	public bool isShowWindowsMine;

	public void Start()
	{
		PlayerStat.Instance.AddOnLevelUp( new EventDelegate( LevelUpEvent ) );
	}

	public void SetMoveMine(int idMine, int countMove)
	{
		if (mines.ContainsKey(idMine))
		{
			mines[idMine].SetMove(countMove);
		}
		
	}

	public void AddMineGame(int idTile, Point pointChank, int idMine)
	{
		if (!mines.ContainsKey(idMine))
		{
			// The tile id packs ten columns per row; for example idTile 37 gives row 3, column 7.
			int row = idTile/10;
			int column = idTile - row*10;

			Vector2 posChank = new Vector2(StaticData.TileSize*StaticData.ColumnsInAMap*pointChank.X ,
				StaticData.TileSize*StaticData.RowsInAMap*pointChank.Y);

			Vector2 finalPosition = new Vector2( posChank.x + column*StaticData.TileSize , posChank.y + row*StaticData.TileSize );
			// The chunk and tile offsets are summed in pixels first and then converted to world
			// units; the 0.75 shift below is added in world units.
			finalPosition.x /= StaticData.PixelsPreMeter;
			finalPosition.y /= StaticData.PixelsPreMeter;

			finalPosition.x += 0.75f;
			finalPosition.y += 0.75f;

			GameObject itemMine  =
				Instantiate(
					prefabItemMine,
					new Vector3( finalPosition.x , finalPosition.y , -1 ),
					Quaternion.identity );

			itemMine.GetComponent<MineController>().idMine = idMine;
			mines.Add(idMine, itemMine.GetComponent<MineController>());
		}
	}

	public void AddDiamonOnTIle(int idTile, int countDiamond)
	{
		// Here the id packs four columns per row, so idTile 6 gives row 1, column 2, and Tiles is
		// indexed column first.
		int row = idTile/4;
		int column = idTile - row*4;

		GameObject item = NGUITools.AddChild( mines[currentIdMineShow].map.Tiles[column,row].gameObject , prefabItemDiamond );
		item.GetComponent<DiamondItemMine>().countDiamondAdd = countDiamond;
		item.transform.localPosition = new Vector3(column, row, -1);
		mines[currentIdMineShow].map.Tiles[column,row].isDiamond = true;
		item.GetComponent<DiamondItemMine>().tileObject = mines[currentIdMineShow].map.Tiles[column,row];

		diamonds.Add(item.GetComponent<DiamondItemMine>());
	}

	public void DeleteMines(List<int> idMines)
	{
		foreach (int idMine in idMines)
		{
			if (mines.ContainsKey(idMine))
			{
				if (mines[idMine] != null)
				{
					Destroy(mines[idMine].gameObject);
				}
			}

			// The removal and the socket call happen for every id, even one that was never in the
			// dictionary.
			mines.Remove(idMine);
			SocketScript.Instance.RemoveMine(idMine);
		}
	}

	public void SetDataMine(List<object> tiles, int idMine, int defaultDepth)
	{
		// The previous layout's diamonds are dropped from the list before the map is reloaded;
		// their objects are not destroyed here.
		diamonds.Clear();

		if (mines.ContainsKey(idMine))
		{
			mines[idMine].SetDataMap(tiles, defaultDepth);
		}
	}

	public void DestroyTile(int idMine, int idTile, int depth)
	{
		if (mines.ContainsKey(idMine))
		{
			mines[idMine].DestroyTile(idTile, depth);
		}
	}

	public void DeleteTiles()
	{
		// The loop always removes child 0, so it ends only because each destroy detaches the child
		// at once; otherwise childCount would never drop.
		while (parentInstanceTiles.transform.childCount > 0)
		{
			NGUITools.Destroy( parentInstanceTiles.transform.GetChild(0).gameObject  );
		}
	}

	public void ExitMine()
	{
		DiamondsDelete();

		if (mines.ContainsKey(currentIdMineShow))
		{
			mines[currentIdMineShow].ExitMine();
			SocketScript.Instance.RemoveMine(currentIdMineShow);
		}

		DeleteTiles();

		Singleton<GUIManager>.Instance.HideScreenMine();
		Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HidePanelMoveMine();
		isShowWindowsMine = false;
		// Replays the level-ups counted by LevelUpEvent while the window was open; the flag is
		// already cleared, so no new ones are counted from here on.
		if (GUIManager.Instance.countShowLevelUp > 0)
		{
			GUIManager.Instance.ShowScreenLevelUpLoop();
		}
	}

	public void DiamondsDelete()
	{
		while (effects.transform.childCount > 0)
		{
			NGUITools.Destroy( effects.transform.GetChild(0).gameObject  );
		}

		foreach (DiamondItemMine diamond in diamonds)
		{
			if (diamond != null)
			{
				diamond.DeleteDiamond();
			}
		}
		diamonds.Clear();
	}

	public void LevelUpEvent()
	{
		// Level-ups outside the mine window are not counted here.
		if (isShowWindowsMine)
		{
			GUIManager.Instance.countShowLevelUp++;
		}
	}
}
