/*
 * Holds one map row as a list of cells indexed by column.
 */
namespace TileEngine {
    using System.Collections.Generic;
    using UnityEngine;

    class  MapRow
    {
        public List<MapCell> Columns = new List<MapCell>();
    }
}
