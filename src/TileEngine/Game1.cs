/*
 * Lays out a tile map in the scene. Start makes a TileMap and calls Draw, which goes over a grid
 * squaresDown rows tall and squaresAcross columns wide. For each base tile id of each cell it
 * places a copy of the tile prefab 1.5 units apart, names it column-row-id, and stores its sprite
 * in the cell. It then calls the map's own Draw. MapCell keeps a list of base tile ids, the first
 * of which is its TileID.
 */
namespace TileEngine {
    using System.Collections.Generic;
    using UnityEngine;

    public class Game1 : Singleton<Game1> {
        public GameObject tile;
        public int squaresAcross = 11;
        public int squaresDown = 6;

        private TileMap myMap;

        public GameObject sTR;
        public GameObject sTL;
        public GameObject sBR;
        public GameObject sBL;

        // Use this for initialization
        public void Start()
        {
            myMap = new TileMap();
            Draw();
            Draw2();
        }

        public void Draw2()
        {
            myMap.Draw();
        }

        public void Draw()
        {
            for (int i=0;i<squaresDown;i++)
            {
                for(int j=0;j<squaresAcross;j++)
                {
                    // The map needs at least squaresDown rows and squaresAcross columns, or the
                    // list index throws; a cell with no base tiles gets no object.
                    foreach (int id in myMap.Rows[i].Columns[j].BaseTiles)
                    {
                        GameObject tileObject =
                        Instantiate(
                                                tile,
                                                new Vector2(j*1.5f,i*1.5f),
                                                Quaternion.identity);
                        // When a cell has several base tiles, sp ends up holding the sprite from
                        // its last one.
                        myMap.Rows[i].Columns[j].sp = tileObject.GetComponent<tk2dSprite>();
                       tileObject.name =j +"-" + i + "-" + id;
                   }
                }
            }
        }

    }

    class MapCell
    {
        public tk2dSprite sp;

        public List<int> BaseTiles = new List<int>();

        public MapCell(int tileID)
        {
            TileID = tileID;
        }

        /// <summary>
        /// Reads 0 for an empty cell; setting it on an empty cell appends, otherwise it replaces
        /// the first entry, so setting 5 and then 7 leaves [7].
        /// </summary>
        public int TileID
        {
            get { return BaseTiles.Count>0 ? BaseTiles[0] : 0; }
            set
            {
                if (BaseTiles.Count>0)
                    BaseTiles[0] = value;
                else
                    AddBaseTile(value);
            }
        }

        public void AddBaseTile(int tileID)
        {
            BaseTiles.Add(tileID);
        }
    }
}
