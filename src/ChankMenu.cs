/*
 * Builds a grid of tk2d batched sprites for a chank preview. Every cell gets a tile sprite of a
 * uniformly random TileType. Cells whose type is L1_T1 to L1_T4 also get an object sprite (bush,
 * stone, stump or tree) drawn by a second batcher. Start must run first, since it creates the two
 * lists that GenerateChank clears and fills, and it puts tiles and objects on separate sorting
 * layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InfiniteWorld;
using UnityEngine;

public class ChankMenu : MonoBehaviour
{
	public tk2dSpriteCollection collectionData;
	public tk2dStaticSpriteBatcher batcherTile;
	public List<tk2dBatchedSprite> spritesTile;
	public tk2dStaticSpriteBatcher batcherTileObject;
	public List<tk2dBatchedSprite> spritesTileObject;
	/// <summary>
	/// Every value of the enum, cached once; the draw is uniform over all of them, including types
	/// without a case in TileTypeToSpriteName.
	/// </summary>
	private static readonly List<Tile.TileType> TileTypes = Enum.GetValues(typeof (Tile.TileType)).Cast<Tile.TileType>().ToList();
	/// <summary>
	/// One generator shared by all instances and by every random helper below.
	/// </summary>
	private static readonly System.Random Rnd = new System.Random();

	public void Start()
	{
		spritesTile = new List<tk2dBatchedSprite>();
		spritesTileObject = new List<tk2dBatchedSprite>();
		batcherTile.GetComponent<Renderer>().sortingLayerName = "TileLayer";
		batcherTileObject.GetComponent<Renderer>().sortingLayerName = "ObjectLayer";
	}

	/// <summary>
	/// Rebuilds both batchers from scratch on every call. Sprites are placed 1.5 units apart, so
	/// cell (2, 3) sits at (3, 4.5) and is named "2_3". Zero columns or rows produce empty batches.
	/// </summary>
	public void GenerateChank(int columns, int rows)
	{
		spritesTile.Clear();
		spritesTileObject.Clear();
		for (var n = 0; n < columns; n++)
		{
			for (var i = 0; i < rows; i++)
			{
				var tile = new tk2dBatchedSprite {
					name = n + "_" + i,
					spriteCollection = collectionData.spriteCollection
				};
			    var tileType = GetEvenlyRandomTileType();
                tile.spriteId = collectionData.spriteCollection.GetSpriteIdByName(TileTypeToSpriteName(tileType));
				tile.position = new Vector3(n*1.5f, i*1.5f, 0);
				spritesTile.Add(tile);
				// The matrix is taken from position at this point; changing position later does
				// not move the batched sprite.
				tile.relativeMatrix.SetTRS(tile.position, tile.rotation, Vector3.one);
				if ((tileType == Tile.TileType.L1_T1) || (tileType == Tile.TileType.L1_T2) ||
				    (tileType == Tile.TileType.L1_T3) || (tileType == Tile.TileType.L1_T4))
				{
					// The object sprite reuses the cell's name and position, so it sits on top of
					// its tile in the object layer.
					tile = new tk2dBatchedSprite();
					tile.name = n + "_" + i;
					tile.spriteCollection = collectionData.spriteCollection;
					tile.spriteId = collectionData.spriteCollection.GetSpriteIdByName(GetWeightedRandomObject());
					tile.position = new Vector3(n*1.5f, i*1.5f, 0);
					spritesTileObject.Add(tile);
					tile.relativeMatrix.SetTRS(tile.position, tile.rotation, Vector3.one);
				}
			}
		}
		// Each batcher needs its array assigned before Build for the new sprites to show.
		batcherTile.batchedSprites = spritesTile.ToArray();
		batcherTile.Build();
		batcherTileObject.batchedSprites = spritesTileObject.ToArray();
		batcherTileObject.Build();
	}

    private Tile.TileType GetEvenlyRandomTileType()
    {
        return TileTypes[Rnd.Next(TileTypes.Count)];
    }

    private Tile.TileType GetWeightedRandomTileType()
    {
        // Rnd.Next(100) yields 0 to 99, so each of the four L1 types has a 25% chance and the last
        // fallback is never reached.
        var selection = Rnd.Next(100);
        return
            selection < 25  ? Tile.TileType.L1_T1 :
            selection < 50  ? Tile.TileType.L1_T2 :
            selection < 75  ? Tile.TileType.L1_T3 :
            selection < 100 ? Tile.TileType.L1_T4 :
                              Tile.TileType.L1_T1;
    }

	private string GetWeightedRandomObject()
	{
	    // Same 25% split, here over four object sprite names.
	    var selection = Rnd.Next(100);
	    return
	        selection < 25  ? "bush" :
	        selection < 50  ? "stone_1" :
	        selection < 75  ? "stump_1" :
	        selection < 100 ? "tree" :
	                          "bush";

	}

    private string TileTypeToSpriteName(Tile.TileType tileType)
    {
        switch (tileType)
        {
            case Tile.TileType.L0_LAVA: return "l0_lava";
            case Tile.TileType.L1_T1:   return "l1_t1";
            case Tile.TileType.L1_T2:   return "l1_t2";
            case Tile.TileType.L1_T3:   return "l1_t3";
            case Tile.TileType.L1_T4:   return "l1_t4";
            case Tile.TileType.L2_T1:   return "l2_t1";
            case Tile.TileType.L2_T2:   return "l2_t2";
            case Tile.TileType.L2_T3:   return "l2_t3";
            case Tile.TileType.L3_T1:   return "l3_t1";
            case Tile.TileType.L3_T2:   return "l3_t2";
            case Tile.TileType.L3_T3:   return "l3_t3";
            case Tile.TileType.L3_T4:   return "l3_t4";
            case Tile.TileType.L4_T1:   return "l4_t1";
            case Tile.TileType.L4_T2:   return "l4_t2";
            // Types without a case, such as L0_None, fall back to the lava sprite.
            default: return "l0_lava";
        }
    }
}
