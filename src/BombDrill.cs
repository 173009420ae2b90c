/*
 * Applies a drill bomb's blast to the map. SetTileInfo supplies the tiles that were hit, the
 * current tile state for each server chunk and the blast centre. ExplodeWave then plays the
 * explosion at that centre and handles each hit tile. A top-layer hit destroys the tile. Any other
 * hit resends the tile's matching state entry through UpdateMapAt. A tile or chunk that has no
 * state entry is destroyed at the top layer. Finally, the object returns to the cache if Awake
 * found one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombDrill : MonoBehaviour
{
    private CacheGOManager cacheScript;
    private List<object> tilesList = new List<object>();
    private Dictionary<int, List<object>> tilesListDic = new Dictionary<int, List<object>>();

    private InfiniteWorld.SampleInfiniteWorldGame sampleInfiniteWorldGame;
    private Vector2 pointExplosion = Vector2.zero;

    void Awake()
    {
        GameObject cacheManager = GameObject.FindGameObjectWithTag("CacheManager");

        if (cacheManager != null)
        {
            cacheScript = cacheManager.GetComponent<CacheGOManager>();
        }

        sampleInfiniteWorldGame = SocketScript.Instance.sampleInfiniteWorldGame;

    }

    public void ExplodeWave()
    {
        int i = 0;

        ManagerObjectInMap.Instance.AddExplodeAnimation(new Vector2(pointExplosion.x, pointExplosion.y),1);

        foreach (var tile in tilesList)
        {
            i++;
            var tileItem = tile as List<object>;
            // Each hit entry is a list of server chunk, tile id and layer. The values are boxed
            // longs, so unboxing needs the long cast before the cast to int.
            int serChank = (int)(long)tileItem[0];
            var chank = Utils.ConvertServerChankToLocal(serChank);
            int tileId = (int)(long)tileItem[1];
            // The tile id packs row * 10 + column. For example, 37 gives column 7 and row 3.
            int posTiles_x = tileId % 10;
            int posTiles_y = tileId / 10;

            Vector2 posChanks = new Vector2(InfiniteWorld.StaticData.TileSize * InfiniteWorld.StaticData.ColumnsInAMap * chank.X,
                InfiniteWorld.StaticData.TileSize * InfiniteWorld.StaticData.RowsInAMap * chank.Y);
            Vector2 posPiks = new Vector2(posChanks.x + posTiles_x * InfiniteWorld.StaticData.TileSize, posChanks.y + posTiles_y * InfiniteWorld.StaticData.TileSize);
            posPiks.x /= InfiniteWorld.StaticData.PixelsPreMeter;
            posPiks.x += 0.2f;
            posPiks.y /= InfiniteWorld.StaticData.PixelsPreMeter;
            posPiks.y += 0.8f;
            int zpos = (int)(long)tileItem[2];


            // A top-layer hit removes the whole tile and skips the state lookup.
            if (zpos == InfiniteWorld.StaticData.LayersInATile)
            {
                if (GUIManager.testVersion)
                {
                    Debug.Log("DestroyTileOnMap: " + serChank + "-" + tileId);
                }

                sampleInfiniteWorldGame.TempMapStorage.DestroyTileOnMap(chank, tileId, zpos);
                continue;
            }
            if (tilesListDic.ContainsKey(serChank))
            {
                if (GUIManager.testVersion)
                {
                    Debug.Log("update tile: " + serChank + "-" + tileId);
                }
                bool found = false;
                var listTiles = new List<object>();
                // Searches the chunk's layer entries, whose first value is a tile id, for the hit
                // tile. Only the first match is sent, alone, to UpdateMapAt.
                foreach (var tileLayer in tilesListDic[serChank])
                {
                    var tileLayerItem = tileLayer as List<object>;
                    var layerTileId = (int)(long)tileLayerItem[0];
                    int zposGameDel = (int)(long)tileLayerItem[tileLayerItem.Count - 2];
                    if (layerTileId == tileId)
                    {
                        found = true;
                        listTiles.Add(tileLayer);
                        sampleInfiniteWorldGame.TempMapStorage.UpdateMapAt(chank, listTiles);
                        break;
                    }
                }
                // If a known chunk has no entry for this tile, the tile is destroyed at the top
                // layer, whatever zpos the hit carried.
                if (!found)
                {
                    if (GUIManager.testVersion)
                    {
                        Debug.Log("delete tile: " + serChank + "," + tileId + ", zPos=" + zpos);
                    }
                    sampleInfiniteWorldGame.TempMapStorage.DestroyTileOnMap(chank, tileId, InfiniteWorld.StaticData.LayersInATile);
                }

            }
            else
            {
                if (GUIManager.testVersion)
                {
                    Debug.Log("chank not find, delete tile : " + serChank + "," + tileId + ", zPos=" + zpos);
                }
                // A chunk missing from the state dictionary is handled the same way: the tile is
                // destroyed at the top layer.
                sampleInfiniteWorldGame.TempMapStorage.DestroyTileOnMap(chank, tileId, InfiniteWorld.StaticData.LayersInATile);
            }
        }

        if (cacheScript != null)
        {
            cacheScript.AddObjectToCache(gameObject);
        }
    }

    /// <summary>
    /// Must be called before ExplodeWave. Until then, the lists are empty and the centre is zero.
    /// The collections are stored by reference, not copied.
    /// </summary>
    public void SetTileInfo(List<object> listTileExplosion, Dictionary<int, List<object>> tileState, Vector2 center)
    {
        tilesList = listTileExplosion;
        tilesListDic = tileState;
        pointExplosion = center;
    }
}
