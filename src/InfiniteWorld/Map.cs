/*
 * Represents one chunk of an endless tiled world. It holds a Columns×Rows grid of Tile objects
 * placed at the chunk's quadrant offset, drawn through four tk2d static sprite batchers (base
 * tiles, cracks, objects on tiles, shadows) that hang under one GameObject. Rows passed to
 * UpdateTilesData set each tile's type and layer, register mines with MinesController and rebuild
 * the tile batch, while Draw builds that batch only once. A lava alpha gradient comes from
 * GenerateLavaGradientClear followed by the five GenerateLavaShadowLevel passes in order. Each
 * pass reads alphas set by the one before and reaches into neighbouring chunks through
 * GetTileNeighbour and the game's TemporaryMapStorage.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace InfiniteWorld
{
  /// <summary>
  /// разметка карты
  /// </summary>
  public class Map
  {
    /// <summary>
    /// Ids of the mines this chunk registered with MinesController while reading tile data;
    /// DestroView passes the whole list back for deletion.
    /// </summary>
    public List<int> idMines=new List<int>();


    /// <summary>
    /// Root GameObject of the chunk; the four batcher objects are its children, so destroying it in
    /// DestroView removes every layer at once.
    /// </summary>
    public GameObject objView;
    /// <summary>
    /// Backing store for DataMap; nothing in this class reads or writes it beyond that property.
    /// </summary>
    private byte[] _dataMap;

    /// <summary>
    /// Set to true after UpdateTilesData or LavaChank changes tile types, and reset by Draw once
    /// the tile batch already exists.
    /// </summary>
    public bool dataServer;

    /// <summary>
    /// Builds the scene objects first and the grid last; CreateTiles has to run after Tiles,
    /// TileSizeInPixels and Position are set because it reads all three.
    /// </summary>
    public Map(int columns, int rows, Point worldQuadrant, int tileSizeInPixels)
    {
      // This local shadows the objView field until it is stored near the end of the constructor.
      GameObject objView = new GameObject(string.Format("Chank_{0}_{1}",  worldQuadrant.X, worldQuadrant.Y));


      spritesTile = new List<tk2dBatchedSprite>();
      spritesObjectOnTile = new List<tk2dBatchedSprite>();
      spritesDestruction = new List<tk2dBatchedSprite>();
      spritesShadow = new List<tk2dBatchedSprite>();


      // Each layer is a separate batcher with its own sorting layer; the shadow batcher shares
      // ObjectLayer with the object batcher.
      batcherLayerTile = new GameObject("Layer_Tile").AddComponent<tk2dStaticSpriteBatcher>();
      batcherLayerTile.GetComponent<Renderer>().sortingLayerName = "TileLayer";
      batcherLayerTile.transform.parent = objView.transform;
      batcherLayerCrack = new GameObject(string.Format("Layer_Crack"
         , worldQuadrant.X, worldQuadrant.Y
        )).AddComponent<tk2dStaticSpriteBatcher>();
      batcherLayerCrack.GetComponent<Renderer>().sortingLayerName = "CrackLayer";

      batcherLayerCrack.transform.parent = objView.transform;

      batcherObjectOnTile = new GameObject(string.Format("Layer_Object"
 , worldQuadrant.X, worldQuadrant.Y
)).AddComponent<tk2dStaticSpriteBatcher>();

      batcherObjectOnTile.GetComponent<Renderer>().sortingLayerName = "ObjectLayer";

      batcherObjectOnTile.transform.parent = objView.transform;

      batcherLayerShadow = new GameObject(string.Format("Layer_Shadow"
, worldQuadrant.X, worldQuadrant.Y
)).AddComponent<tk2dStaticSpriteBatcher>();

      batcherLayerShadow.GetComponent<Renderer>().sortingLayerName = "ObjectLayer";

      batcherLayerShadow.transform.parent = objView.transform;
      // No batcher generates colliders; the only collider is the BoxCollider2D that Draw adds to
      // the tile layer.
      batcherObjectOnTile.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
      batcherLayerTile.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
      batcherLayerCrack.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
      batcherLayerShadow.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);

      Rows = rows;
      Columns = columns;
      WorldQuadrant = worldQuadrant;
      Tiles = new Tile[Columns, Rows];
      TileSizeInPixels = tileSizeInPixels;
      // With 10 columns of 150 px, WidthInPixels is 1500, so quadrant (2, -1) starts at (3000,
      // -1500).
      Position = new Vector2(WidthInPixels * worldQuadrant.X, HeightInPixels * worldQuadrant.Y);

      // The debug drawer is centred on Position and sized to the chunk in pixels, with a depth of
      // 10.
      debugDrawMap = batcherLayerTile.gameObject.AddComponent<DebugDrawMap>();
      debugDrawMap.point = worldQuadrant;

      debugDrawMap._center = new Vector3(Position.x, Position.y, 0);
      debugDrawMap._screenRectangle = new Vector3(WidthInPixels, HeightInPixels, 10);

      this.objView = objView;
      // Assigning through the setter runs UpdateTilesData on the still empty list, which only
      // rebuilds the tile batch and sets dataServer. The 100 nulls added next go through the
      // getter and trigger no update; a later UpdateTilesData(false) would turn each null entry
      // into a lava tile.
      TileData = new List<object>();
      for (int i = 0; i < 100; i++)
      {
        TileData.Add ( null);
      }
      CreateTiles();
    }

    /// <summary>
    /// Builds the base tile batch the first time only. Once batchedSprites is set, later calls just
    /// clear dataServer and return, so Update can call this every frame. The first call runs every
    /// tile's Draw, turns spritesTile into the batch, adds a collider and builds the object layer
    /// through DrawDetail.
    /// </summary>
    public void Draw()
    {
      if (batcherLayerTile.batchedSprites != null && dataServer)
      {
        dataServer = false;
      }

      if (batcherLayerTile.batchedSprites != null)
        return;

      for (int x = 0; x < Columns; x++)
      {
        for (int y = 0; y < Rows; y++)
        {
          Tiles[x, y].Draw();
        }
      }

      // ToArray takes a snapshot of the list, so sprites added to spritesTile later stay out of
      // the batch until batchedSprites is reassigned.
      batcherLayerTile.batchedSprites = spritesTile.ToArray();
      batcherLayerTile.Build();

      // Reached only on the first build, because every later call returns early, so the collider
      // is added once.
      batcherLayerTile.gameObject.AddComponent<BoxCollider2D>();

      DrawDetail();
    }

    /// <summary>
    /// Source lists for the four batchers; each Draw method copies one of them into its batcher as
    /// an array.
    /// </summary>
    public List<tk2dBatchedSprite> spritesTile;
    public List<tk2dBatchedSprite> spritesObjectOnTile;
    public List<tk2dBatchedSprite> spritesDestruction;
    public List<tk2dBatchedSprite> spritesShadow;

    //<summary>
    //Layer base tile
    //</summary>
    public tk2dStaticSpriteBatcher batcherLayerTile;
    //<summary>
    // Layer obj on tile
    // </summary>
    public tk2dStaticSpriteBatcher batcherObjectOnTile;

    //<summary>
    //Layer crack tile
    //</summary>
    public tk2dStaticSpriteBatcher batcherLayerCrack;

    //<summary>
    //Layer shadow tile
    //</summary>
    public tk2dStaticSpriteBatcher batcherLayerShadow;



    /// <summary>
    /// Rebuilds the crack layer from the current spritesDestruction list; the batch keeps only a
    /// snapshot, so call this again after the list changes.
    /// </summary>
    public void DrawCrack()
    {
      batcherLayerCrack.batchedSprites = spritesDestruction.ToArray();
      batcherLayerCrack.Build();
    }


    public void DrawDetail()
    {
      batcherObjectOnTile.batchedSprites = spritesObjectOnTile.ToArray();
      batcherObjectOnTile.Build();
    }


    /// <summary>
    /// When spritesShadow is null, the previous batchedSprites array is kept and only rebuilt.
    /// </summary>
    public void DrawShadow()
    {
      if (spritesShadow != null)
      {
        batcherLayerShadow.batchedSprites = spritesShadow.ToArray();
      }
      batcherLayerShadow.Build();
    }


    /// <summary>
    /// Rebuilds from the array set earlier without taking a new snapshot, so it picks up edits to
    /// sprite objects the array already refers to but not new list entries.
    /// </summary>
    public void RebuildBatchOnObject()
    {
      batcherObjectOnTile.Build();


    }

    /// <summary>
    /// Same as RebuildBatchOnObject for the base tile layer; the gradient passes rely on it to show
    /// changed alphas.
    /// </summary>
    public void RebuildBatch()
    {
      batcherLayerTile.Build();
    }

    /// <summary>
    /// Does nothing until Draw has built the tile batch. Only tiles above layer 1 or with type
    /// value 0 refresh their shadow, and then the shadow layer is rebuilt from spritesShadow.
    /// </summary>
    public void UpdateShadow()
    {

      if (batcherLayerTile.batchedSprites == null)  return;

      for (int x = 0; x < Columns; x++)
      {
        for (int y = 0; y < Rows; y++)
        {
          if (Tiles[x, y].CurrentLayerIndex>1|| (((byte)Tiles[x,y].Type)==0))
          {
            Tiles[x, y].UpdateShadow();
          }
          
        }
      }

      DrawShadow();
    }

    /// <summary>
    /// Map WorldQuadrant.
    /// </summary>
    public Point WorldQuadrant { get; private set; }

    /// <summary>
    /// Map position.
    /// </summary>
    public Vector2 Position { get; private set; }

    /// <summary>
    /// Map tiles.
    /// </summary>
    public Tile[,] Tiles { get; private set; }



    /// <summary>
    /// Map tiles.
    /// </summary>
    public List<object> TileData {

      get { return _tilesData; }


      // Setting the list reapplies all of it with UpdateTilesData(false); changing its contents
      // through the getter does not.
      set {

        _tilesData = value;
        UpdateTilesData(false);
      }

    }

    /// <summary>
    /// Map column count.
    /// </summary>
    public int Columns { get; private set; }

    /// <summary>
    /// Map row count.
    /// </summary>
    public int Rows { get; private set; }

    /// <summary>
    /// Map tile size.
    /// </summary>
    public int TileSizeInPixels { get; set; }

    /// <summary>
    /// Map width in pixels.
    /// </summary>
    public int WidthInPixels => TileSizeInPixels * Columns;

    /// <summary>
    /// Map height in pixels.
    /// </summary>
    public int HeightInPixels => TileSizeInPixels * Rows;


    /// <summary>
    /// Every cell starts as L0_None, with Index as its grid cell and Position as the chunk origin
    /// plus cell × tile size: cell (3, 2) at 150 px in a chunk at (1500, 0) sits at (1950, 300).
    /// </summary>
    private void CreateTiles()
    {
      for (int x = 0; x < Columns; x++)
      {
        for (int y = 0; y < Rows; y++)
        {
          Tiles[x, y] = new Tile(Tile.TileType.L0_None , this)
          {
            Position = new Vector2(Position.x + x * TileSizeInPixels, Position.y + y * TileSizeInPixels),
            Index = new Vector2(x, y),

          };
        }
      }
    }

    public byte[] DataMap {
      get { return _dataMap; }
      set { _dataMap = value; }
    }
    private List<object> _tilesData;
    private DebugDrawMap debugDrawMap;
    private bool initDraw;

    /// <summary>
    /// Entries are either null or lists of boxed long values; any other boxed number makes the
    /// (long) casts throw InvalidCastException. In a row, element 0 is the cell id, element 1 the
    /// layer and element 2 a value whose meaning depends on the layer, and elements 3 and 4 are
    /// read only for layer 0. The method ends by rebuilding the tile batch and setting dataServer.
    /// </summary>
    public void UpdateTilesData(bool updatePart)
    {
      var entryIndex = 0;
      foreach (List<object> row in _tilesData)
      {
        if (row == null) {

          // A null entry's position in the list picks its cell, with a fixed width of 10: entry 37
          // gives j = 3, i = 7, so Tiles[7, 3] becomes lava.
          int j = entryIndex / 10;
          int i = entryIndex - j * 10;

          Tiles[i, j].Type = Tile.TileType.L0_LAVA;
          Tiles[i, j].UpdateType();

          entryIndex++;
          continue;

        }
        


        // Cell id 42 decodes to y = 4, x = 2; ids of 100 or more give y of 10 or more and throw
        // IndexOutOfRangeException on a 10×10 grid.
        int y = (int)((long)row[0] / 10);
        int x = (int)((long)row[0] - y * 10);


        if (updatePart)
        {

          // A partial update changes only tiles whose updateTileData flag is on, and clears the
          // flag so the same tile is not reapplied next time.
          if (Tiles[x, y].updateTileData)
          {
                Tiles[x, y].updateTileData = false;

                // The type number is layer × 10 + value − 1: row [42, 2, 3] gives type 22 on layer
                // 2.
                long indx = (long)row[1] * 10 + (long)row[2];
                var indexLayer = (int)(long)row[1];
                indx--;
                if (((long)row[1]) == 0)
                {

                    // On layer 0, a value above 4 means a mine. It is kept in idMines and passed
                    // to MinesController with the cell id and this quadrant, while values of 4 or
                    // less become the tile's TypeObjectDetails.
                    if (((long)row[2])>4) {


                        if (GUIManager.testVersion)
                {
                    Debug.Log("MINESSSS " + (long)row[0] + " " + (long) row[2]);
                }
                
                idMines.Add((int) (long) row[2]);

                MinesController.Instance.AddMineGame((int)(long)row[0], WorldQuadrant,(int) (long) row[2]);
                    }
                    else
                    {
                    Tiles[x, y].TypeObjectDetails = (byte)((long)row[2]);
                    }
                  

                // Layer-0 tiles take their type from elements 3 and 4 instead: [42, 0, 3, 1, 5]
                // sets TypeObjectDetails to 3 and the type to 14.
                indx = (long)row[3] * 10 + (long)row[4];
                indx--;
                Tiles[x, y].Type = (Tile.TileType)((byte)indx);

                }
                else
                {
                    // In a partial update, any nonzero TypeObjectDetails becomes 100 when the row
                    // names a layer other than 0.
                    if (Tiles[x, y].TypeObjectDetails != 0) {
                        Tiles[x, y].TypeObjectDetails = 100;
                    }
                    

                Tiles[x, y].Type = (Tile.TileType)((byte)indx);
                }



                // The layer is set and UpdateType runs only after the type has been assigned, so
                // both values are in place when UpdateType runs.
                Tiles[x, y].CurrentLayerIndex = indexLayer;

                Tiles[x, y].UpdateType();

            }

        }
        else
        {



            // Same decoding as the partial branch, applied to every row with no flag check and no
            // TypeObjectDetails reset.
            long indx = (long)row[1] * 10 + (long)row[2];
        var indexLayer = (int)(long)row[1];
        indx--;

        if (((long)row[1]) == 0)
        {

                if (((long)row[2]) > 4)
                {

                    if (GUIManager.testVersion)
                    {
                        Debug.Log("MINESSSS " + (long)row[0] + "  " + (long)row[2]);	
                    }
                   
                    idMines.Add((int)(long)row[2]);

                    MinesController.Instance.AddMineGame((int)(long)row[0], WorldQuadrant, (int)(long)row[2]);
                }
                else {
              Tiles[x, y].TypeObjectDetails = (byte)((long)row[2]);
                }

                
                

          indx = (long)row[3] * 10 + (long)row[4];
          indx--;
          Tiles[x, y].Type = (Tile.TileType)((byte)indx);

        }
        else
        {
          Tiles[x, y].Type = (Tile.TileType)((byte)indx);
        }

        


        Tiles[x, y].CurrentLayerIndex = indexLayer;

        Tiles[x, y].UpdateType();

        }




            entryIndex++;
      }



      // Rebuilds the existing tile batch array; dataServer then marks that the data has changed.
      RebuildBatch();

      dataServer = true;
    }

    /// <summary>
    /// Turns all 100 cells of a 10×10 chunk into lava in the same row-major order used for null
    /// entries, then rebuilds and sets dataServer.
    /// </summary>
    public void LavaChank()
    {
        for (int i = 0; i < 100; i++)
        {
            int j = i / 10;
            int k = i - j * 10;

            Tiles[k, j].Type = Tile.TileType.L0_LAVA;
            Tiles[k, j].UpdateType();

        }

        RebuildBatch();
        dataServer = true;
    }

    /// <summary>
    /// Mines are removed first using the ids collected while reading tile data; destroying objView
    /// then takes every batcher child with it.
    /// </summary>
    public void DestroView()
    {
      MinesController.Instance.DeleteMines(idMines);
      UnityEngine.Object.Destroy(objView);
    }

    /// <summary>
    /// Returns this map, not a tile, when the cell lies inside the grid and null otherwise; note
    /// that y comes before x in the parameter list.
    /// </summary>
    private Map getBaseTile(int y, int x)
    {
      if (x < 0 || y < 0 || x >= Columns || y >= Rows)
        return null;
      return this;
    }

    // gradient - for background tile

    public void GenerateLavaGradientClear()
    {
      // Sets the starting state for the gradient: sprites of type-0 or L0_None tiles become almost
      // transparent (0.01) and all others opaque. Tiles without a sprite are skipped, and the
      // loops use a fixed 10×10 grid.
      for (int x = 0; x < 10; x++)
      {
        for (int y = 0; y < 10; y++)
        {
          if (Tiles[x, y]._spriteTile == null) continue;

          if ((((byte)Tiles[x, y].Type) == 0) || (Tiles[x, y].Type == Tile.TileType.L0_None))
          {
            Tiles[x, y]._spriteTile.color.a = 0.01f;
          }
          else
          {
            Tiles[x, y]._spriteTile.color.a = 1f;
          }

        }
      }
    }


    /// <summary>
    /// Each tile whose type value is not 0 makes its eight surrounding type-0 tiles fully opaque,
    /// including tiles in adjacent chunks; missing chunks and tiles without sprites are skipped.
    /// </summary>
    public void GenerateLavaShadowLevel1()
    {

      for (int x = 0; x < 10; x++)
      {
        for (int y = 0; y < 10; y++)
        {

          if (((byte) Tiles[x, y].Type) != 0)
          {

            for (int i = -1; i < 2; i++)
            {
              for (int j = -1; j < 2; j++)
              {
                if (j == 0 && i == 0) continue;

                int xx = x + i;
                int yy = y + j;
                int xLocalNeighbour = i;
                int yLocalNeighbour = j;

                Tile tileNeighbour = GetTileNeighbour(xx, yy, xLocalNeighbour, yLocalNeighbour);
                if (tileNeighbour == null) continue; // not exists

                if (tileNeighbour._spriteTile == null) continue;

                if (((byte)tileNeighbour.Type) == 0 )
                {

                     tileNeighbour._spriteTile.color.a = 1f;
                }
              }
            }
          }

        }
      }


    }

    /// <summary>
    /// Each type-0 tile left at exactly 1 by pass 1 raises type-0 neighbours at or below 0.9 to
    /// 0.9, and opaque neighbours stay opaque. The exact float comparison matches because the
    /// alphas compared were assigned from the same literals by the earlier passes.
    /// </summary>
    public void GenerateLavaShadowLevel2()
    {

      for (int x = 0; x < 10; x++)
      {
        for (int y = 0; y < 10; y++)
        {
          if ((((byte)Tiles[x, y].Type) == 0) && Tiles[x,y]._spriteTile != null && Tiles[x, y]._spriteTile.color.a == 1f)
          {

            for (int i = -1; i < 2; i++)
            {
              for (int j = -1; j < 2; j++)
              {
                if (j == 0 && i == 0) continue;

                int xx = x + i;
                int yy = y + j;
                int xLocalNeighbour = i;
                int yLocalNeighbour = j;

                Tile tileNeighbour = GetTileNeighbour(xx, yy, xLocalNeighbour, yLocalNeighbour);
                if (tileNeighbour == null) continue; // not exists

                if (tileNeighbour._spriteTile == null) continue;

                if (((byte) tileNeighbour.Type) == 0 && tileNeighbour._spriteTile.color.a <= 0.9f)
                {
                  tileNeighbour._spriteTile.color.a = 0.9f;
                }
              }
            }
          }

        }
      }


    }

    /// <summary>
    /// Same step one ring further out: tiles at 0.9 raise type-0 neighbours at or below 0.75 to
    /// 0.75.
    /// </summary>
    public void GenerateLavaShadowLevel3()
    {

      for (int x = 0; x < 10; x++)
      {
        for (int y = 0; y < 10; y++)
        {
          if ((((byte)Tiles[x, y].Type) == 0) && Tiles[x, y]._spriteTile != null && Tiles[x, y]._spriteTile.color.a == 0.9f)
          {

            for (int i = -1; i < 2; i++)
            {
              for (int j = -1; j < 2; j++)
              {
                if (j == 0 && i == 0) continue;

                int xx = x + i;
                int yy = y + j;
                int xLocalNeighbour = i;
                int yLocalNeighbour = j;

                Tile tileNeighbour = GetTileNeighbour(xx, yy, xLocalNeighbour, yLocalNeighbour);
                if (tileNeighbour == null) continue; // not exists

                if (tileNeighbour._spriteTile == null) continue;

                if (((byte)tileNeighbour.Type) == 0 && tileNeighbour._spriteTile.color.a <= 0.75f)
                {
                  tileNeighbour._spriteTile.color.a = 0.75f;
                }
              }
            }
          }

        }
      }


    }


    /// <summary>
    /// Tiles at 0.75 raise type-0 neighbours at or below 0.5 to 0.5.
    /// </summary>
    public void GenerateLavaShadowLevel4()
    {

      for (int x = 0; x < 10; x++)
      {
        for (int y = 0; y < 10; y++)
        {
          if ((((byte)Tiles[x, y].Type) == 0) && Tiles[x, y]._spriteTile != null && Tiles[x, y]._spriteTile.color.a == 0.75f)
          {

            for (int i = -1; i < 2; i++)
            {
              for (int j = -1; j < 2; j++)
              {
                if (j == 0 && i == 0) continue;

                int xx = x + i;
                int yy = y + j;
                int xLocalNeighbour = i;
                int yLocalNeighbour = j;

                Tile tileNeighbour = GetTileNeighbour(xx, yy, xLocalNeighbour, yLocalNeighbour);
                if (tileNeighbour == null) continue; // not exists

                if (tileNeighbour._spriteTile == null) continue;

                if (((byte)tileNeighbour.Type) == 0 && tileNeighbour._spriteTile.color.a <= 0.5f)
                {
                  tileNeighbour._spriteTile.color.a = 0.5f;
                }
              }
            }
          }

        }
      }


    }

    /// <summary>
    /// Tiles at 0.5 raise type-0 neighbours at or below 0.2 to 0.2. Counting steps through the
    /// eight neighbours, a type-0 tile one step from a non-zero tile then has alpha 1, two steps
    /// 0.9, three 0.75, four 0.5 and five 0.2, and farther tiles keep 0.01.
    /// </summary>
    public void GenerateLavaShadowLevel5()
    {

      for (int x = 0; x < 10; x++)
      {
        for (int y = 0; y < 10; y++)
        {
          if ((((byte)Tiles[x, y].Type) == 0) && Tiles[x, y]._spriteTile != null && Tiles[x, y]._spriteTile.color.a == 0.5f)
          {

            for (int i = -1; i < 2; i++)
            {
              for (int j = -1; j < 2; j++)
              {
                if (j == 0 && i == 0) continue;

                int xx = x + i;
                int yy = y + j;
                int xLocalNeighbour = i;
                int yLocalNeighbour = j;

                Tile tileNeighbour = GetTileNeighbour(xx, yy, xLocalNeighbour, yLocalNeighbour);
                if (tileNeighbour == null) continue; // not exists

                if (tileNeighbour._spriteTile == null) continue;

                if (((byte)tileNeighbour.Type) == 0 && tileNeighbour._spriteTile.color.a <= 0.2f)
                {
                  tileNeighbour._spriteTile.color.a = 0.2f;
                }
              }
            }
          }

        }
      }


    }


    /// <summary>
    /// Looks at the tile offset from the given tile's grid index by the two offsets, each of which
    /// must be -1, 0 or 1 for GetTileNeighbour to resolve it, and sets a type-0 neighbour to alpha
    /// 0.8.
    /// </summary>
    public void GenerateGradient(Tile tile, int tmpNeighbourX, int tmpNeighbourY)
    {
      int tmpXPos = (int)tile.Index.x + tmpNeighbourX;
      int tmpYPos = (int)tile.Index.y + tmpNeighbourY;

      Tile neighbour = GetTileNeighbour(tmpXPos, tmpYPos, tmpNeighbourX, tmpNeighbourY);

      if (neighbour == null) return;
      if (neighbour._spriteTile == null) return;

      if ((((byte)neighbour.Type) == 0))
      {
        neighbour._spriteTile.color.a = 0.8f;
      }
    }


    /// <summary>
    /// Bounds-checked lookup inside this chunk only; coordinates outside the grid return null, and
    /// unlike GetTileNeighbour it never looks into other chunks.
    /// </summary>
    public Tile GetTile(int x, int y)
    {
      if (!isValidTileCoordinateAt(x, y))
        return null;
      else
        return Tiles[x, y];
    }

    bool isValidTileCoordinateAt(int x, int y)
    {
      return !(x < 0 || x >= Columns || y < 0 || y >= Rows);
    }

    /// <summary>
    /// Получение сосседнего тайла самой карты или карты куда выходит тайл
    /// </summary>
    /// <param name="x">Local x</param>
    /// <param name="y">Local y</param>
    /// <param name="xLN">Neighbour local x</param>
    /// <param name="yLN">Neighbour local y</param>
    /// <returns></returns>
    Tile GetTileNeighbour(int x, int y, int xLN, int yLN)
    {

      // (x, y) is a cell relative to this chunk and may step one past any edge, and (xLN, yLN) is
      // the step that reached it, which picks the chunk to consult. Inside the grid the own tile
      // is returned. Outside it, the adjacent map is fetched with GetMapAtNoLoad and the
      // coordinate is wrapped by the chunk size, with null returned when that map is not
      // available.
      int maxX = Columns; //10
      int maxY = Rows; //10

      int absoluteX = x;
      int absoluteY = y;

      int localX = absoluteX;
      int localY = absoluteY;

      // up right
      if (xLN == 0 && yLN == 1)
      {
        // Stepping up past the top edge: y = 10 wraps to row 0 of the chunk at quadrant Y + 1.
        if (localY >= 0 && localY < maxX)
        {
          return Tiles[localX, localY];
        }
        else
        {
          int tmpX = WorldQuadrant.X;
          int tmpY = WorldQuadrant.Y + 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[localX, maxY - localY];

        }
      }
      // right down
      if (xLN == 1 && yLN == 0)
      {
        // Stepping right past the edge: x = 10 wraps to column 0 of the chunk at quadrant X + 1.
        if (localX >= 0 && localX < maxY)
        {
          return Tiles[localX, localY];
        }
        else
        {
          int tmpX = WorldQuadrant.X + 1;
          int tmpY = WorldQuadrant.Y;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX - localX, localY];

        }
      }

      // down left
      if (xLN == 0 && yLN == -1)
      {
        // Stepping down past the edge: y = -1 wraps to row 9 (10 + -1) of the chunk at quadrant Y
        // - 1.
        if (localY >= 0 && localY < maxX)
        {
          return Tiles[localX, localY];
        }
        else
        {
          int tmpX = WorldQuadrant.X;
          int tmpY = WorldQuadrant.Y - 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[localX, maxY + localY];

        }
      }


      // left up 
      if (xLN == -1 && yLN == 0)
      {
        // Stepping left past the edge: x = -1 wraps to column 9 of the chunk at quadrant X - 1.
        if (localX >= 0 && localX < maxY)
        {
          return Tiles[localX, localY];
        }
        else
        {
          int tmpX = WorldQuadrant.X - 1;
          int tmpY = WorldQuadrant.Y;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX + localX, localY];

        }
      }


      //left up corner
      if (xLN == -1 && yLN == 1)
      {
        // A diagonal step checks both axes. If both are inside, the tile stays here; if both are
        // outside, the diagonal chunk is used; if one is outside, the side chunk is used. From
        // cell (0, 9), step (-1, 1) reaches (-1, 10), which maps to Tiles[9, 0] of quadrant (X -
        // 1, Y + 1).
        if (localX >= 0 && localX < maxY && localY >= 0 && localY < maxX)
        {
          return Tiles[localX, localY];
        }
        if (localX == -1 && localY == maxX)
        {
          int tmpX = WorldQuadrant.X - 1;
          int tmpY = WorldQuadrant.Y + 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX + localX, maxY - localY];
        }
        if (localY == maxX)
        {
          int tmpX = WorldQuadrant.X;
          int tmpY = WorldQuadrant.Y + 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[localX, maxY - localY];
        }
        {
          int tmpX = WorldQuadrant.X - 1;
          int tmpY = WorldQuadrant.Y;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX + localX, localY];
        }
      }
      //right up corner
      if (xLN == 1 && yLN == 1)
      {
        if (localX >= 0 && localX < maxY && localY >= 0 && localY < maxX)
        {
          return Tiles[localX, localY];
        }
        if (localX == maxY && localY == maxX)
        {
          int tmpX = WorldQuadrant.X + 1;
          int tmpY = WorldQuadrant.Y + 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX - localX, maxY - localY];
        }
        if (localX == maxY)
        {
          int tmpX = WorldQuadrant.X + 1;
          int tmpY = WorldQuadrant.Y;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX - localX, localY];
        }
        {
          int tmpX = WorldQuadrant.X;
          int tmpY = WorldQuadrant.Y + 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[localX, maxY - localY];
        }
      }

      //right down corner
      if (xLN == 1 && yLN == -1)
      {
        if (localX >= 0 && localX < maxY && localY >= 0 && localY < maxX)
        {
          return Tiles[localX, localY];
        }
        if (localX == maxY && localY == -1)
        {
          int tmpX = WorldQuadrant.X + 1;
          int tmpY = WorldQuadrant.Y - 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX - localX, maxY + localY];
        }
        if (localY == -1)
        {
          int tmpX = WorldQuadrant.X;
          int tmpY = WorldQuadrant.Y - 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[localX, maxY + localY];
        }
        {
          int tmpX = WorldQuadrant.X + 1;
          int tmpY = WorldQuadrant.Y;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX - localX, localY];
        }
      }

      //left down corner
      if (xLN == -1 && yLN == -1)
      {
        if (localX >= 0 && localX < maxY && localY >= 0 && localY < maxX)
        {
          return Tiles[localX, localY];
        }
        if (localX == -1 && localY == -1)
        {
          int tmpX = WorldQuadrant.X - 1;
          int tmpY = WorldQuadrant.Y - 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxX + localX, maxY + localY];
        }
        if (localY == -1)
        {
          int tmpX = WorldQuadrant.X;
          int tmpY = WorldQuadrant.Y - 1;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[localX, maxY + localY];
        }
        {
          int tmpX = WorldQuadrant.X - 1;
          int tmpY = WorldQuadrant.Y;

          var mapStorage = Singleton<SampleInfiniteWorldGame>.Instance.TempMapStorage;
          Map neighbourMap = mapStorage.GetMapAtNoLoad(new Point(tmpX, tmpY));
          if (neighbourMap == null) return null; // we not accept null

          return neighbourMap.Tiles[maxY + localX, localY];
        }
      }

      // Steps with no matching branch, such as (0, 0), return null.
      return null;
    }
    #region Debug

    /// <summary>
    /// Get map WorldQuadrant as string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // The text shows Position, not the quadrant.
      return $"Map {Position}";
    }

    #endregion Debug
  }
}
