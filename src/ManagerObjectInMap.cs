/*
 * Spawns map objects at a 2D point with z fixed at -1: art, artefacts, diamond boxes, worm
 * objects, pick or consumable cursor animations, explosion effects and no-dig icons.
 * AddExplodeAnimation reuses objects from the CacheGOManager found in Start when there is one, and
 * otherwise instantiates them from Resources. The no-dig flow shares countDigIcon, startTimer,
 * nextFire and lastNoDigIcon. AddNoDigIcon counts icons and starts the timer. CheckTimer or
 * CheckCountNoDigIcon shows the popup and calls StopHide on the last icon. CheckTimeEndPopUpShow
 * then hides both after 5 seconds and resets the counter and the timer flag.
 */
using UnityEngine;
using System.Collections;
using Fabric;

public class ManagerObjectInMap : Singleton<ManagerObjectInMap>
{
    public GameObject prefabItemArtefact;
    public GameObject prefabItemDiamondBox;
    /// <summary>
    /// Indexed by PlayerStat.SelectPick - 1, so pick 1 uses element 0 and the array needs an entry
    /// for every pick number.
    /// </summary>
    public GameObject[] prefabsPickCursor;
    public GameObject prefabNoDig;
    public Camera gameCamera;
    public GameObject prefabItemArt;
    /// <summary>
    /// Deadline set to Time.time + fireRate when the no-dig timer starts.
    /// </summary>
    private float nextFire;

    /// <summary>
    /// Set on the first no-dig icon after a reset and cleared only by CheckTimeEndPopUpShow, so
    /// later icons keep the first deadline.
    /// </summary>
    public bool startTimer;
    public float timeStart;
    /// <summary>
    /// Stays null when no object tagged CacheManager exists; AddExplodeAnimation then always
    /// instantiates fresh objects.
    /// </summary>
    private CacheGOManager cacheScript;
    private bool workNoDigPopUp = true;

	// Use this for initialization
	void Start () {

        // FindGameObjectWithTag returns null when nothing carries the tag, which is why the
        // component lookup is guarded.
        GameObject cacheObj = GameObject.FindGameObjectWithTag("CacheManager");
        if (cacheObj != null)
        {
            cacheScript = cacheObj.GetComponent<CacheGOManager>();
        }
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Seconds added to Time.time for nextFire; with Time.time 10 the deadline becomes 13.
    /// </summary>
    public float fireRate = 3f;
    /// <summary>
    /// Incremented on every AddNoDigIcon call, including repeats on an already marked tile, and
    /// reset to 0 after the popup or the 3-second count check.
    /// </summary>
    public int countDigIcon;
    /// <summary>
    /// Read without a null check by CheckTimer and the popup coroutines, so at least one icon must
    /// have been spawned before they run.
    /// </summary>
    public NoDigIcon lastNoDigIcon;
    /// <summary>
    /// Within this class it is only ever set to true, so CheckCountNoDigIcon shows its popup at
    /// most once.
    /// </summary>
    public bool isShowPopUpNoDig;

    public void AddArt(Vector2 position)
    {
        Instantiate(prefabItemArt, new Vector3(position.x, position.y, -1f), Quaternion.identity);
    }
    /// <summary>
    /// The tile's noDigIcon flag stops a second icon on the same tile, but the counter and the
    /// timer still react to every call.
    /// </summary>
    public void AddNoDigIcon(Vector2 position, InfiniteWorld.Tile tile)
    {
        countDigIcon++;
        if (!tile.noDigIcon)
        {
            // While the tutorial is unfinished, each newly placed icon advances it by one step.
            if (!Singleton<TutorialController>.Instance.isFinish)
            {
                Singleton<TutorialController>.Instance.NextStep();
            }
            GameObject digIcon = Instantiate(prefabNoDig, new Vector3(position.x, position.y, -1f), Quaternion.identity);
            tile.noDigIcon = true;
            // Passes the chunk's world quadrant and the tile index to the icon.
            digIcon.GetComponent<NoDigIcon>().Init(tile.Chank.WorldQuadrant, tile.Index);
            lastNoDigIcon = digIcon.GetComponent<NoDigIcon>();
            digIcon.GetComponent<NoDigIcon>().HideDelay();
        }
        // Only the first call after a reset starts the timer, for example at Time.time 10 nextFire
        // becomes 13, and later calls leave it unchanged.
        if (!startTimer)
        {
            nextFire = Time.time + fireRate;
            startTimer = true;
        }

    }
    /// <summary>
    /// Calls StopHide on the last icon, shows the no-dig popup, then leaves hiding and the reset to
    /// the 5-second coroutine.
    /// </summary>
    public void CheckTimer()
    {
        lastNoDigIcon.StopHide();
        Singleton<GUIManager>.Instance.ShowPopUpNoDig();
        StartCoroutine(CheckTimeEndPopUpShow());
    }
    /// <summary>
    /// After 5 seconds hides the last icon and the popup, then clears the count and startTimer so
    /// the next icon starts a new timer.
    /// </summary>
    IEnumerator CheckTimeEndPopUpShow()
    {
        yield return new WaitForSeconds(5);
        lastNoDigIcon.Hide();
        Singleton<GUIManager>.Instance.HidePopUpNoDig();
        workNoDigPopUp = true;
        countDigIcon = 0;
        startTimer = false;
    }
    /// <summary>
    /// After 3 seconds shows the popup only if at least 3 icons were added meanwhile and it was not
    /// shown before; the count is reset either way.
    /// </summary>
    IEnumerator CheckCountNoDigIcon()
    {
        yield return new WaitForSeconds(3);
        if (!isShowPopUpNoDig && countDigIcon >= 3)
        {
            isShowPopUpNoDig = true;
            lastNoDigIcon.StopHide();
            Singleton<GUIManager>.Instance.ShowPopUpNoDig();
            StartCoroutine(CheckTimeEndPopUpShow());
        }
        countDigIcon = 0;
    }
    /// <summary>
    /// A usable consumable wins over the pick: its cursor prefab is loaded by id, for example
    /// AnimationCursor/Consumable2, and offset by (0.6, 0.2) from the click.
    /// </summary>
    public void AddDigAnimation(Vector2 position)
    {
        if (GUIManager.testVersion)
        {
            Debug.Log("dig animation");
            Debug.Log("can use consumable: " + Singleton<UIConsumableManager>.Instance.CanUseConsumable());
        }
        if (Singleton<UIConsumableManager>.Instance.CanUseConsumable())
        {
            GameObject consumableAnimation = (GameObject)Instantiate(Resources.Load("AnimationCursor/Consumable" + Singleton<UIConsumableManager>.Instance.GetIDConsumable()), new Vector3(position.x + 0.6f, position.y + 0.2f, -1f), Quaternion.identity);
            if (consumableAnimation != null)
            {
                // Triggers the consumable's explosion only once the cursor object exists.
                Singleton<UIConsumableManager>.Instance.ConsumablesExplode();
                if (GUIManager.testVersion)
                {
                    Debug.Log("prefab loaded");
                }
            }
        }
        else
        {
            // SelectPick 2 picks prefabsPickCursor[1].
            GameObject pickAnimation = Instantiate(prefabsPickCursor[Singleton<PlayerStat>.Instance.SelectPick - 1],
                                                                        new Vector3(position.x, position.y, -1f), Quaternion.identity);
            tk2dSpriteAnimator animator = pickAnimation.GetComponent<tk2dSpriteAnimator>();
            // Subscribes the handler below so the cursor object destroys itself when its clip
            // completes.
            animator.AnimationCompleted += AnimationEventHandler;
        }
    }

    /// <summary>
    /// idConsumable 1 picks the mine destroy effect and any other id the generic one; either way an
    /// explode animation and a destroy effect are placed at the point, and the sound is played.
    /// </summary>
    public void AddExplodeAnimation(Vector2 position, int idConsumable)
    {
        if (GUIManager.testVersion)
        {
            Debug.Log("idConsumable: " + idConsumable);
        }
        GameObject explodeAnimation;
        string nameEffect = string.Empty;
        if (idConsumable == 1)
        {
            nameEffect = "Prefabs/Effects/DestroyEffectMine";
        }
        else
        {
            nameEffect = "Prefabs/Effects/DestroyEffect";
        }
        if (cacheScript != null)
        {
            explodeAnimation = cacheScript.GetGameObjectFromCache("ConsumableExplode");
            if (explodeAnimation == null)
            {
                explodeAnimation = (GameObject)Instantiate(Resources.Load("AnimationCursor/ConsumableExplode"), 
                                                            new Vector3(position.x, position.y, -1f), Quaternion.identity);
                // Activates a fresh instance in case the prefab is stored inactive, matching the
                // cache path, which only moves objects.
                if (!explodeAnimation.activeSelf)
                {
                    explodeAnimation.SetActive(true);
                }
            }
            else
            {
                explodeAnimation.transform.position = new Vector3(position.x, position.y, -1f);
            }
            // The cache key is the last path segment, so Prefabs/Effects/DestroyEffectMine is
            // looked up as DestroyEffectMine.
            GameObject destroyEffect = cacheScript.GetGameObjectFromCache(System.IO.Path.GetFileName(nameEffect));
            if (destroyEffect == null)
            {
                destroyEffect = (GameObject)Instantiate(Resources.Load(nameEffect), new Vector3(position.x, position.y, -1f), Quaternion.identity);
                if (!destroyEffect.activeSelf)
                {
                    destroyEffect.SetActive(true);
                }
            }
            else
            {
                destroyEffect.transform.position = new Vector3(position.x, position.y, -1f);
            }
        }
        else
        {
            explodeAnimation = (GameObject)Instantiate(Resources.Load("AnimationCursor/ConsumableExplode"), new Vector3(position.x, position.y, -1f), Quaternion.identity);
            GameObject destroyEffect = (GameObject)Instantiate(Resources.Load(nameEffect), new Vector3(position.x, position.y, -1f), Quaternion.identity);
            destroyEffect.SetActive(true);
        }
        // Searches the scene for the SoundManager on every explosion and passes the consumable id
        // on for the sound choice.
        FindObjectOfType<SoundManager>().OnExplosionSound(idConsumable);
    }
    public void AddWormObject(Vector2 position, int typeObject)
    {
        GameObject wormObject = (GameObject)Instantiate(Resources.Load("Prefabs/WormObject"), new Vector3(position.x, position.y, -1f), Quaternion.identity);
    }
    /// <summary>
    /// Destroys the whole cursor object, not just the animator component.
    /// </summary>
    void AnimationEventHandler(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        Destroy(animator.gameObject);
    }
    public void AddArtefactGame(Vector2 position, int idType)
    {
        GameObject item = Instantiate(prefabItemArtefact, new Vector3(position.x, position.y, -1f), Quaternion.identity);
        // The sprite is chosen by name, so idType 3 needs a sprite named art_1_tail3 in the
        // collection.
        item.GetComponent<tk2dSprite>().spriteId = InfiniteWorld.StaticData.CollectionData.GetSpriteIdByName(string.Format("art_1_tail{0}", idType));
			item.GetComponent<ArtefactItem>().idType = idType;
        //ТЗ #21022 Событие: находит сокровище (Темная шахта)
        FindObjectOfType<SoundManager>().OnFindTreasure();
    }
    public void AddDiamondBox(Vector2 position, int countDiamond, int idChank, int idTile, int zPos)
    {
        GameObject item = Instantiate(prefabItemDiamondBox, new Vector3(position.x, position.y, -1f), Quaternion.identity);
        // The chunk id, tile id and z position are handed to the box.
        item.GetComponent<DiamondBoxItem>().Init(countDiamond, idChank, idTile, zPos);
        //ТЗ #21022 Событие: находит сокровище (Темная шахта)
        FindObjectOfType<SoundManager>().OnFindTreasure();
    }
    public void AddDiamond(Vector2 position, int countDiamond)
    {
        GameObject item = Instantiate(prefabItemDiamondBox, new Vector3(position.x, position.y, -1f), Quaternion.identity);
        // Uses the same box prefab but sets it up through InitHideBox with only the diamond count.
        item.GetComponent<DiamondBoxItem>().InitHideBox(countDiamond);
    }
    public void AddArtefactUI(Vector2 position, int idType)
    {
    }
}
