/*
 * Global settings shared by the map code: the chunk size of 10×10 tiles at 150 px, pixels per
 * metre, and the sprite collection and prefabs that SampleInfiniteWorldGame.StartGame assigns.
 */
using UnityEngine;

namespace InfiniteWorld
{
		public static class StaticData
		{
				/// <summary>
				/// Map's gradient passes, LavaChank and UpdateTilesData use a fixed 10 rather than
				/// these values.
				/// </summary>
				public static int ColumnsInAMap = 10;

				public static int RowsInAMap = 10;

				public static int LayersInATile = 4;

				public static int TileSize = 150;

				public static tk2dSpriteCollectionData CollectionData { get; set; }

				public static int PixelsPreMeter = 100;

				public static int sizeMap = 500;

    public static float ZoomFactor = 1.0f;

    public static int recoveryMoveSeconds = 15;

    public static GameObject prefabsObjTileTree { get; set; }

    public static GameObject prefabsObjTileDestruction { get; set; }

    public static GameObject prefabShadowB { get; set; }

    public static GameObject prefabShadowL { get; set; }

    public static GameObject prefabShadowU { get; set; }

    public static GameObject[] prefabsObjectInTile { get; set; }

    public static bool isMine;
  }

}
