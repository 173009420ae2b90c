/*
 * Builds maps of the StaticData size for a world quadrant and requests that quadrant's chunk from
 * the server through SocketScript; the constructor only stores and logs the folder path.
 */
using InfiniteWorld;
using InfiniteWorld.Interfaces;
using UnityEngine;

namespace InfiniteWorld.Implementations
{
    public class PermanentMapStorage : IPermanentMapStorage<Map>
    {
        private const string MapFileNameFormat = "Map [{0:000},{1:000}]).map";

        public PermanentMapStorage(string storageFolderPath)
        {
            StorageFolder = storageFolderPath;
            Debug.Log(StorageFolder);
        }

        public string StorageFolder { get; set; }

        public Map LoadMapAt(Point worldQuadrant)
        {
            var map = new Map(StaticData.ColumnsInAMap, StaticData.RowsInAMap, worldQuadrant, StaticData.TileSize);
            
            // Any failure of the request is rethrown with the quadrant in the message; this method
            // returns the map as constructed, without changing it.
            try
            {
				SocketScript.Instance.GetChank(worldQuadrant);
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Unable to load map " + worldQuadrant + ". Error was: " + e);
            }
            return map;
        }

        public void SaveMapAt(Map map, Point worldQuadrant)
        {
        }
    }
}
