/*
 * Keeps an in-memory cache of map chunks keyed by world quadrant and loads a missing chunk from
 * permanent storage the first time it is requested. Network tile updates and layer destruction are
 * applied only to chunks already in the cache. GetVisibleMaps turns a viewport rectangle into a
 * range of quadrants and fetches those chunks. When asked to show them, it also preloads a
 * one-quadrant ring around that range and then evicts the farthest chunks until the count is back
 * within MaxMapsInMemory. Tile ids throughout encode a 10-wide grid position as row * 10 + column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InfiniteWorld.Implementations
{
    public class TemporaryMapStorage : Interfaces.ITemporaryMapStorage<Map>{
    // TemporaryMapStorage is just a collection of Map objects, plus helpers to manage them.
        private readonly Dictionary< Point, Map > _maps = new Dictionary<Point, Map>();
 
        /// <summary>
        /// Chunk size in pixels; GetVisibleMaps divides it by PixelsPreMeter to get the chunk size
        /// in viewport units.
        /// </summary>
        private readonly int _mapWidth;
        private readonly int _mapHeight;

        public TemporaryMapStorage( Interfaces.IMapGenerator<Map> mapGenerator, Interfaces.IPermanentMapStorage<Map> permanentMapStorage, int maxMapsInMemory = 32 )
        {
            MapGenerator = mapGenerator;
            PermanentMapStorage = permanentMapStorage;
            MaxMapsInMemory = maxMapsInMemory;

            _mapWidth = StaticData.ColumnsInAMap * StaticData.TileSize;
            _mapHeight = StaticData.RowsInAMap * StaticData.TileSize;
        }

        public IEnumerable< Point > QuadrantsCurrentlyInMemory { get { return _maps.Keys; } }

        public int MaxMapsInMemory { get; set; }
        public Interfaces.IPermanentMapStorage<Map> PermanentMapStorage { get; set; }
        public Interfaces.IMapGenerator<Map> MapGenerator { get; set; }
 
        /// <summary>
        /// After PreloadMapAt the key is always present, so the indexer below cannot throw
        /// KeyNotFoundException.
        /// </summary>
        public Map GetMapAt( Point worldQuadrant ) {
        PreloadMapAt( worldQuadrant );
        return _maps[ worldQuadrant ];
        }

        /// <summary>
        /// Returns null for a quadrant that is not cached and never triggers a load.
        /// </summary>
        public Map GetMapAtNoLoad( Point worldQuadrant ) {
        if (_maps.ContainsKey(worldQuadrant))
            return _maps [worldQuadrant];
        else return null;
        }

        public void PreloadMapAt( Point worldQuadrant )
        {
            if( !_maps.ContainsKey( worldQuadrant ) )
                LoadOrCreateMissingMap( worldQuadrant );
        }

        void LoadOrCreateMissingMap( Point worldQuadrant )
        {
        Map map = PermanentMapStorage.LoadMapAt( worldQuadrant );
        // The entry is stored whatever LoadMapAt returns, so a later request does not reload it.
        // Add throws on a duplicate key, which is why callers go through PreloadMapAt's
        // ContainsKey check.
        _maps.Add( worldQuadrant, map );
            
        }

    public void UpdateMapAt(Point worldQuadrant, List<object> tiles){
        if (GUIManager.testVersion)
        Debug.Log ("UpdateMapAt: "+worldQuadrant.X+", "+worldQuadrant.Y);
        // Updates for quadrants that are not in memory are dropped silently.
        if (_maps.ContainsKey (worldQuadrant)) {

            // An empty list calls LavaChank, exactly 100 entries replace the whole 10x10 TileData,
            // and fewer than 100 are patched one tile at a time. A list of more than 100 changes
            // no tiles, but the shadow update below still runs.
            if (tiles.Count == 0) 
            {
                _maps [worldQuadrant].LavaChank();
            }
            else
	        if (tiles.Count == 100) {
            
                    _maps[worldQuadrant].TileData = tiles;
            	}else
                if (tiles.Count < 100) {
                    foreach( List<object> tile in tiles) {
                        // The id arrives boxed as a long, so it must be unboxed to long before
                        // narrowing; a direct (int) unbox would throw InvalidCastException. For
                        // example, id 37 gives y = 3 and x = 7.
                        int id = (int)(long)tile[0];
                        int y = id / 10;
                        int x = id - y * 10;
                        _maps[worldQuadrant].Tiles[x, y].updateTileData = true;
                        _maps[worldQuadrant].TileData[id] = tile;
                        }
                    // Every patched tile is flagged first, and UpdateTilesData runs once after the
                    // loop rather than once per tile.
                    _maps [worldQuadrant].UpdateTilesData (true);
            	}
            Singleton<SampleInfiniteWorldGame>.Instance.UpdateShadow ();
        }
    }
    public void DestroyTileOnMap(Point worldQuadrant, int id, int z){
    // Only tiles loaded in client side-memory can be destroyed.
        if (_maps.ContainsKey(worldQuadrant))
        {
            // Uses the same id decoding as UpdateMapAt: id 52 is row 5, column 2.
            int row = id / 10;
            int column = id - row * 10;
            if (GUIManager.testVersion)
            Debug.Log ("Тип объекта поверхности: "+_maps [worldQuadrant].Tiles [column, row].Type + "; слой тайла: "+_maps [worldQuadrant].Tiles [column, row].CurrentLayerIndex+", destroy="+z);
	        // When z is above the current layer, NextLayer is called once for every index from the
	        // current layer up to z inclusive. The start index is read once when the loop begins.
	        // For example, current 1 and z 3 give three calls. Otherwise exactly one call is made.
	        if (z > _maps[worldQuadrant].Tiles[column, row].CurrentLayerIndex)
	        {
	            for (int i = _maps[worldQuadrant].Tiles[column, row].CurrentLayerIndex; i <= z; i++)
	            {
                    if (GUIManager.testVersion)
	                Debug.Log("z pos=" + i);
	                _maps[worldQuadrant].Tiles[column, row].NextLayer();
	                
	            }
	        }
	        else
	        {
	            _maps[worldQuadrant].Tiles[column, row].NextLayer();
	        }
	    
    	}
    }
        /// <summary>
        /// The quadrant must be cached, or the indexer throws. The socket is told to drop the chunk
        /// and its view is destroyed before the entry is removed.
        /// </summary>
        public void UnloadMapAt( Point worldQuadrant )
        {
            Singleton<SocketScript>.Instance.RemoveChank(worldQuadrant);
            _maps[worldQuadrant].DestroView();
            _maps.Remove( worldQuadrant );
            }

        public void ClearMap() // clears out the entire map.
        {
            // Works from a snapshot list because removing from the dictionary while enumerating it
            // would throw. Unlike UnloadMapAt, it does not notify SocketScript.
            List<Map> temp = _maps.Values.ToList();

            List<Point> chanks = new List<Point>();
            foreach (Map map in temp)
                chanks.Add(map.WorldQuadrant);

            while (_maps.Count > 0)
            {
                _maps[temp.Last().WorldQuadrant].DestroView();
                _maps.Remove(temp.Last().WorldQuadrant);
                temp.Remove(temp.Last());
            }
        }
        /// <summary>
        /// Keeps only maps whose batched sprite array is non-null and non-empty.
        /// </summary>
        public IEnumerable< Map > GetAllMapsDraw()
        {
            List< Map > allMaps = new List<Map>();
            List< Map > tempMaps = _maps.Values.ToList();
            foreach (Map map in tempMaps) {
                if (map.batcherLayerTile.batchedSprites != null && map.batcherLayerTile.batchedSprites.Length != 0)
                    allMaps.Add (map);
                
            }
            return allMaps;
        }

        public IEnumerable<Map> GetVisibleMaps( Rect viewPort, bool show )
        {
            List<Map> visibleMaps = new List< Map >();
            // Floor keeps negative coordinates in the lower quadrant: x = -0.5 with a chunk width
            // of 1 gives -1, not 0.
            int leftMostMap = ( int )Math.Floor( viewPort.x / ( _mapWidth / StaticData.PixelsPreMeter ) );
            int topMostMap = ( int )Math.Floor( viewPort.y / ( _mapHeight / StaticData.PixelsPreMeter ) );
            int rightMostMap = ( int )Math.Floor( ( viewPort.x + viewPort.width ) / ( _mapWidth / StaticData.PixelsPreMeter ) );
            int bottomMostMap = ( int )Math.Floor( ( viewPort.y + viewPort.height ) / ( _mapHeight / StaticData.PixelsPreMeter ) );
            // These are the world bounds in quadrants; a viewport touching or crossing any of them
            // gets an empty list. For example, sizeMap 200 with 10 columns gives minimum -10 and
            // maximum 11.
            int minMapX = -(StaticData.sizeMap / 2/StaticData.ColumnsInAMap);
		    int maxMapX = (StaticData.sizeMap / 2/StaticData.ColumnsInAMap)+1;
            int minMapY = -(StaticData.sizeMap / 2/StaticData.ColumnsInAMap);
            int maxMapY = (StaticData.sizeMap / 2/StaticData.ColumnsInAMap)+1;
            if (leftMostMap <= minMapX || rightMostMap >= maxMapX)
                return visibleMaps;
            if (topMostMap <= minMapY || bottomMostMap >= maxMapY)
                return visibleMaps;

            // Both ranges are inclusive, and GetMapAt loads each missing chunk.
            for( int x = leftMostMap; x <= rightMostMap; ++x )
                for( int y = topMostMap; y <= bottomMostMap; ++y )
                    visibleMaps.Add( GetMapAt( new Point( x, y ) ) );

            if( show )
            {
                BufferMapsAroundVisible( leftMostMap, rightMostMap, topMostMap, bottomMostMap );
                DumpExcessMapsIfAny( viewPort );
            }
            return visibleMaps;
        }

        /// <summary>
        /// This is skipped entirely once the cache is at capacity. Once it starts, it can push the
        /// count past MaxMapsInMemory, which DumpExcessMapsIfAny then trims. It walks the enlarged
        /// rectangle but loads only its border cells. For example, visible x 0..1 and y 0..0 give a
        /// ring over x -1..2 and y -1..1 of 10 cells.
        /// </summary>
        void BufferMapsAroundVisible( int leftMostMap, int rightMostMap, int topMostMap, int bottomMostMap )
        {
        // Buffers indicate the extra row/column around visible multitude of maps to be loaded right away, so that transition is smoother
            if( _maps.Count >= MaxMapsInMemory )
                return;

            int leftBufferStart = leftMostMap - 1;
            int rightBufferStart = rightMostMap + 1;
            int topBufferStart = topMostMap - 1;
            int bottomBufferStart = bottomMostMap + 1;

            for( int i = leftBufferStart; i <= rightBufferStart; ++i )
                for( int j = topBufferStart; j <= bottomBufferStart; ++j )
                    if( i == leftBufferStart || i == rightBufferStart || j == topBufferStart || j == bottomBufferStart )
                        PreloadMapAt( new Point( i, j ) );
        }

        void DumpExcessMapsIfAny( Rect viewPort )
        {
            if( _maps.Count > MaxMapsInMemory )
            {
                // Uses float division to locate the quadrant under the viewport centre; eviction
                // distance is measured from this point.
                int worldQuadrantXOfCenterMap = ( int )Math.Floor( viewPort.center.x / ( ( float )_mapWidth / ( float )StaticData.PixelsPreMeter ) );
                int worldQuadrantYOfCenterMap = ( int )Math.Floor( viewPort.center.y / ( ( float )_mapHeight / ( float )StaticData.PixelsPreMeter ) );

                var worldCoordinateOfCenterMap = new Point( worldQuadrantXOfCenterMap, worldQuadrantYOfCenterMap );
                List< Map > allMaps = _maps.Values.ToList();
                // After the ascending sort the farthest maps sit at the end of the list, so
                // trimming from the back evicts them first. List.Sort does not keep a fixed order
                // among equal distances.
                SortMapsByDistanceToSpecificMap( allMaps, worldCoordinateOfCenterMap );

                while( _maps.Count > MaxMapsInMemory )
                {
                    UnloadMapAt( allMaps.Last().WorldQuadrant ); // we trim maps off the back of allMaps collection, which point the furthest distance away. 
                    allMaps.RemoveAt( allMaps.Count - 1 );
                }
            }
        }

        void SortMapsByDistanceToSpecificMap( List< Map > allMaps, Point worldCoordinateOfCenterMap )
        {
            allMaps.Sort( ( Map map1, Map map2 ) => DistanceSquared( worldCoordinateOfCenterMap, map1.WorldQuadrant ).CompareTo( DistanceSquared( worldCoordinateOfCenterMap, map2.WorldQuadrant ) ) );
        }

        /// <summary>
        /// The squared distance orders maps the same way as the true distance without a square
        /// root: (0,0) to (2,-1) gives 5.
        /// </summary>
        float DistanceSquared( Point p1, Point p2 )
        {
            var dp = new Point( p1.X - p2.X, p1.Y - p2.Y );
            return ( float )( Math.Pow( dp.X, 2 ) + Math.Pow( dp.Y, 2 ) );
        }

        public void SaveAllToPermanentStorage()
        {
        }
    }
}
