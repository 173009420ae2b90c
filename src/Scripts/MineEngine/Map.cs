/*
 * Builds a 4x4 grid of mine tiles as NGUI children spaced 70 units apart and keeps them in Tiles
 * by column and row. CreateTile places a tile from a linear id and stores the default depth.
 * CreateTileNone then fills the empty cells with hidden, collider-less placeholders using that
 * stored depth. UpdateShadow walks every cell, so it needs the grid fully filled first.
 */
using System;
using UnityEngine;

namespace Scripts.MineEngine
{
    /// <summary>
    /// Карта. В данный момент игра может содержать только 1 карту
    /// </summary>
    public class Map : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by every CreateTile call and read by CreateTileNone, so placeholders take
        /// the value from the last real tile.
        /// </summary>
        private int defaultDepth;

        public int Columns { get; private set; }
		public int Rows { get; private set; }
		public Tile[,] Tiles { get; private set; }
		public int TileSizeInPixels { get; set; }
        public void Awake()
		{
            // Grid size and spacing are fixed here, and Tiles is allocated to match before any
            // tile is created.
            TileSizeInPixels = 70;
            Columns = 4;
            Rows = 4;
            Tiles = new Tile[Columns, Rows];
		}
        /// <summary>
        /// Создание тайла на карте
        /// </summary>
        /// <param name="parent">Родитель в котором будет создан тайл</param>
        /// <param name="tilePrefab">Префаб тайла</param>
        public void CreateTile(GameObject parent, GameObject tilePrefab, int id, int depth, int defaultDepth)
		{
            // Linear id to cell: with 4 columns, id 6 gives y = 1 and x = 6 - 4 = 2.
            int y = id / Columns;
            int x = id - (y * Rows);
            this.defaultDepth = defaultDepth;
			// Вычисление позиции тайла
            Vector2 tilPos = new Vector2(x * TileSizeInPixels,y * TileSizeInPixels);
            // Создание тайла
            var tile = NGUITools.AddChild(parent, tilePrefab);
            // For example, cell 2,1 at depth 3 is named 2-1-3.
            tile.name = x + "-" + y + "-" + depth; 
            // Установка позиции тайла
            tile.transform.localPosition = tilPos;
			// Установка индекса, данные для манипуляций
            Tile mapTile = tile.GetComponent<Tile>();
            mapTile.Index = new Vector2(x, y);
            mapTile.Depth = this.defaultDepth;
            // CurrentDepth is what remains to dig; default 5 with depth 3 gives 2.
            mapTile.CurrentDepth = this.defaultDepth - depth;
            mapTile.idTile = id;
            mapTile.Map = this;
            mapTile.RandomRotate();
			// Разместить тайл в массиве
            Tiles[x, y] = mapTile;
            // The integer Random.Range excludes its upper bound, so only 0 or 1 occur and each
            // sprite is equally likely.
            switch(UnityEngine.Random.Range(0, 2))
            {
                case 0: mapTile.tileSprite.spriteName = "sh_t1";break;
                case 1: mapTile.tileSprite.spriteName = "sh_t2";break;
            }
		}
        public void CreateTileNone(GameObject parent, GameObject tilePrefab, int x, int y)
        {
            Vector2 tilPos = new Vector2(x * TileSizeInPixels,y * TileSizeInPixels);

            GameObject tile = NGUITools.AddChild(parent, tilePrefab);
            tile.name = x + "-" + y; 
            tile.transform.localPosition = tilPos;
            
            Tile mapTile = tile.GetComponent<Tile>();
            mapTile.Index = new Vector2(x, y);
            mapTile.Map = this;
            mapTile.RandomRotate();
            Tiles[x, y] = mapTile;
            mapTile.Depth = defaultDepth;
            mapTile.CurrentDepth = defaultDepth;
            mapTile.isNon = true;
            // Hiding the sprite and disabling the collider leaves a placeholder that cannot be
            // seen or hit by raycasts.
            mapTile.tileSprite.enabled = false;
            mapTile.gameObject.GetComponent<Collider>().enabled = false;
            
        }
        public void UpdateShadow()
        {
            for (int i = 0; i < Columns; i++) {
                for (int j = 0; j < Rows; j++) {
                    // Cells with CurrentDepth 0 or less are skipped unless they are placeholders.
                    if (Tiles[i, j].CurrentDepth > 0 || Tiles[i, j].isNon) {
                        Tiles[i, j].UpdateShadow ();
                    } else {
                        continue;
                    }
                }
            }
        }
    }
}
