/*
 * Drives a map session as a scene singleton. StartGame picks the sprite collection from
 * GUIManager's map id, copies the inspector prefabs into StaticData and creates the
 * TemporaryMapStorage that Map reads through TempMapStorage; ExitGame clears it. While gameWork is
 * set, Update recomputes the camera's visible world rectangle every frame and asks each visible
 * map to Draw. UpdateShadow runs the lava gradient passes in lockstep over all drawn maps.
 */
using System;
using UnityEngine;
using InfiniteWorld.Implementations;
using InfiniteWorld.Interfaces;
using System.Collections.Generic;

namespace InfiniteWorld
{
  /// <summary>
  /// Main driver of the game
  /// </summary>
  public class SampleInfiniteWorldGame : Singleton<SampleInfiniteWorldGame>
  {
    

		public tk2dCamera Tk2dCamera;

		public Camera gameCamera;

    private Vector2 _cameraPosition;

    private Vector2 _previousMousePosition;

    public bool gameWork;


    public List<tk2dSpriteCollection> listMapCollectionData = new List<tk2dSpriteCollection>();

    public GameObject prefabsObjTileTree;
    public GameObject prefabsObjTileDestruction;

    public GameObject prefabShadowB;
    public GameObject prefabShadowL;
    public GameObject prefabsHadowU;

    private TemporaryMapStorage _tempMapStorage;

    private string fileNameBase;


    public UILabel labelStreeng;


    public bool GameWork
    {
      get
      {
        return gameWork;
      }
      set
      {
        gameWork = value;
      }
    }

    public string lastPositionHit;

    public TemporaryMapStorage TempMapStorage
    {
      get
      {

        return _tempMapStorage;
      }
    }

    public Rect _screenRectangle;

    public GameObject[] prefabsObjectInTile;

    public bool fullscreen;

    /// <summary>
    /// UpdateShadow, ExitGame and SaveAndExit need the storage created here, while Update touches
    /// it only after gameWork is set to true.
    /// </summary>
    public void StartGame()
    {
      gameWork = true;

      // Map ids count from 1: id 2 picks listMapCollectionData[1], and 0 or below picks the first
      // entry.
      if (GUIManager.Instance.mapId>0) {

        StaticData.CollectionData = listMapCollectionData[GUIManager.Instance.mapId - 1].spriteCollection;
      } else
      {
        StaticData.CollectionData = listMapCollectionData[0].spriteCollection;
      }
      

      StaticData.prefabsObjectInTile = prefabsObjectInTile;
      StaticData.prefabsObjTileTree = prefabsObjTileTree;
      StaticData.prefabsObjTileDestruction = prefabsObjTileDestruction;

      StaticData.prefabShadowB = prefabShadowB;
      StaticData.prefabShadowL = prefabShadowL;
      StaticData.prefabShadowU = prefabsHadowU;



      IMapGenerator<Map> mapGenerator = new MapGenerator(StaticData.ColumnsInAMap,
       StaticData.RowsInAMap, StaticData.TileSize);

      // Cuts Application.dataPath at its last '/', so maps are stored under "map" beside the data
      // folder, for example "/Game/Data" becomes "/Game/map".
      fileNameBase = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
      IPermanentMapStorage<Map> permanentMapStorage = new PermanentMapStorage(fileNameBase + "/map");

      _tempMapStorage = new TemporaryMapStorage(mapGenerator, permanentMapStorage, 32);

      FindObjectOfType<SoundManager>().PlayMapAmbient();

      if (GUIManager.Instance.analyticsObj != null)
      {
        GUIManager.Instance.analyticsObj.LogEvent(
    new EventHitBuilder()
        .SetEventCategory("Map")
        .SetEventAction("game join")
    );
      }

    }

    public void ExitGame()
    {
      gameWork = false;
      _tempMapStorage.ClearMap();
      FindObjectOfType<SoundManager>().PlayMainAmbient();

      if (GUIManager.Instance.analyticsObj != null)
      {
        GUIManager.Instance.analyticsObj.LogEvent(
    new EventHitBuilder()
        .SetEventCategory("Map")
        .SetEventAction("game exit")
    );
      }
    }



    private void Update()
    {
      if (gameCamera != null && gameCamera.gameObject.activeSelf) {

        // Visible area in world units is screen pixels divided by PixelsPreMeter and the zoom,
        // centred on gameCamera. A 1000 px wide view at 100 per metre and zoom 2 is 5 units wide
        // and starts 2.5 left of the camera; the size comes from Camera.main.
        _screenRectangle = new Rect(gameCamera.transform.position.x - (Camera.main.pixelRect.width / StaticData.PixelsPreMeter) / Tk2dCamera.ZoomFactor / 2,
         gameCamera.transform.position.y - (Camera.main.pixelRect.height / StaticData.PixelsPreMeter) / Tk2dCamera.ZoomFactor / 2,
         (Camera.main.pixelRect.width / StaticData.PixelsPreMeter) / Tk2dCamera.ZoomFactor,
          (Camera.main.pixelRect.height / StaticData.PixelsPreMeter) / Tk2dCamera.ZoomFactor);

        

      }


      // Runs every frame; Map.Draw returns early once a chunk's batch exists.
      DrawAllPartiallyVisibleMaps(true);
    }

	public void UpdateShadow()
    {

      // Each pass finishes on every map before the next begins, because a pass reads alphas that
      // the previous pass wrote in neighbouring chunks. RebuildBatch comes last so the batches
      // show the new alphas.
      IEnumerable<Map> maps = _tempMapStorage.GetAllMapsDraw();

      foreach (var map in maps)
      {
         map.UpdateShadow();
         map.GenerateLavaGradientClear();
      }

      foreach (var map in maps) {
        map.GenerateLavaShadowLevel1();
      }

      foreach (var map in maps)
      {
        map.GenerateLavaShadowLevel2();
      }

      foreach (var map in maps)
      {
        map.GenerateLavaShadowLevel3();
      }

      foreach (var map in maps)
      {
        map.GenerateLavaShadowLevel4();
      }

      foreach (var map in maps)
      {
        map.GenerateLavaShadowLevel5();
      }

      foreach (var map in maps) {
        map.RebuildBatch();

      }

    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// Fullscreen uses the last entry of Screen.resolutions, and windowed mode a fixed 800×500; an
    /// empty resolutions array throws IndexOutOfRangeException.
    /// </summary>
    public void FullScreenToggle() {

      Resolution[] resolutions;
      resolutions = Screen.resolutions;
      fullscreen = !fullscreen;
      if (fullscreen)
      {
        Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, fullscreen);
      }
      else
      {
        Screen.SetResolution(800, 500, fullscreen);
      }

    }

    public void FullScreen(bool full)
    {
      fullscreen = full;
      Resolution[] resolutions;
      resolutions = Screen.resolutions;
      if (fullscreen)
      {
        Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, fullscreen);
      }
      else
      {
        Screen.SetResolution(800, 500, fullscreen);
      }
    }

    private void ReactToKeyboardInput()
    {
      const float camMovSpeed = 3.0f;
    }


    private void SaveAndExit()
    {
      _tempMapStorage.SaveAllToPermanentStorage();
      Application.Quit();
    }

    private void ReactToMouseInput()
    {
      var mousePosition = Input.mousePosition;
      // Both axes are mirrored, and since _previousMousePosition updates on every call, each drag
      // delta is measured from the previous call.
      var mouseTruePosition = new Vector2(Screen.width - mousePosition.x, Screen.height - mousePosition.y);
      if (Input.GetMouseButton(0))
      {
        var delta = mouseTruePosition - _previousMousePosition;
        _cameraPosition -= delta;
      }
      _previousMousePosition = mouseTruePosition;
    }

    private void DrawAllPartiallyVisibleMaps(bool show)
    {
      if (gameWork)
      {
        foreach (Map map in _tempMapStorage.GetVisibleMaps(_screenRectangle, show)) {
          map.Draw();
        }
      }
      
    }

    private void DrawCurrentlyLoadedMapsInfo()
    {
      // Lists the loaded quadrants under a heading, one label every 20 px down the screen.
      Vector2 offset = Vector2.up * 20;
      Vector2 pos = Vector2.up * 0;
      GUI.Label(new Rect(pos.x, pos.y, Screen.width, Screen.height), "Currently loaded worldQuadrants");
      pos += offset;
      foreach (Point pt in _tempMapStorage.QuadrantsCurrentlyInMemory)
      {
        GUI.Label(new Rect(pos.x, pos.y, Screen.width, Screen.height), pt.ToString());
        pos += offset;
      }
    }
  }
}
