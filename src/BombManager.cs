/*
 * Plays a consumable's explosion and holds back the world changes the server reports while it
 * runs. SetServerResponce records each exploded cell and starts one coroutine. While that runs,
 * SetTiles diverts tile rows for those cells into per-chunk lists that the bombs and the drill
 * read, and every other world event is queued as an action. When the last explosion started on
 * this component ends, Finish clears the GUI's hook, runs the queued actions in arrival order and
 * removes the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InfiniteWorld;
using UnityEngine;

// Plays the explosion of a consumable (1 bomb, 2 air drop, 3 drill). While it plays, SocketScript
// hands the server's world updates here; they are applied when the explosion is over.
public class BombManager : MonoBehaviour
{
    /// <summary>
    /// Counts live air bombs. This class only raises it, and AirDrop waits until it is lowered back
    /// to 0 from outside.
    /// </summary>
    public int countAviaBomb;
    public float drillDelay = 1f;
    /// <summary>
    /// Counts explosions started and not yet finished. Finish only tears down once this reaches 0.
    /// </summary>
    private int explosions;
    // Tile rows the server sends for exploded cells, by server chunk id, for AviaBomb and BombDrill.
    private readonly Dictionary<int, List<object>> tiles = new Dictionary<int, List<object>>();
    /// <summary>
    /// Holds exploded cells keyed chunk * 100 + cell, so chunk 1224, cell 37 is 122437.
    /// </summary>
    private readonly HashSet<int> exploded = new HashSet<int>();
    /// <summary>
    /// Holds world updates that arrived mid-explosion. Finish runs them in order.
    /// </summary>
    private readonly List<Action> delayed = new List<Action>();

    private static InfiniteWorld.Implementations.TemporaryMapStorage MapStorage
    {
        get { return Singleton<SocketScript>.Instance.sampleInfiniteWorldGame.TempMapStorage; }
    }

    /// <summary>
    /// Must run before world updates arrive, because SetTiles only diverts rows for chunks recorded
    /// here. Each position is a list of longs: server chunk id, cell, and for air drops a third
    /// value handed to the bomb. Id 2 plays the air drop; any other id plays the drill.
    /// </summary>
    public void SetServerResponce(int id, List<object> pos)
    {
        Singleton<GUIManager>.Instance.SetConsumableManager(this);
        explosions++;
        foreach (List<object> p in pos)
        {
            int chunk = (int)(long)p[0];
            exploded.Add(chunk * 100 + (int)(long)p[1]);
            if (!tiles.ContainsKey(chunk))
                tiles[chunk] = new List<object>();
        }
        StartCoroutine(id == 2 ? AirDrop(pos) : Drill(pos));
    }

    private IEnumerator AirDrop(List<object> pos)
    {
        foreach (List<object> p in pos)
        {
            int chunk = (int)(long)p[0];
            int cell = (int)(long)p[1];
            AviaBomb bomb = Spawn("AviaBomb", TilePosition(chunk, cell)).GetComponent<AviaBomb>();
            bomb.SetTileInfo(Utils.ConvertServerChankToLocal(chunk), cell, (int)(long)p[2], tiles[chunk]);
            countAviaBomb++;
        }
        // Finish runs only after the last bomb, so queued updates land after all of them.
        while (countAviaBomb > 0)
            yield return null;
        Finish();
    }

    private IEnumerator Drill(List<object> pos)
    {
        // An empty list skips the spawn, which also avoids dividing by zero below, and finishes at
        // once.
        if (pos.Count > 0)
        {
            // The drill sits at the mean of the tile centres. Cells 0 and 1 of one chunk average
            // to x = (chunk base + 1) * size, the edge the two tiles share.
            Vector3 center = Vector3.zero;
            foreach (List<object> p in pos)
                center += TilePosition((int)(long)p[0], (int)(long)p[1]);
            center /= pos.Count;
            BombDrill drill = Spawn("BombDrill", center).GetComponent<BombDrill>();
            drill.SetTileInfo(pos, tiles, center);
            yield return new WaitForSeconds(drillDelay);
            drill.ExplodeWave();
        }
        Finish();
    }

    private void Finish()
    {
        // Overlapping explosions on this component each call Finish, and only the last one tears
        // down.
        if (--explosions > 0)
            return;
        Singleton<GUIManager>.Instance.SetConsumableManager(null);
        foreach (Action action in delayed)
            action();
        Destroy(this);
    }

    private GameObject Spawn(string name, Vector3 position)
    {
        // Takes a pooled object from a CacheGOManager on the same object if one is free, and
        // otherwise loads Prefabs/<name>.
        CacheGOManager cache = GetComponent<CacheGOManager>();
        GameObject go = cache != null ? cache.GetGameObjectFromCache(name) : null;
        if (go == null)
            go = (GameObject)Instantiate(Resources.Load("Prefabs/" + name));
        go.transform.position = position;
        return go;
    }

    private static Vector3 TilePosition(int chunk, int cell)
    {
        Point point = Utils.ConvertServerChankToLocal(chunk);
        // This is one tile's size in world units. Cells go row by row, 10 to a row: cell 37 of
        // local chunk (0, 0) is column 7, row 3, centred at (7.5 * size, 3.5 * size).
        float size = (float)StaticData.TileSize / StaticData.PixelsPreMeter;
        return new Vector3((point.X * StaticData.ColumnsInAMap + cell % 10 + 0.5f) * size, (point.Y * StaticData.RowsInAMap + cell / 10 + 0.5f) * size, -1f);
    }

    public void SetTiles(int chunk, List<object> rows)
    {
        List<object> held;
        // Filtering applies only to 1 to 99 rows for a chunk this explosion hit; any other update
        // goes straight to storage.
        if (rows.Count > 0 && rows.Count < 100 && tiles.TryGetValue(chunk, out held))
        {
            List<object> rest = new List<object>();
            foreach (List<object> row in rows)
                (exploded.Contains(chunk * 100 + (int)(long)row[0]) ? held : rest).Add(row);
            if (rest.Count == 0)
                return;
            rows = rest;
        }
        MapStorage.UpdateMapAt(Utils.ConvertServerChankToLocal(chunk), rows);
    }

    public void SetDestroyTile(int chunk, int cell, int layer)
    {
        delayed.Add(() => MapStorage.DestroyTileOnMap(Utils.ConvertServerChankToLocal(chunk), cell, layer));
    }

    public void SetTreasure(Vector2 position, int info, int type, int chunk, int cell, int depth)
    {
        // Type 1 queues a diamond box and type 2 an artefact; other types are dropped.
        if (type == 1)
            delayed.Add(() => Singleton<ManagerObjectInMap>.Instance.AddDiamondBox(position, info, chunk, cell, depth));
        else if (type == 2)
            delayed.Add(() => Singleton<ManagerObjectInMap>.Instance.AddArtefactGame(position, info));
    }

    public void SetFindDiamonds(Vector2 position, int count)
    {
        delayed.Add(() => Singleton<ManagerObjectInMap>.Instance.AddDiamond(position, count));
    }

    public void SetSpawnObject(int type, InfiniteWorld.Tile tile, Vector2 position)
    {
        delayed.Add(() => tile.wormObject = (GameObject)Instantiate(Resources.Load("Prefabs/WormObject"), new Vector3(position.x, position.y, -1), Quaternion.identity));
    }

    public void SetQuestState(int questId, int goalType, int goalCount, int current, bool completed)
    {
        // On completion it hides the quest panel and shows the task screen, and quest 2 also asks
        // for the moves state. Otherwise the first update shows the panel and later ones refresh
        // it.
        delayed.Add(() =>
        {
            PlayerStat stat = Singleton<PlayerStat>.Instance;
            ShowHideiTweenPanelZoom panels = Singleton<ShowHideiTweenPanelZoom>.Instance;
            if (stat.userQuest == null)
                stat.userQuest = new UserQuestInfo();
            stat.userQuest.questID = questId;
            stat.userQuest.amountType = goalType;
            stat.userQuest.amountAll = goalCount;
            stat.userQuest.amountCur = current;
            if (completed)
            {
                panels.HidePanelUserQuest();
                Singleton<GUIManager>.Instance.ShowScreenTaskUser();
                if (questId == 2)
                    Singleton<SocketScript>.Instance.GetMovesState();
            }
            else if (!stat.userQuestActive)
            {
                stat.userQuestActive = true;
                panels.ShowPanelUserQuest();
            }
            else
                panels.panelUserQuest.GetComponent<UserQuestMiniWinInfo>().InitializeInfo();
        });
    }
}
