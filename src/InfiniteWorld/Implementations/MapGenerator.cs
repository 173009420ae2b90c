/*
 * Builds a new Map for a world quadrant from the configured columns, rows and tile size, then
 * gives each tile a random type. All generators share one static Random and a list of every
 * Tile.TileType value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InfiniteWorld.Interfaces;

namespace InfiniteWorld.Implementations
{
    public class MapGenerator : IMapGenerator<Map>
    {
        /// <summary>
        /// Holds all Tile.TileType values in ascending value order.
        /// </summary>
        private static readonly List<Tile.TileType> TileTypes = ((Tile.TileType[])Enum.GetValues(typeof(Tile.TileType))).Cast<Tile.TileType>().ToList();
        private static readonly Random Rnd = new Random();

        public MapGenerator(int rows, int columns, int tileSizeInPixels)
        {
            Rows = rows;
            Columns = columns;
            TileSizeInPixels = tileSizeInPixels;
        }

        public int Columns { get; set; }
        public int Rows { get; set; }
        public int TileSizeInPixels { get; set; }

        public Map CreateMap(Point worldQuadrant)
        {
            // Map's constructor takes columns before rows, the reverse of this class's
            // constructor.
            var newMap = new Map(Columns, Rows, worldQuadrant, TileSizeInPixels);

            foreach (var tile in newMap.Tiles)
            {
                tile.Type = GetWeightedRandomTileType();
            }

            MakeBorderTilesSimilar(newMap);

            return newMap;
        }

        private void MakeBorderTilesSimilar(Map map)
        {
            for (int i = 0; i < Columns; i++)
                for (int j = 0; j < Rows; j++)
                {
                    if (i == 0 || j == 0 || i == map.Columns - 1 || j == map.Rows - 1)
                    {
                    }
                }
        }

        private Tile.TileType GetEvenlyRandomTileType()
        {
            return TileTypes[Rnd.Next(TileTypes.Count)];
        }

        private Tile.TileType GetWeightedRandomTileType()
        {
            // Next(100) returns 0 to 99, so each of the four L1 types has a 25% chance; a roll of
            // 60, for example, falls in the third band and gives L1_T3.
            int val = Rnd.Next(100);

            if (val < 25) return Tile.TileType.L1_T1;
            if (val < 50) return Tile.TileType.L1_T2;
            if (val < 75) return Tile.TileType.L1_T3;
            if (val < 100) return Tile.TileType.L1_T4;
            return Tile.TileType.L1_T1;
        }
    }
}
