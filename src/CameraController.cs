/*
 * Turns a tap or mouse click on the map into a dig on the tile under the pointer, and drives the
 * camera's zoom and panning. OnTap (from a TapGesture) and CheckClick (mouse-up plus a 2D raycast)
 * run the same pipeline. Each converts the screen position to a tile of the Map found through the
 * hit object's DebugDrawMap point and tries to dig it with the selected pick times the buff
 * multiplier. A successful dig spends a turn and records the hit. A failed dig shows a no-dig
 * icon, and having no turns opens the move store. Update clamps distance every frame and copies it
 * into StaticData.ZoomFactor and the tk2d camera, and both handlers read that zoom back when
 * converting the pointer position.
 */
using InfiniteWorld;
using UnityEngine;

[RequireComponent(typeof (FingerMotionDetector))]
[RequireComponent(typeof (ScreenRaycaster))]
public class CameraController : Singleton<CameraController>
{
	public float sensitivityDistance = -7.5f;
	public float damping = 2.5f;
	public bool isMove;
	public TBPan tbPan;
	public SampleInfiniteWorldGame sampleInfiniteWorldGame;
	public Vector3 lastPositoonBlock;
	public tk2dCamera Tk2dCamera;
	public float distance;
	public float zoomStep;
	/// <summary>
	/// Counts successful digs made through this controller; read and reset from outside through
	/// CountCurrentTurn.
	/// </summary>
	private int _countCurrentTurn;
	public bool isWorkToch;

	private void Awake()
	{
		// Overwrites any value set in the inspector each time the component wakes.
		zoomStep = 0.07444444f;
	}

	private void OnTap(TapGesture gesture)
	{
		if (GUIManager.testVersion)
		{
			Debug.Log("OnTap" + isWorkToch + ":" + UICamera.hoveredObject.name);
		}
		// Taps are ignored entirely while isWorkToch is false.
		if (isWorkToch == false)
		{
			return;
		}
		// Continues only when the hovered NGUI object's name starts with "UI Root", so taps
		// landing on other UI widgets do not dig.
		if (!UICamera.hoveredObject.name.StartsWith("UI Root"))
		{
			return;
		}
		if (gesture.Selection != null && gesture.Selection.tag == "Mine")
		{
			Scripts.MineEngine.MineController mineController = gesture.Selection.GetComponent<Scripts.MineEngine.MineController>();
			mineController.ShowMine();
			Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.OpenMine);
		}
		else
		{
			// A tap on nothing or on an "Items" object ends here without spending a turn.
			if (gesture.Selection == null || gesture.Selection.tag == "Items")
			{
				return;
			}
			// Bottom-left corner of the visible area in world units: half the screen size,
			// converted from pixels by PixelsPreMeter and scaled by the zoom, subtracted from the
			// camera position.
			Vector2 screenCorner = new Vector2(
				base.transform.position.x - Camera.main.pixelRect.width/StaticData.PixelsPreMeter/Tk2dCamera.ZoomFactor/2f, 
				base.transform.position.y - Camera.main.pixelRect.height/StaticData.PixelsPreMeter/Tk2dCamera.ZoomFactor/2f);
			Map map = sampleInfiniteWorldGame.TempMapStorage.GetMapAt(gesture.Selection.GetComponent<DebugDrawMap>().point);
			// Tap position in map pixels: the screen position unscaled by zoom, plus the corner
			// converted back to pixels.
			Vector2 tapPoint = new Vector2(
				Input.mousePosition.x/Tk2dCamera.ZoomFactor + screenCorner.x*StaticData.PixelsPreMeter, 
				Input.mousePosition.y/Tk2dCamera.ZoomFactor + screenCorner.y*StaticData.PixelsPreMeter);
			// Offsets from the map origin to the tap are negative inside the map and are negated
			// in GetTile; the int cast truncates toward zero. With map.Position.x 0, tapPoint.x
			// 250 and a TileSize of 100, (0 - 250) / 100 = -2.5 becomes -2, so column 2.
			int column = (int)((map.Position.x - tapPoint.x)/StaticData.TileSize);
			int row = (int)((map.Position.y - tapPoint.y)/StaticData.TileSize);
			// Digging is allowed while either the regular or the extra turn count is positive;
			// otherwise the store screen opens.
			if (Singleton<PlayerStat>.Instance.CountTurn > 0 || Singleton<PlayerStat>.Instance.CountTurnExtra > 0)
			{
				Tile tile = map.GetTile(column*-1, row*-1);
				// Dig receives the pick strength as SelectPick multiplied by the buff multiplier;
				// a false return falls through to the no-dig branch.
				if (tile != null && tile.Dig(Singleton<PlayerStat>.Instance.SelectPick*Singleton<BuffManager>.Instance.forceMultiplierPick))
				{
					// Regular turns are spent before extra ones; exactly one of the two counters
					// drops per successful dig.
					if (Singleton<PlayerStat>.Instance.CountTurn > 0)
					{
						Singleton<PlayerStat>.Instance.CountTurn--;
						_countCurrentTurn++;
					}
					else if (Singleton<PlayerStat>.Instance.CountTurnExtra > 0)
					{
						Singleton<PlayerStat>.Instance.CountTurnExtra--;
						_countCurrentTurn++;
					}
					// After the decrement this holds only when CountTurn went from 100 to 99,
					// because the extra branch runs only when CountTurn is not positive.
					if (Singleton<PlayerStat>.Instance.CountTurn + 1 == 100)
					{
						Singleton<SocketScript>.Instance.HitTile();
					}
					int worldId = Utils.ConvertLocalChankToServer(tile.Chank.WorldQuadrant);
					Vector2 index = tile.Index;
					// Truncates the tile index to ints; the multiply and divide by 10 cancel.
					column = (int)(index.x*10f/10f);
					row = (int)(index.y*10f/10f);
					// Packs the index as column + 10 * row, so index (3, 4) gives 43 and
					// lastPositionHit becomes "<worldId>-43".
					int tileKey = column + 10*row;
					Singleton<SampleInfiniteWorldGame>.Instance.lastPositionHit = worldId + "-" + tileKey;
					// Pixel origin of the tile's chank: the quadrant coordinates times the chank
					// size in pixels (TileSize times the tiles per row or column).
					Vector2 chankOrigin = new Vector2(
						StaticData.TileSize*StaticData.ColumnsInAMap*tile.Chank.WorldQuadrant.X, 
						StaticData.TileSize*StaticData.RowsInAMap*tile.Chank.WorldQuadrant.Y);
					Vector2 tilePosition = new Vector2(
						chankOrigin.x + tile.Index.x*StaticData.TileSize, 
						chankOrigin.y + tile.Index.y*StaticData.TileSize);
					// Converts the tile position from pixels to world units before any offset is
					// added.
					tilePosition.x /= StaticData.PixelsPreMeter;
					tilePosition.y /= StaticData.PixelsPreMeter;
					// The dig animation gets its own offset, applied before the 0.75 shift that
					// produces lastPositoonBlock.
					Singleton<ManagerObjectInMap>.Instance.AddDigAnimation(new Vector2(tilePosition.x + 0.2f, tilePosition.y + 0.8f));
					tilePosition.x += 0.75f;
					tilePosition.y += 0.75f;
					lastPositoonBlock = tilePosition;
				}
				else
				{
					// Lava and L0_None tiles get no icon; any other non-null tile that failed to
					// dig shows one at the same shifted position lastPositoonBlock would get.
					if (tile != null && (tile.Type != Tile.TileType.L0_LAVA && tile.Type != Tile.TileType.L0_None))
					{
						Vector2 chankOrigin = new Vector2(
							StaticData.TileSize*StaticData.ColumnsInAMap*tile.Chank.WorldQuadrant.X, 
							StaticData.TileSize*StaticData.RowsInAMap*tile.Chank.WorldQuadrant.Y);
						Vector2 tilePosition = new Vector2(
							chankOrigin.x + tile.Index.x*StaticData.TileSize, 
							chankOrigin.y + tile.Index.y*StaticData.TileSize);
						tilePosition.x /= StaticData.PixelsPreMeter;
						tilePosition.y /= StaticData.PixelsPreMeter;
						tilePosition.x += 0.75f;
						tilePosition.y += 0.75f;
						Singleton<ManagerObjectInMap>.Instance.AddNoDigIcon(new Vector2(tilePosition.x, tilePosition.y), tile);
					}
				}			
			}
			else
			{
				Singleton<GUIManager>.Instance.ShowScreenStoreMoves();
			}
		}
	}

	/// <summary>
	/// Mouse-driven counterpart of OnTap: it does the same work but finds the target with a
	/// Physics2D raycast at the cursor on left-button release, and it does not check isWorkToch.
	/// </summary>
	private void CheckClick()
	{
		if (Input.GetMouseButtonUp(0) == false)
		{
			return;
		}
		if (!UICamera.hoveredObject.name.StartsWith("UI Root"))
		{
			return;
		}
		Vector3 cursorPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// A zero direction makes the ray test only colliders overlapping the cursor point.
		RaycastHit2D hit = Physics2D.Raycast(cursorPoint, Vector2.zero);
		if (hit.collider != null)
		{
			if (GUIManager.testVersion)
			{
				Debug.Log("hit -> " + hit.collider.name);
			}
			if (hit.collider.tag == "Mine")
			{
				Scripts.MineEngine.MineController mineController = hit.collider.gameObject.GetComponent<Scripts.MineEngine.MineController>();
				mineController.ShowMine();
				Singleton<GUIManager>.Instance.AddEvent(GUIManager.EventLogType.OpenMine);
			}
			else
			{
				if (hit.collider.tag == "Items")
				{
					return;
				}
				Vector2 screenCorner = new Vector2(
					base.transform.position.x - Camera.main.pixelRect.width/StaticData.PixelsPreMeter/Tk2dCamera.ZoomFactor/2f, 
					base.transform.position.y - Camera.main.pixelRect.height/StaticData.PixelsPreMeter/Tk2dCamera.ZoomFactor/2f);
				Map map = sampleInfiniteWorldGame.TempMapStorage.GetMapAt(hit.collider.gameObject.GetComponent<DebugDrawMap>().point);
				Vector2 tapPoint = new Vector2(
					Input.mousePosition.x/Tk2dCamera.ZoomFactor + screenCorner.x*StaticData.PixelsPreMeter, 
					Input.mousePosition.y/Tk2dCamera.ZoomFactor + screenCorner.y*StaticData.PixelsPreMeter);
				int column = (int)((map.Position.x - tapPoint.x)/StaticData.TileSize);
				int row = (int)((map.Position.y - tapPoint.y)/StaticData.TileSize);
				if (Singleton<PlayerStat>.Instance.CountTurn > 0 || Singleton<PlayerStat>.Instance.CountTurnExtra > 0)
				{
					Tile tile = map.GetTile(column*-1, row*-1);
					if (tile != null && tile.Dig(Singleton<PlayerStat>.Instance.SelectPick*Singleton<BuffManager>.Instance.forceMultiplierPick))
					{
						if (Singleton<PlayerStat>.Instance.CountTurn > 0)
						{
							Singleton<PlayerStat>.Instance.CountTurn--;
							_countCurrentTurn++;
						}
						else if (Singleton<PlayerStat>.Instance.CountTurnExtra > 0)
						{
							Singleton<PlayerStat>.Instance.CountTurnExtra--;
							_countCurrentTurn++;
						}
						if (Singleton<PlayerStat>.Instance.CountTurn + 1 == 100)
						{
							Singleton<SocketScript>.Instance.HitTile();
						}
						int worldId = Utils.ConvertLocalChankToServer(tile.Chank.WorldQuadrant);
						Vector2 index = tile.Index;
						column = (int)(index.x*10f/10f);
						row = (int)(index.y*10f/10f);
						int tileKey = column + 10*row;
						Singleton<SampleInfiniteWorldGame>.Instance.lastPositionHit = worldId + "-" + tileKey;
						Vector2 chankOrigin = new Vector2(
							StaticData.TileSize*StaticData.ColumnsInAMap*tile.Chank.WorldQuadrant.X, 
							StaticData.TileSize*StaticData.RowsInAMap*tile.Chank.WorldQuadrant.Y);
						Vector2 tilePosition = new Vector2(
							chankOrigin.x + tile.Index.x*StaticData.TileSize, 
							chankOrigin.y + tile.Index.y*StaticData.TileSize);
						tilePosition.x /= StaticData.PixelsPreMeter;
						tilePosition.y /= StaticData.PixelsPreMeter;
						Singleton<ManagerObjectInMap>.Instance.AddDigAnimation(new Vector2(tilePosition.x + 0.2f, tilePosition.y + 0.8f));
						tilePosition.x += 0.75f;
						tilePosition.y += 0.75f;
						lastPositoonBlock = tilePosition;
					}
					else if (tile != null && (tile.Type != Tile.TileType.L0_LAVA && tile.Type != Tile.TileType.L0_None))
					{
						Vector2 chankOrigin = new Vector2(
							StaticData.TileSize*StaticData.ColumnsInAMap*tile.Chank.WorldQuadrant.X, 
							StaticData.TileSize*StaticData.RowsInAMap*tile.Chank.WorldQuadrant.Y);
						Vector2 tilePosition = new Vector2(
							chankOrigin.x + tile.Index.x*StaticData.TileSize, 
							chankOrigin.y + tile.Index.y*StaticData.TileSize);
						tilePosition.x /= StaticData.PixelsPreMeter;
						tilePosition.y /= StaticData.PixelsPreMeter;
						tilePosition.x += 0.75f;
						tilePosition.y += 0.75f;
						Singleton<ManagerObjectInMap>.Instance.AddNoDigIcon(new Vector2(tilePosition.x, tilePosition.y), tile);
					}				
				}
				else
				{
					Singleton<GUIManager>.Instance.ShowScreenStoreMoves();
				}
			}
		}
	}

	/// <summary>
	/// Runs every frame so both input handlers read the current zoom. A distance of 1.5 is clamped
	/// to 1 and one of 0.1 to 0.33 before being copied into StaticData and the tk2d camera.
	/// </summary>
	private void Update()
	{
		distance = Mathf.Clamp(distance, 0.33f, 1f);
		StaticData.ZoomFactor = distance;
		Tk2dCamera.ZoomFactor = StaticData.ZoomFactor;
	}

	public int CountCurrentTurn
	{
		get
		{
			return _countCurrentTurn;
		}
		set
		{
			_countCurrentTurn = value;
		}
	}

	/// <summary>
	/// Enables panning before teleporting; the camera keeps its current z.
	/// </summary>
	public void StartPosition(Vector2 position)
	{
		tbPan.enabled = true;
		tbPan.TeleportTo(new Vector3(position.x, position.y, transform.position.z));
	}

	/// <summary>
	/// Toggles isMove and keeps panning in the opposite state: while isMove is true the pan
	/// component is off.
	/// </summary>
	public void ChangeCamera()
	{
		isMove = !isMove;
		tbPan.enabled = !isMove;
	}

	/// <summary>
	/// The argument is applied as is: true turns panning and tap recognition on, false turns both
	/// off.
	/// </summary>
	public void DisableInputGame(bool enabled)
	{
		tbPan.enabled = enabled;
		GetComponent<TapRecognizer>().enabled = enabled;
	}
}
