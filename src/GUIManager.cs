/*
 * Drives the game's NGUI screens: most Show and Hide methods pair a window tween or
 * UIShowHideWindows call with BlurScreen, which turns the blur camera on or off and, during a
 * game, redirects the game camera and disables its input. Moves between main menu, level select
 * and the game run as chains of iTween camera fades whose oncomplete callbacks are named by
 * string, so those private methods must keep their names. Progress events are kept as a comma list
 * in PlayerPrefs and announced in a typed-out popup. VK and Facebook logins save vk_user or
 * fb_user in PlayerPrefs, and the social methods check these keys to pick one network; friend
 * records come from the socket server into PlayerStat.friends and get names and avatars from that
 * network. It also switches to the additively loaded clicker scene for dungeons and rolls dungeon
 * offers as tiles are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.calroRix.VkUnityPlugin;
using Facebook.Unity;
using game.battle;
using InfiniteWorld;
using MiniJSON;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Other code reaches this class through Singleton&lt;GUIManager&gt;.Instance, as
/// OnVKCallbackGotFriends does.
/// </summary>
public class GUIManager : Singleton<GUIManager>
{
    /// <summary>
    /// Static flag that turns on the Debug.Log diagnostics guarded throughout this class; in the
    /// shown code it gates only logging.
    /// </summary>
    [Tooltip("клиент для тестовой версии?")]
    public static bool testVersion = false;

    private static bool deleted;

    public GameObject UIRoot;

    /// <summary>
    /// Each member's integer value is stored in PlayerPrefs "eventMap", used as an index into
    /// eventsMap and turned into the "book_item{value+1}_title" localization key, so inserting or
    /// reordering members changes the meaning of saved data.
    /// </summary>
    public enum EventLogType
    {
        FirstOpen, MenuOpen, OpenMarket, OpenMail, OpenHall, OpenTop, LevelUp, OpenMap, DestroyBlock, OpenDiamont, OpenMine150Blocks, OpenMine, AddArtifact, AddRelict
    }

    /// <summary>
    /// Holds a PauseType value as an int; ShowVideo sets it to PauseType.Ads, and HideScreenStore
    /// treats any value above 0 as pending, resets it to PauseType.None and lifts socket ping
    /// immunity.
    /// </summary>
    [HideInInspector]
    public int pauseType = 0;

    [HideInInspector]
    public GameBalance gameBalance;

    /// <summary>
    /// Set only through SetConsumableManager; it stays null until some caller registers one.
    /// </summary>
    private BombManager consumableManager;
    private CacheGOManager cacheGOManager;

    public UIAtlas atlasBrightness;
    public UIAtlas atlasNormal;
    public GameObject buttonDayBonus;
    public GameObject buttonNewUserBonus;
    public GameObject screenSpecialWork;
    public GameObject screenBonusNewUser;
    public GameObject screenEncyclopedia;
    public GameObject screenMinerLog;
    public GameObject buttonMiniMap;
    public GameObject screenMine;
    public GameObject screenStore;
    public GameObject screenHall;
    public GameObject screenTop;
    public GameObject screenMailAndFriens;
    public GameObject screenMiniMap;
    public GameObject screenDayBonus;
    public GameObject screenInviteFriends;
    public GameObject screenSettings;
    public GameObject screenAut;
    public GameObject screenMainMenu;
    public GameObject screenLevelUp;
    public RenderTexture renderTextureBlur;
    public Camera blurCamera;
    public Camera blurCameraBgM;
    public UITexture uiTextureBlur;
    public UITexture uiTextureBlurBgM;
    public GameObject screenWindowsLoading;
    public GameObject windowsLevelFont;
    public Camera blurCameraGame;
    public UITexture avaTexture;
    public UIPlayTween windowsFriends;
    public UIPlayTween windowsUserInfo;
    public UIPlayTween windowsTopTween;
    public UISprite spriteArtifactMapSelect;
    public UILabel labelArticatMapCount;
    public UISprite spriteArtifactMinimap;
    public UILabel labelArticatMinimap;
    public UILabel diamondsLabel;
    public CountDownTimer countDownTimerLeftLevel;
    public CountDownTimer countDownTimerLeftLevelGame;
    public CountDownTimer countDownTimerLeftAddTurn;
    public UIItemArtefactHall uiItemArtefactHall;
    public UIPlayTween panelMoves;
    public UISprite buttonPick;
    public UISlider progressBarLevel;
    public GameObject itemPrefabFriend;
    public GameObject itemPrefabInviteFriend;
    public GameObject parentItemsFriends;
    public GameObject parentInviteItemsFriends;
    public GameObject prefabText;
    public GameObject[] itemsPickStore;
    public GameObject[] itemsMovesStore;
    public GameObject[] itemsBuffStore;
    public GameObject[] itemsConsumable;
    public GameObject screenLoading;
    public UISlider progressBarLoading;
    public GameObject AchievementPopUp;
    public GameObject reconnectionWindow;
    public UISprite uiSprite;
    public AnimationCurve fadeCurve;
    public float fadeTime = 1.0f;
    /// <summary>
    /// Currently shown fraction of the level bar; each tween in UpdateProgressBarLevel starts from
    /// it, and ChangeVisibleScore updates it on every step.
    /// </summary>
    public float visibleProgressBarLevel = 0.0f;
    public float visibleProgressBarLoding = 0.0f;
    public int mapId = 1;
    public string adsUnityId = "YOUR_UNITY_ADS_GAME_ID";
    public GameObject endPositionMoveDiamond;
    public GameObject endPositionMoveArtefact;
    public UIPlayTween uiPlayTweenNoDigPopUp;
    /// <summary>
    /// Interval in seconds between the GetGameState requests made by UpdateStatisticMap.
    /// </summary>
    public float frequencyUpdateStatistic;
    public UISprite buttonPickFriendInfo;
    public DiamondAddAnimation diamondAddAnimationStore;
    public GameObject buttonShowMoveStore;
    public GameObject buttonPickIcon;
    /// <summary>
    /// Number of level-up windows still waiting to be shown; ShowScreenLevelUp opens a window only
    /// when it is 0, and HideScreenLevelUp counts it down.
    /// </summary>
    public int countShowLevelUp;
    /// <summary>
    /// Set when a store screen was opened over the mine screen, so HideScreenStore reopens the mine
    /// instead of removing the blur.
    /// </summary>
    private bool storeExitToMine = false;
    /// <summary>
    /// Tells EndFadeFinishLoding whether the fade-and-load chain is leaving a game for level select
    /// (true) or entering a game (false).
    /// </summary>
    private bool isReturnGameToMenu = false;
    /// <summary>
    /// Indexed by EventLogType value; each label's parent object is activated once that event has
    /// been recorded.
    /// </summary>
    public UILabel[] eventsMap;
    public GameObject newEventWindow;
    public GoogleAnalyticsV4 analyticsObj;
    public bool adsTestMode;
    /// <summary>
    /// Unity Ads placement id checked by VideoIsReady and ShowVideo and passed to
    /// Advertisement.Show.
    /// </summary>
    private string zoneReward = "mineW";
    public GameObject windowNewVersion;
    public GameObject windowTechWorks;
    public GameObject windowOtherDeviceConnected;
    public GameObject windowChoiceProgress;
    /// <summary>
    /// Raised by ShowScreenStoreMoves and lowered by Update when secondWait runs out, so it stays
    /// true for about one second after the moves tab opens.
    /// </summary>
    public bool openedStore = false;
    public GameObject screenTaskUser;
    /// <summary>
    /// Countdown for openedStore; it is reset to 1 only when it expires, so reopening the tab
    /// during a countdown continues from the remaining time.
    /// </summary>
    private float secondWait = 1.0f;
    public UIToggledObjects notificationToggled;
    /// <summary>
    /// Loaded in Start from PlayerPrefs "notification", where "TRUE" means enabled, and flipped by
    /// SetNotification.
    /// </summary>
    public bool notificationEnabled = true;
    /// <summary>
    /// Makes the first SetNotification call only align the toggle's visuals with the saved setting
    /// instead of flipping it.
    /// </summary>
    private bool notificationSettingsFirstOpen = true;
    public UITexture minimapTexture;
    public string balanceParamLimitGifts;

    /// <summary>
    /// Reads the saved comma list of event ids and activates the parent of the matching eventsMap
    /// label for each. Empty entries are dropped, which absorbs the leading comma AddEvent writes;
    /// a non-numeric entry makes int.Parse throw, and an id at or beyond eventsMap.Length is out of
    /// range. It only activates, so labels shown earlier stay shown.
    /// </summary>
    public void LoadEventMaps()
    {
        if (PlayerPrefs.HasKey("eventMap"))
        {
            foreach (int id in PlayerPrefs.GetString("eventMap", String.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
            {
                eventsMap[id].transform.parent.gameObject.SetActive(true);
            }                
        }
    }

    /// <summary>
    /// Records an event only once: if its id is already in the saved list nothing happens, so calls
    /// repeated on every menu open announce only the first time. A new id is appended, saved,
    /// reflected in the map labels and announced through ShowNewEventMessage.
    /// </summary>
    public void AddEvent(EventLogType id)
    {
        var eventMaps = PlayerPrefs.GetString("eventMap", String.Empty);
        if (testVersion)
        {
            Debug.Log("load eventMap: " + eventMaps);
        }

        var newEventMaps = eventMaps.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

        var index = newEventMaps.FindIndex(x => x == (int) id);
        if (index < 0)
        {
            newEventMaps.Add((int)id);

            // The empty seed makes the string start with a comma; with ",0" saved and OpenMail (3)
            // added, the list is [0, 3] and the string ",0,3".
            eventMaps = newEventMaps.Aggregate(String.Empty, (x, y) => x + "," + y);
            if (testVersion)
            {
                Debug.Log("save eventMap: " + eventMaps);
            }

            PlayerPrefs.SetString("eventMap", eventMaps);

            LoadEventMaps();

            // The title is the localized "event_title" text followed by the item title whose key
            // number is one more than the id; OpenMail (3) uses "book_item4_title".
            ShowNewEventMessage((int)id, Localization.Get("event_title") + Localization.Get("book_item" + ((int) id + 1) + "_title"));
        }
    }

    /// <summary>
    /// Shows one announcement at a time: while the window is visible, the call retries itself every
    /// 4 s until it is free. Its button opens the miner log on this event's tab. The text is typed
    /// in over 2 s, and after 4 s the "ShowFadeIn" clip plays and the window is hidden once the
    /// clip's length has passed.
    /// </summary>
    void ShowNewEventMessage(int id, string value)
    {        
        if (newEventWindow.activeSelf)
        {
            StartCoroutine(DoAfterTime(4.0f, () =>
            {                
                ShowNewEventMessage(id, value);
            }));
            return;
        }
        newEventWindow.SetActive(true);

        UIButton button = newEventWindow.GetComponentInChildren<UIButton>();

        // Clearing first drops the previous announcement's handler, so a click opens only the
        // current event's tab.
        button.onClick.Clear();
        button.onClick.Add(new EventDelegate(() =>
        {
            screenMinerLog.GetComponent<UIShowHideWindows>().Show();
            eventsMap[id].GetComponentInParent<UIToggle>().value = true;
            eventsMap[id].GetComponentInParent<UIGrid>().Reposition();                       
        }));

        UILabel label = newEventWindow.GetComponentInChildren<UILabel>();

        label.text = String.Empty;
        // Character i is appended after 2.0 / length * i seconds; a 10-character title gets one
        // character every 0.2 s, the last at 1.8 s. An empty title schedules nothing and never
        // divides.
        for (int i = 0; i < value.Length; i++)
        {
            // The copy is needed because every lambda would otherwise capture the one shared loop
            // variable and read its final value.
            int helpI = i;
            StartCoroutine(DoAfterTime(2.0f / value.Length * i, () =>
            {
                label.text += value[helpI];                
            }));
        }

        StartCoroutine(DoAfterTime(4.0f, () =>
        {
            var animationClip = newEventWindow.GetComponent<Animation>().GetClip("ShowFadeIn");
            newEventWindow.GetComponent<Animation>().Play(animationClip.name);

            StartCoroutine(DoAfterTime(animationClip.length, () =>
            {
                newEventWindow.SetActive(false);
            }));
        }));
    }

    public void ShowPopUpNoDig()
    {
        uiPlayTweenNoDigPopUp.Play(true);
    }

    public void HidePopUpNoDig()
    {
        uiPlayTweenNoDigPopUp.Play(false);
    }
    public void FadeWindowsFriends(bool value)
    {
        windowsFriends.Play(value);
    }

    /// <summary>
    /// true moves screenTop's parent and all descendants of screenTop to the "UI" layer, false to
    /// "UIBlur"; screenTop's own layer is not touched.
    /// </summary>
    public void FadeWindowsTop(bool value)
    {
        screenTop.transform.parent.gameObject.layer = LayerMask.NameToLayer(value ? "UI" : "UIBlur");
        ChangeLayersRecursively(screenTop.transform, value ? "UI" : "UIBlur");
    }

    /// <summary>
    /// Walks every descendant depth first and sets it to the named layer; trans itself is not
    /// changed, which is why callers set the parent's layer separately.
    /// </summary>
    public static void ChangeLayersRecursively(Transform trans, string name)
    {
        foreach (Transform child in trans)
        {
            child.gameObject.layer = LayerMask.NameToLayer(name);
            ChangeLayersRecursively(child, name);
        }
    }

    public void OutFadeWindowsFriends()
    {
        windowsFriends.Play(false);
    }

    void FadeTest()
    {
        uiSprite.FadeOut(fadeTime, fadeCurve, null);
    }

    void OnFadeFinish()
    {

    }

	// Update is called once per frame
	public void Update()
	{
        // Escape leaves a running game for level select; outside a game it quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
            {
                ReturnScreenSelectLevel();
            }
            else
            {
                Application.Quit();
            }            
        }

	    // The rest only runs the one-second countdown that lowers openedStore.
	    if (!openedStore) {
	        return;
	    }

        secondWait -= Time.deltaTime;
        if (secondWait < 0) {
            openedStore = false;
            secondWait = 1f;
        }
	}

    /// <summary>
    /// Consumes PlayerStat.DayBonus, so the button is activated once each time that flag is raised.
    /// </summary>
    public void ShowButtonDayBonus()
    {
        if (Singleton<PlayerStat>.Instance.DayBonus == true)
        {
            buttonDayBonus.SetActive(true);
            Singleton<PlayerStat>.Instance.DayBonus = false;
        }
    }

    /// <summary>
    /// NewUserBonus is not cleared here, so every call made while it is true shows the button
    /// again.
    /// </summary>
    public void ShowButtonNewUserBonus()
    {
        if (Singleton<PlayerStat>.Instance.NewUserBonus == true)
        {
            buttonNewUserBonus.SetActive(true);
            buttonNewUserBonus.GetComponent<UIButtonNewUserBonus>().Show();            
        }        
    }

	// Use this for initialization
	public void Start ()
	{   
        // Keeps the device screen from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // CameraFadeAdd creates the full-screen fade overlay; fading it to 0 over one unscaled
        // second then calls EndFadeStart by name, which shows the main menu and tutorial windows
        // and removes the overlay.
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 1.0f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeStart"));

        LoadEventMaps();
        // Only an exact "TRUE" counts as enabled; without the key the field keeps its default of
        // true.
        if (PlayerPrefs.HasKey("notification"))
            notificationEnabled = PlayerPrefs.GetString("notification") == "TRUE";

        // Stays null when no object is tagged CacheManager, and GetCacheGOManager then returns
        // null.
        GameObject cmObj = GameObject.FindGameObjectWithTag("CacheManager");
        if (cmObj != null) {
            cacheGOManager = cmObj.GetComponent<CacheGOManager>();
        }
        // Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("startgame");
        }

        // Loads the clicker scene, build index 2, alongside the current one; LoadClicker, hooked
        // in OnEnable, picks up its camera and battle manager when it arrives.
        SceneManager.LoadScene(2, LoadSceneMode.Additive);
        
    }

    /// <summary>
    /// Paired with OnDisable so the sceneLoaded handler does not stay registered on a disabled or
    /// destroyed manager.
    /// </summary>
    void OnEnable()
    {
        SceneManager.sceneLoaded += LoadClicker;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= LoadClicker;
    }

    GameObject cameraClicker;
    BattleCliker2Manager battleClickerManager;

    /// <summary>
    /// Runs on every scene load but ignores its arguments and inspects the scene at the last index.
    /// If that is build index 2, it keeps the root "MainCameraClicker", deactivated until
    /// StartDungeon, and the BattleCliker2Manager on the root named "Battle Manager" tagged
    /// GameController. For any other scene the cached references keep their earlier values.
    /// </summary>
    public void LoadClicker(Scene newScene, LoadSceneMode mode)
    {
        Debug.Log("LoadClicker handler");
        Scene currnetScene = SceneManager.GetSceneAt(SceneManager.sceneCount-1);
        if(currnetScene.buildIndex == 2)
        {
            GameObject[] objs = currnetScene.GetRootGameObjects();
            foreach(GameObject go in objs)
            {
                if(go.name == "MainCameraClicker")
                {
                    cameraClicker = go;
                    go.SetActive(false);
                }
                else if(go.name == "Battle Manager" && go.tag =="GameController")
                {
                    battleClickerManager = go.GetComponent<BattleCliker2Manager>();
                }
            }
        }

        if (cameraClicker != null)
        {
            Debug.Log("camera finded");
        }
    }

    /// <summary>
    /// Switches from the map to the dungeon view only when all four references exist: both blur
    /// cameras and the NGUI root go off, and the clicker camera comes on with the dungeon music.
    /// Otherwise it does nothing.
    /// </summary>
    public void StartDungeon()
    {
        if (blurCamera != null && blurCameraGame != null && cameraClicker != null && UIRoot != null)
        {
            blurCamera.gameObject.SetActive(false);
            blurCameraGame.gameObject.SetActive(false);
            UIRoot.SetActive(false);
            cameraClicker.SetActive(true);
            GameObject.FindObjectOfType<SoundManager>().PlayDungeonTheme();
        }
    }

    /// <summary>
    /// Sets dungeonModeOn, which suspends the dungeon rolls in AmountTile, and hands every
    /// parameter to the clicker battle manager; this happens even if the parameterless StartDungeon
    /// skipped the view switch, and it needs LoadClicker to have found the manager.
    /// </summary>
    public void StartDungeon(int dungeonLevel, float dungeonDuration, float dungeonDeltaTime, int dungeonRewardCrystals, int dungeonRewardItemType, int dungeonRewardItemId, int dungeonRewardItemCount, int payment, List<int> listMonsters, List<IWave> listWaves)
    {
        StartDungeon();
        dungeonModeOn = true;
        battleClickerManager.StartDungeon(dungeonLevel, dungeonDuration, dungeonDeltaTime, dungeonRewardCrystals, dungeonRewardItemType, dungeonRewardItemId, dungeonRewardItemCount, payment, listMonsters, listWaves);
        
    }

    /// <summary>
    /// Restores the game camera, UI root and map ambience but leaves blurCamera inactive until the
    /// next BlurScreen(true). dungeonModeOn is cleared even when the view switch was skipped.
    /// </summary>
    public void StopDungeon()
    {
        if (blurCamera != null && blurCameraGame != null && cameraClicker != null && UIRoot != null)
        {
            blurCameraGame.gameObject.SetActive(true);
            UIRoot.SetActive(true);
            cameraClicker.SetActive(false);
            GameObject.FindObjectOfType<SoundManager>().PlayMapAmbient();
        }
        dungeonModeOn = false;
    }

    /// <summary>
    /// The constructor argument is only capacity: the list stays empty until AmountTile's first
    /// counted call adds four zero slots, one per tile level 1 to 4.
    /// </summary>
    private List<float> destroyedTilesForLayer = new List<float>(4);
    private bool dungeonModeOn = false;

    /// <summary>
    /// Each destroyed tile of level 1 to 4 adds 0.3 to that level's counter, then compares the
    /// counter with a random integer from (5 - level) * 10 to 99, since the int overload of
    /// Random.Range excludes 100. Once the counter is higher, it resets to 0 and a dungeon request
    /// for that level is queued on the socket. A level 4 tile can trigger after 34 tiles (10.2 &gt;
    /// 10), a level 1 tile not before 134 (40.2 &gt; 40). Level 0, levels above 4 and every tile
    /// during a dungeon are ignored.
    /// </summary>
    public void AmountTile(int tileLevel)
    {
        if (tileLevel == 0)
        {
            return;
        }

        if (destroyedTilesForLayer.Count == 0)
        {
            for(int i = 0; i < 4; i++)
            {
                destroyedTilesForLayer.Add(0);
            }
        }

        if (!dungeonModeOn && tileLevel - 1 < destroyedTilesForLayer.Count)
        {
            destroyedTilesForLayer[tileLevel - 1] += 0.3f;
            float rand = UnityEngine.Random.Range((5 - tileLevel) * 10, 100);
            if (rand < destroyedTilesForLayer[tileLevel - 1])
            {
                destroyedTilesForLayer[tileLevel - 1] = 0;
                Singleton<SocketScript>.Instance.myTCP.addItemToQueue(new Message(new DungeonManager().GetDungeonParam(tileLevel - 1)));
                Singleton<SocketScript>.Instance.SocketResponse();
            }
        }
    }

    /// <summary>
    /// iTween completion callback from Start, called by its string name.
    /// </summary>
    private void EndFadeStart()
    {
        Singleton<ShowHideiTweenMainMenu>.Instance.ShowWindows();
        Singleton<TutorialController>.Instance.ShowWindows();
        EndFadeDestoy();
    }

    public void SelectPickIconFriendInfo(int id)
    {
        buttonPickFriendInfo.spriteName = "pick" + id;
    }

    public void SelectPickIcon(int id)
    {
        buttonPick.spriteName = "pick" + id;
    }    

    /// <summary>
    /// Helper coroutine used for every delay here; WaitForSeconds follows Time.timeScale, so these
    /// delays do not advance while the time scale is 0.
    /// </summary>
    public IEnumerator DoAfterTime(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();        
    }

    /// <summary>
    /// Sets the icon ("ach_" + id) and the reward text at once, the level label 1.5 s later, and
    /// hides the popup 5 s after the call. An earlier call's timers are not cancelled, so a second
    /// popup within 5 s is hidden by the first call's timer.
    /// </summary>
    public void ShowAchievementPopUp(long id, long lvl, long diamonds)
    {
        AchievementPopUp.GetComponent<AchivmentPopup>().Icon.spriteName = "ach_" + id;
        AchievementPopUp.GetComponent<AchivmentPopup>().Cristals.text = "+" + diamonds;
        AchievementPopUp.SetActive(true);
        StartCoroutine(DoAfterTime(1.5f, () => AchievementPopUp.GetComponent<AchivmentPopup>().Level.text = lvl.ToString()));
        StartCoroutine(DoAfterTime(5, () => AchievementPopUp.SetActive(false)));
    }

    /// <summary>
    /// Marks each store pick item whose id matches as bought with the given timer; with select true
    /// it also becomes the current pick icon and its toggle is switched on.
    /// </summary>
    public void SelectPick(int id, int time, bool select)
    {
        foreach (var item in itemsPickStore)
        {            
            if (item.GetComponent<UIItemPickStore>().id == id)
            {   
                item.GetComponent<UIItemPickStore>().IsBuy = true;
                item.GetComponent<UIItemPickStore>().countDownTimer.MyTimer = time;
                if (select)
                {
                    SelectPickIcon(id);
                    item.GetComponent<UIToggle>().value = true;
                }
            }            
        }
    }

    /// <summary>
    /// The matched buff item is marked bought with its timer, and its BoxCollider is disabled so
    /// NGUI stops sending it clicks.
    /// </summary>
    public void BuyBuff(int id, int time)
    {
        foreach (var item in itemsBuffStore)
        {

            if (item.GetComponent<UIItemBuffStore>().id == id)
            {
                item.GetComponent<UIItemBuffStore>().IsBuy = true;
                item.GetComponent<UIItemBuffStore>().countDownTimer.MyTimer = time;
                item.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets the count on items with a matching id; the UIConsumableManager refresh sits inside the
    /// loop and runs once for every item in itemsConsumable, matched or not.
    /// </summary>
    public void BuyConsumable(int id, int count)
    {
        foreach (var item in itemsConsumable)
        {
            if (item.GetComponent<UIItemConsumableStore>().id == id)
            {
                item.GetComponent<UIItemConsumableStore>().countConsumable = count;
            }

            // Обновление состояния бомб по нажатию покупки
            Singleton<UIConsumableManager>.Instance.UpdateState();
        }
    }

    /// <summary>
    /// While the panel is inactive in the hierarchy the request is only stored in
    /// UITurnPanel.enabledIsShow; otherwise the panel plays forward only when it is not already
    /// shown.
    /// </summary>
    public void ShowPanelMovesAdd()
    {        
        if (panelMoves.gameObject.activeInHierarchy == false)
        {
            panelMoves.GetComponent<UITurnPanel>().enabledIsShow = true;
            return;
        }
        
        if(panelMoves.GetComponent<UITurnPanel>().isShowPanel == false)
            panelMoves.Play(true);                            
    }

    /// <summary>
    /// Same pattern as ShowPanelMovesAdd, but the backwards play does not check isShowPanel.
    /// </summary>
    public void HidePanelMovesAdd()
    {
        if (panelMoves.gameObject.activeInHierarchy == false)
        {
            panelMoves.GetComponent<UITurnPanel>().enabledIsShow = false;
            return;
        }
        panelMoves.Play(false);
    }

    /// <summary>
    /// The bar shows exp as a fraction of (level + 1) * 15; at level 2 with 27 exp that is 27 / 45
    /// = 0.6. It moves there from its current shown value over 0.3 unscaled seconds, with iTween
    /// calling ChangeVisibleScore by name on each step. Nothing is clamped here, so exp above the
    /// threshold gives a target above 1.
    /// </summary>
    public void UpdateProgressBarLevel(int exp, int level)
    {
        var levelProgress = exp/((level + 1) * 15.0f);
        var args = new Hashtable();
        args.Add("from", visibleProgressBarLevel);
        args.Add("to", levelProgress);
        args.Add("onupdate", "ChangeVisibleScore");
        args.Add("ignoretimescale", true);
        args.Add("time", 0.3f);
        iTween.ValueTo(gameObject, args);        
    }

    /// <summary>
    /// Called by name from iTween's "onupdate", so the name must stay.
    /// </summary>
    void ChangeVisibleScore(float i)
    {
        visibleProgressBarLevel = i;
        progressBarLevel.value = visibleProgressBarLevel;
    }
    
    /// <summary>
    /// A positive count shows the artefact sprite with fully opaque labels; zero or less shows
    /// "no_art" with labels at 0.8 alpha. Only the map-select sprite is resized with
    /// MakePixelPerfect.
    /// </summary>
    public void UpdateArtefactIconSelectMap(int count)
    {
        if (count > 0)
        {
            spriteArtifactMapSelect.spriteName = "art_1";
            spriteArtifactMinimap.spriteName = "art_1";            
            labelArticatMapCount.alpha = 1.0f;
            labelArticatMinimap.alpha = 1.0f;
        }
        else
        {
            spriteArtifactMapSelect.spriteName = "no_art";
            spriteArtifactMinimap.spriteName = "no_art";            
            labelArticatMapCount.alpha = 0.8f;
            labelArticatMinimap.alpha = 0.8f;
        }
        spriteArtifactMapSelect.MakePixelPerfect();
    }    

    /// <summary>
    /// Does nothing until the socket is ready. Then it restores any saved social login, swaps the
    /// main menu for level select, offers pending bonuses and starts the game-state poll. FirstOpen
    /// is announced only on the first call ever; MenuOpen is added a second later, so its popup
    /// waits in ShowNewEventMessage's 4 s retry while the first is on screen.
    /// </summary>
    public void PlayMainMenu()
    {
        if (Singleton<SocketScript>.Instance.myTCP.socketReady)
        {
            CheckSocialInit();
            Singleton<ShowHideiTweenMainMenu>.Instance.HideWindows();
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.ShowWindows();
            Singleton<ShowHideiTweenPanelSelectLevel>.Instance.ShowWindows();
            ShowButtonDayBonus();
            ShowButtonNewUserBonus();
            // Started by name so that StopCoroutine("UpdateStatisticMap") in HideScreenSelectLevel
            // and ReturnScreenSelectLevel can stop it.
            StartCoroutine("UpdateStatisticMap");

            AddEvent(EventLogType.FirstOpen);

            StartCoroutine(DoAfterTime(1, () => AddEvent(EventLogType.MenuOpen)));
        }        
    }

    /// <summary>
    /// Fades the overlay away over 0.3 s, ending in EndFadeDestoy, while the level select windows
    /// are shown.
    /// </summary>
    private void EndFade()
    {
        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeDestoy"));
        Singleton<ShowHideiTweenMenuSelectLevel>.Instance.ShowWindows();
        Singleton<ShowHideiTweenPanelSelectLevel>.Instance.ShowWindows();
    }

    /// <summary>
    /// Removes the overlay created by iTween.CameraFadeAdd; several fade chains end here.
    /// </summary>
    private void EndFadeDestoy()
    {
        iTween.CameraFadeDestroy();
    }

    /// <summary>
    /// Unlike the URL overload, this one does not set CloseAction, so the action an earlier call
    /// stored stays in place.
    /// </summary>
    public void ShowWindowsUserInfo(Texture2D imageAvatar, string nameUser, int levelUser, string udid)
    {
        FadeWindowsFriends(true);

        windowsUserInfo.Play(true);
        windowsUserInfo.GetComponent<UIWindowsUserInfo>().SetDataWindows(imageAvatar, levelUser, nameUser, udid);
    }

    public void ShowWindowsUserInfo(string urlImageAvatar, string nameUser, int levelUser, string udid)
    {
        FadeWindowsFriends(true);
        windowsUserInfo.Play(true);
        windowsUserInfo.GetComponent<UIWindowsUserInfo>().SetDataWindows(urlImageAvatar, levelUser, nameUser, udid);
        windowsUserInfo.GetComponent<UIWindowsUserInfo>().CloseAction = () => FadeWindowsFriends(false);
    }

    /// <summary>
    /// Asks the server for this one user and opens the info window from the reply: pick icon and
    /// level come from the server record when one arrives, else the passed level is used. The
    /// handler clears OnResponseFriends after one use, and assigning it replaces any handler still
    /// waiting. Closing the window restores the top screen's layers.
    /// </summary>
    public void ShowWindowsUserInfoInTop(string urlImageAvatar, string nameUser, int levelUser, string udid)
    {
        FadeWindowsTop(true);
        Singleton<SocketScript>.Instance.GetFriend(new[] { udid });
        Singleton<SocketScript>.Instance.OnResponseFriends = (list) =>
        {
            int forSetLevel = levelUser;
            FriendData f = list.FirstOrDefault();
            if (f != null)
            {
                SelectPickIconFriendInfo(f._currentPick);
                forSetLevel = f._level;
            }

            windowsUserInfo.Play(true);
            windowsUserInfo.GetComponent<UIWindowsUserInfo>().SetDataWindows(urlImageAvatar, forSetLevel, nameUser, udid);
            windowsUserInfo.GetComponent<UIWindowsUserInfo>().CloseAction = () => FadeWindowsTop(false);

            Singleton<SocketScript>.Instance.OnResponseFriends = null;
        };

    }

    /// <summary>
    /// Needs a VK session or an initialised, logged-in Facebook session; without one the login
    /// screen opens instead.
    /// </summary>
    public void ShowScreenTop()
    {
        if ((VkApi.VkApiInstance.IsUserLoggedIn == true) || (FB.IsInitialized && FB.IsLoggedIn))
        {
            if (testVersion == true)
            {
                Debug.Log("open ScreenTop");
            }
            BlurScreen(true);
            screenTop.GetComponent<UIPlayTween>().Play(true);
            AddEvent(EventLogType.OpenTop);

            #region Отправка аналитики в гугл
            if (analyticsObj != null)
            {
                analyticsObj.LogScreen("screentop");
            }
            #endregion
        }
        else
        {
            ShowScreenAut();
        }
    }

    /// <summary>
    /// The hall has one tween and the tab toggle picks the page: "Tab 1" for achievements, "Tab 2"
    /// for artifacts and "Tab 3" for relics, matching the analytics screen names these methods log.
    /// </summary>
    public void ShowScreenHallArtifacts()
    {
        BlurScreen(true);
        screenHall.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenHall.transform, "Tab 2").GetComponent<UIToggle>().value = true;

        AddEvent(EventLogType.OpenHall);

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("artifacts");
        }
        
        #endregion
    }

    /// <summary>
    /// Opens the artifacts tab for another player: the UserId on the hall's parent is set to that
    /// player, and the user info window's layers are switched instead of blurring. HideScreenHall
    /// sets userId back to null.
    /// </summary>
    public void ShowScreenHallFriends(string userId)
    {
        screenHall.GetComponentInParent<UserId>().userId = userId;
        FadeUserInfo(true);
        screenHall.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenHall.transform, "Tab 2").GetComponent<UIToggle>().value = true;
    }

    /// <summary>
    /// Same layer switch as FadeWindowsTop, applied to the user info window.
    /// </summary>
    public void FadeUserInfo(bool value)
    {
        windowsUserInfo.transform.parent.gameObject.layer = 
            LayerMask.NameToLayer(value ? "UI" : "UIBlur");

        ChangeLayersRecursively(windowsUserInfo.transform, value ? "UI" : "UIBlur");
    }

    public void ShowScreenHallAchievements()
    {
        BlurScreen(true);
        screenHall.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenHall.transform, "Tab 1").GetComponent<UIToggle>().value = true;

        AddEvent(EventLogType.OpenHall);

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("achievements");
        }
        #endregion
    }

    public void ShowScreenHallRelics()
    {
        BlurScreen(true);
        screenHall.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenHall.transform, "Tab 3").GetComponent<UIToggle>().value = true;

        AddEvent(EventLogType.OpenHall);

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("relics");
        }
        #endregion
    }

    /// <summary>
    /// If the mini-map screen is active, the blur stays and the mini-map tween plays backwards;
    /// otherwise the blur is removed.
    /// </summary>
    public void HideScreenTop()
    {
        if(screenMiniMap.activeSelf == false)
        {
            BlurScreen(false);
        } else {                                                    
            screenMiniMap.GetComponent<UIPlayTween>().Play(false);            
        }

        screenTop.GetComponent<UIPlayTween>().Play(false);        
    }

    /// <summary>
    /// When the user info window is active, only its layers are restored, matching
    /// ShowScreenHallFriends, and the blur is left on; otherwise the same mini-map rule as
    /// HideScreenTop applies.
    /// </summary>
    public void HideScreenHall()
    {
        if (windowsUserInfo.isActiveAndEnabled)
        {
            FadeUserInfo(false);
            screenHall.GetComponent<UIPlayTween>().Play(false);
            screenHall.GetComponentInParent<UserId>().userId = null;
        }
        else
        {
            if (screenMiniMap.activeSelf == false)
            {
                BlurScreen(false);
            }
            else
            {
                screenMiniMap.GetComponent<UIPlayTween>().Play(false);
            }

            screenHall.GetComponent<UIPlayTween>().Play(false);
            screenHall.GetComponentInParent<UserId>().userId = null;
        }
    }

    /// <summary>
    /// Opens the hall's artifacts tab together with the mini-map tween and does not change the
    /// blur.
    /// </summary>
    public void ShowScreenHallArtifactsIsMiniMap()
    {
        screenMiniMap.GetComponent<UIPlayTween>().Play(true);
        screenHall.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenHall.transform, "Tab 2").GetComponent<UIToggle>().value = true;
    }

    /// <summary>
    /// Each PlayerStat item code is read as three dash-separated integers, type-id-count; for codes
    /// whose type is ItemsType.PICK the pick is re-marked through SetSelectPick(id, false). A code
    /// with fewer than three parts or a non-numeric part throws. A null item list skips the whole
    /// method, OpenMarket event included.
    /// </summary>
    public void OnShowTabPickStore()
    {
        if (testVersion == true)
        {
            Debug.Log("OnShowTabPickStore");
        }

        if (Singleton<PlayerStat>.Instance.Items == null)
            return;

        foreach (string itemCode in Singleton<PlayerStat>.Instance.Items)
        {

            int itemType = int.Parse(itemCode.Split('-')[0]);
            int id = int.Parse(itemCode.Split('-')[1]);
            int count = int.Parse(itemCode.Split('-')[2]);

            if (itemType != (int)ItemsType.PICK)
            {
                continue;
            }

            Singleton<PlayerStat>.Instance.SetSelectPick(id, false);
        }

        AddEvent(EventLogType.OpenMarket);
    }

    /// <summary>
    /// If the mine screen is showing, it is hidden and storeExitToMine set so closing the store
    /// goes back to it; otherwise the background is blurred. For curPage above 1, a scroll whose
    /// countPage is 0 just takes curPage as its current page, while one with pages advances by a
    /// single NextPage whatever curPage is.
    /// </summary>
    public void ShowScreenStorePicks(int curPage = 1)
    {
        if (screenMine.activeSelf == true)
        {
            screenMine.GetComponent<UIShowHideWindows>().Hide();
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HidePanelMoveMine();
            storeExitToMine = true;            
        } else {
            BlurScreen(true);            
        }
        screenStore.SetActive(true);
        screenStore.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenStore.transform, "Tab 1").GetComponent<UIToggle>().value = true;

        if (testVersion == true)
            Debug.Log("open store panel tab1, cur page: " + curPage);

        if (curPage > 1)
        {
            if (Utils.FindTransform(screenStore.transform, "PanelTab1").GetComponent<UIScrollStore>().countPage == 0)
            {
                Utils.FindTransform(screenStore.transform, "PanelTab1").GetComponent<UIScrollStore>().currentPage = curPage;
            }
            else
            {
                Utils.FindTransform(screenStore.transform, "PanelTab1").GetComponent<UIScrollStore>().NextPage();
            }
        }

        AddEvent(EventLogType.OpenMarket);
        
        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("storeopen");
        }        
        #endregion
    }

    public void ShowScreenStoreDiamonds()
    {
        BlurScreen(true);
        screenStore.SetActive(true);
        screenStore.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenStore.transform, "Tab 4").GetComponent<UIToggle>().value = true;

        AddEvent(EventLogType.OpenMarket);
    }

    public void ShowScreenStoreBafs()
    {
        BlurScreen(true);
        screenStore.SetActive(true);
        screenStore.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenStore.transform, "Tab 3").GetComponent<UIToggle>().value = true;

        AddEvent(EventLogType.OpenMarket);
    }

    /// <summary>
    /// Same mine handling as ShowScreenStorePicks; it also raises openedStore, which Update lowers
    /// about a second later.
    /// </summary>
    public void ShowScreenStoreMoves()
    {
        if (screenMine.activeSelf == true)
        {
            screenMine.GetComponent<UIShowHideWindows>().Hide();
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HidePanelMoveMine();
            storeExitToMine = true;
        }
        else
        {
            BlurScreen(true);
        }
        screenStore.SetActive(true);
        screenStore.GetComponent<UIPlayTween>().Play(true);
        Utils.FindTransform(screenStore.transform, "Tab 2").GetComponent<UIToggle>().value = true;
        openedStore = true;        
    }

    /// <summary>
    /// Reverses the opening: back to the mine when storeExitToMine was set, else unblur. A pending
    /// pause above 0, such as the one ShowVideo sets, is reset and its socket ping immunity lifted.
    /// </summary>
    public void HideScreenStore()
    {
        if (storeExitToMine)
        {
            screenMine.GetComponent<UIShowHideWindows>().Show();
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.ShowPanelMoveMine();            
            storeExitToMine = false;                        
        }
        else
        {
            BlurScreen(false);
        }        
        screenStore.GetComponent<UIPlayTween>().Play(false);

        if (pauseType > 0)
        {
            pauseType = (int)PauseType.None;
            Singleton<SocketScript>.Instance.PingWithImmunity(false);
        }
    }

    /// <summary>
    /// enabled here is this component's own Behaviour.enabled, so blur, activation and tween are
    /// all true while the component is enabled.
    /// </summary>
    public void ShowScreenNewVersion()
    {
        BlurScreen(enabled);
        windowNewVersion.SetActive(enabled);
        windowNewVersion.GetComponent<UIPlayTween>().Play(enabled);
    }

    public void HideScreenNewVersion()
    {
        BlurScreen(false);
        windowNewVersion.GetComponent<UIPlayTween>().Play(false);
    }

    public void OpenMarketForUpdateApp()
    {
        string mobileAppLink = "market://details?id=ru.norlezo.mworld";
        Application.OpenURL(mobileAppLink);
    }

    /// <summary>
    /// Uses this component's enabled flag in the same way as ShowScreenNewVersion.
    /// </summary>
    public void ShowScreenTechWorks()
    {
        BlurScreen(enabled);
        windowTechWorks.SetActive(enabled);
        windowTechWorks.GetComponent<UIPlayTween>().Play(enabled);
    }

    public void HideScreenTechWorks()
    {
        BlurScreen(false);
        windowTechWorks.GetComponent<UIPlayTween>().Play(false);
    }

    public void ShowScreenTaskUser()
    {
        if (testVersion == true)
        {
            Debug.Log("Screen user quest show");
        }
        BlurScreen(true);
        screenTaskUser.GetComponent<UIPlayTween>().Play(true);

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("taskuser");
        }
        #endregion
    }

    public void HideScreenTaskUser()
    {
        BlurScreen(false);
        screenTaskUser.GetComponent<UIPlayTween>().Play(false);
    }

    public void GetQuestReward()
    {
        HideScreenTaskUser();
    }

    public void ShowScreenMail()
    {
        if ((VkApi.VkApiInstance.IsUserLoggedIn) || (FB.IsInitialized && FB.IsLoggedIn))
        {
            if (testVersion == true)
            {
                Debug.Log("open ScreenMail");
            }
            BlurScreen(true);
            screenMailAndFriens.SetActive(true);
            screenMailAndFriens.GetComponent<UIPlayTween>().Play(true);
            Utils.FindTransform(screenMailAndFriens.transform, "Tab 1").GetComponent<UIToggle>().value = true;

            AddEvent(EventLogType.OpenMail);
        }
        else
        {
            ShowScreenAut();
        }
    }

    /// <summary>
    /// The parameter enabled hides the component's own enabled property here, so the argument
    /// drives blur, activation and tween alike.
    /// </summary>
    public void ShowReconnectionWindow(bool enabled)
    {
        BlurScreen(enabled);
        reconnectionWindow.SetActive(enabled);
        reconnectionWindow.GetComponent<UIPlayTween>().Play(enabled);
    }

    public void HideScreenMail()
    {
        BlurScreen(false);
        screenMailAndFriens.GetComponent<UIPlayTween>().Play(false);
    }

    public void HideInviteFriends()
    {
        screenInviteFriends.SetActive(false);
    }

    public void ScreenMailSetTabMail()
    {
        Utils.FindTransform(screenMailAndFriens.transform, "LabelCountPage").GetComponent<UILabel>().text = "...";
    }

    /// <summary>
    /// Sends one VK apps.sendRequest invite per selected item, walking the children from last to
    /// first. The calls are asynchronous and OnVKInviteFriends only logs their results, so the
    /// screen closes and the analytics event is logged without waiting for replies.
    /// </summary>
    public void PostInvitesToFriends()
    {
        int countInvites = parentInviteItemsFriends.transform.childCount;

        List<string> inviteUids = new List<string>();

        for (int i = countInvites - 1; i >= 0; i--)
        {
            UIInviteItemFriend item = parentInviteItemsFriends.transform.GetChild(i).GetComponent<UIInviteItemFriend>();

            if (item.isSet == true)
            {
                inviteUids.Add(item.uid);
                if (testVersion == true)
                {
                    Debug.Log("InviteFriend before: " + item.uid);
                }
                VKRequest vkRequest = new VKRequest()
                {
                    url = "apps.sendRequest?user_id=" + item.uid + "&type=invite",
                    CallBackFunction = OnVKInviteFriends,
                };
                VkApi.VkApiInstance.Call(vkRequest);
            }
        }

        if (analyticsObj != null)
        {
            analyticsObj.LogEvent(new EventHitBuilder().SetEventCategory("Friends").SetEventAction("invite from VK"));
        }

        HideInviteFriends();
    }    

    /// <summary>
    /// With a Facebook session, Facebook's invite popup is used. Otherwise, on mobile or in the
    /// editor and not in a web player, old invite rows are destroyed and the VK friend list
    /// requested; OnVKGetUserFriends opens the invite screen when it arrives. Analytics logs the
    /// screen in every case.
    /// </summary>
    public void ShowInviteFriends()
	{
        if (FB.IsInitialized == true && FB.IsLoggedIn == true)
        {            
            Singleton<FBManager>.Instance.ShowPopUpInviteFriend();
        }
        else
        {
            if (!Application.isWebPlayer && (Application.isMobilePlatform || Application.isEditor))
            {
                int count = parentInviteItemsFriends.transform.childCount;
                for (int i = count - 1; i >= 0; i--)
                {
                    NGUITools.Destroy(parentInviteItemsFriends.transform.GetChild(i).gameObject);
                }

                GetVKFriends();                                
            }
        }

        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("invitefriends");
        }
    }
    
    /// <summary>
    /// Rebuilds the friend rows from PlayerStat.friends and pads the item count up to whole pages
    /// for the scroll. With 6 items per page, 8 friends leave remainder 2 and become 8 + 4 = 12; 12
    /// stay 12 and 0 stays 0. countItemOnPage must not be 0, or the modulo throws.
    /// </summary>
    public void ScreenMailSetTabFriend()
    {
        if (testVersion)
        {
            Debug.LogWarning("ScreenMailSetTabFriend -> " + Singleton<PlayerStat>.Instance.friends.Count);
        }

        int count = parentItemsFriends.transform.childCount;
        for (int i = count - 1; i >= 0; i--)
        {
            NGUITools.Destroy(parentItemsFriends.transform.GetChild(i).gameObject);
        }

        foreach (var item in Singleton<PlayerStat>.Instance.friends)
        {
            if (testVersion)
            {
                Debug.Log(item.Value.DebugInfo());
            }
            AddItemListFiends(parentItemsFriends, item.Value);
        }

        UIScrollStore scrollStoreFriends = parentItemsFriends.transform.parent.GetComponent<UIScrollStore>();

        int countItem = Singleton<PlayerStat>.Instance.friends.Count;
        int remainder;
        if ((remainder = countItem % scrollStoreFriends.countItemOnPage) != 0)
        {
            // A Count is never negative, so the padding branch is the one taken.
            countItem += countItem > -1 ? scrollStoreFriends.countItemOnPage - remainder : -remainder;
        }

        scrollStoreFriends.countItem = countItem;
        scrollStoreFriends.Init();
    }

    /// <summary>
    /// Creates one friend row under parent and copies avatar URL, name, level, pick and id into it;
    /// the row's controller is returned for further setup.
    /// </summary>
    public UIItemFriend AddItemListFiends(GameObject parent, FriendData data)
    {
        var item = NGUITools.AddChild(parent, itemPrefabFriend);
        var itemController = item.GetComponent<UIItemFriend>();
        itemController.SetImageAvatar(data._urlAvatar);
        itemController.nameFriend = data._name;
        itemController.level = data._level;
        itemController.currentPick = data._currentPick;
        itemController.udid = data._uid;
        return itemController;
    }

    /// <summary>
    /// Hides the select-level menu, turns on the blurred background and shows menu and panel again
    /// 0.1 s later through WaitShowMenu; it also starts the game-state poll.
    /// </summary>
    public void ShowScreenSelectLevel()
    {
        Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HideWindows();                
        windowsLevelFont.SetActive(true);
        blurCameraBgM.enabled = true;
        uiTextureBlurBgM.enabled = true;                

        StartCoroutine(WaitShowMenu());
        StartCoroutine("UpdateStatisticMap");
    }

    /// <summary>
    /// Starts the load sequence into a game: the overlay, put on layer 9, fades to black in 0.3 s
    /// and calls EndFadeHideScreenLevel. The chain then continues through EndFadeDestoyGame,
    /// EndAnimationLoding and EndFadeFinishLoding, each named by string in an iTween callback.
    /// </summary>
    public void HideScreenSelectLevel()
    {
        iTween.CameraFadeAdd().layer = 9;
        iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 0.3f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "EndFadeHideScreenLevel"));
        Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HideWindows();        
        StopCoroutine("UpdateStatisticMap");
    }

    /// <summary>
    /// Requests game state every frequencyUpdateStatistic seconds until stopped by name; the wait
    /// comes first, so the first request is one interval after the start.
    /// </summary>
    IEnumerator UpdateStatisticMap()
    {
        while (true)
        {
            yield return new WaitForSeconds(frequencyUpdateStatistic);
            Singleton<SocketScript>.Instance.GetGameState();
        }
    }

    IEnumerator WaitShowMenu()
    {
        yield return new WaitForSeconds(0.1f);
        Singleton<ShowHideiTweenMenuSelectLevel>.Instance.ShowWindows();
        Singleton<ShowHideiTweenPanelSelectLevel>.Instance.ShowWindows();
    }

    /// <summary>
    /// Turns on the level-select background and windows while the overlay fades out, ending in
    /// EndFadeDestoy.
    /// </summary>
    private void EndFadeGoToSelectLevel()
    {
        windowsLevelFont.SetActive(true);
        blurCameraBgM.enabled = true;
        uiTextureBlurBgM.enabled = true;
        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeDestoy"));
        Singleton<ShowHideiTweenMenuSelectLevel>.Instance.ShowWindows();
        Singleton<ShowHideiTweenPanelSelectLevel>.Instance.ShowWindows();
    }

    /// <summary>
    /// During a game it sets isReturnGameToMenu, hides the game UI, starts the same fade-and-load
    /// chain as HideScreenSelectLevel, exits the game and disconnects the socket;
    /// EndFadeFinishLoding then returns to level select. Outside a game it goes straight back to
    /// the main menu and stops the poll.
    /// </summary>
    public void ReturnScreenSelectLevel()
    {
        if(Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
        {
            isReturnGameToMenu = true;
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HideWindows();
            Singleton<ShowHideiTweenPanelSelectLevel>.Instance.HideWindows();
            iTween.CameraFadeAdd().layer = 9;
            iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 0.3f, "easetype", iTween.EaseType.linear, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "EndFadeHideScreenLevel"));
            Singleton<SampleInfiniteWorldGame>.Instance.ExitGame();
            Singleton<ShowHideiTweenPanelZoom>.Instance.HideZoomPanel();
            HideButtonMiniMap();
            Singleton<SocketScript>.Instance.Disconnect(true);
            if (testVersion)
            {
                Debug.Log("gamework: " + Singleton<SampleInfiniteWorldGame>.Instance.GameWork);
            }            
        } else {
            StopCoroutine("UpdateStatisticMap");
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.HideWindows();
            Singleton<ShowHideiTweenPanelSelectLevel>.Instance.HideWindows();
            Singleton<ShowHideiTweenMainMenu>.Instance.ShowWindows();                            
        }
    }

    /// <summary>
    /// Fades the overlay out while the main menu windows are shown.
    /// </summary>
    private void EndFadeHideReturn()
    {
        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeDestoy"));
        Singleton<ShowHideiTweenMainMenu>.Instance.ShowWindows();
    }

    IEnumerator ShowMainMenu()
    {
        yield return new WaitForSeconds(0.2f);
        screenMainMenu.SetActive(true);
    }

    /// <summary>
    /// Runs at full black: the loading bar is reset to 0 and shown, then the overlay fades out to
    /// reveal it.
    /// </summary>
    private void EndFadeHideScreenLevel()
    {        
        visibleProgressBarLoding = 0;        
        progressBarLoading.value = 0;        
        screenLoading.SetActive(true);        
        iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeDestoyGame"));

    }

    /// <summary>
    /// The loading bar always fills from its shown value to 1 in a fixed 3 unscaled seconds, then
    /// EndAnimationLoding fades back to black.
    /// </summary>
    private void EndFadeDestoyGame()
    {
        var maxValue = 1.0f;
        var args = new Hashtable();
        args.Add("from", visibleProgressBarLoding);
        args.Add("to", maxValue);
        args.Add("onupdate", "ChangeVisibleLoadingValue");
        args.Add("ignoretimescale", true);
        args.Add("time", 3f);
        args.Add("oncompletetarget", gameObject);
        args.Add("oncomplete", "EndAnimationLoding");
        iTween.ValueTo(gameObject, args);
    }

    /// <summary>
    /// Called by name from the loading tween's "onupdate".
    /// </summary>
    void ChangeVisibleLoadingValue(float i)
    {
        visibleProgressBarLoding = i;
        progressBarLoading.value = visibleProgressBarLoding;
    }

    void EndAnimationLoding()
    {
        iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeFinishLoding"));
    }

    /// <summary>
    /// Runs at black once the bar is full. Entering a game, it hides the loading screen and
    /// level-select panel, turns off the background blur, enables touch, fades in and shows the
    /// in-game menu, zoom panel, mini-map button and the next tutorial step. Returning, it fades in
    /// to level select and clears isReturnGameToMenu.
    /// </summary>
    private void EndFadeFinishLoding()
    {
        if (isReturnGameToMenu == false)
        {
            screenLoading.SetActive(false);
            Singleton<ShowHideiTweenPanelSelectLevel>.Instance.HideWindows();            
            windowsLevelFont.SetActive(false);
            blurCameraBgM.enabled = false;
            uiTextureBlurBgM.enabled = false;
            Singleton<CameraController>.Instance.isWorkToch = true;
            iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeDestoy"));
            Singleton<ShowHideiTweenMenuSelectLevel>.Instance.ShowWindows();
            Singleton<ShowHideiTweenPanelZoom>.Instance.ShowZoomPanel();
            ShowButtonMiniMap();
            if (!Singleton<TutorialController>.Instance.isFinish)
            {
                Singleton<TutorialController>.Instance.NextStep();
            }
        } else {
            screenLoading.SetActive(false);
            iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "EndFadeDestoy"));
            ShowScreenSelectLevel();
            isReturnGameToMenu = false;
        }

    }
    public void ShowScreenSettings()
    {
        if (testVersion == true)
        {
            Debug.Log("screen settings");
        }
        BlurScreen(true);
        screenSettings.SetActive(true);
        screenSettings.GetComponent<UIPlayTween>().Play(true);

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogEvent(
                new EventHitBuilder()
                .SetEventCategory("Menu")
                .SetEventAction("settings open")
            );
        }
        #endregion
    }

    public void HideScreenSettings()
    {
        BlurScreen(false);
        screenSettings.GetComponent<UIPlayTween>().Play(false);
    }

    /// <summary>
    /// The saved VK keys are deleted before logout so that ShowScreenAut and the other key checks
    /// see no VK binding.
    /// </summary>
    public void UnbindVk()
    {
        PlayerPrefs.DeleteKey("vk_user");
        PlayerPrefs.DeleteKey("vk_token");

        VkApi.VkApiInstance.Logout();
        HideScreenAut();
    }

    /// <summary>
    /// Refused while a Facebook user is saved, so only one network is bound at a time. OnVKLogedIn
    /// is subscribed before Login so it catches the completion.
    /// </summary>
    public void LoginInVk()
    {
        if (PlayerPrefs.HasKey("fb_user"))
        {
            return;
        }        

        VkApi.VkApiInstance.LoggedIn += OnVKLogedIn;
        VkApi.VkApiInstance.Login();

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("socialvk");
        }
        #endregion
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per LoginInVk, saves the VK user id and token that key
    /// checks and InitVKUser read, then calls CheckSocialInit, which now finds the vk_user key.
    /// </summary>
    private void OnVKLogedIn()
    {
        try
        {
            VkApi.VkApiInstance.LoggedIn -= OnVKLogedIn;
        }
        catch (Exception)
        {
        }
        PlayerPrefs.SetString("vk_user", VkApi.CurrentToken.user_id);
        PlayerPrefs.SetString("vk_token", VkApi.CurrentToken.access_token);
        CheckSocialInit();

        HideScreenAut();
        if (testVersion == true)
        {
            Debug.Log("Vkontakte Init mobile complite");
        }
    }

    /// <summary>
    /// Refused while a VK user is saved. Socket ping immunity is turned on while the login dialog
    /// is open and turned off first thing in HandleResult.
    /// </summary>
    public void FBLogin()
    {
        if (PlayerPrefs.HasKey("vk_user"))
        {
            return;
        }

        Singleton<SocketScript>.Instance.PingWithImmunity(true);
        var perms = new List<string>() { "public_profile", "user_friends" };
        FB.LogInWithReadPermissions(perms, HandleResult);

        #region Отправка аналитики в гугл
        if (analyticsObj != null)
        {
            analyticsObj.LogScreen("socialfacebook");
        }        
        #endregion
    }

    /// <summary>
    /// Immunity is cleared before any check, so null, error and cancelled results also end it.
    /// Those three return without closing the login screen. Otherwise, if Facebook reports a
    /// logged-in session, the user id is saved as fb_user and the FBManager found by tag is told to
    /// initialise, and the login screen closes.
    /// </summary>
    private void HandleResult(IResult result)
    {
        if (testVersion == true)
        {
            Debug.Log("Facebook login result: " + result);
        }

        Singleton<SocketScript>.Instance.PingWithImmunity(false);

        if (result == null)
        {
            return;
        }

        if (!String.IsNullOrEmpty(result.Error))
        {
            if (testVersion == true)
            {
                Debug.Log(result.Error);
            }
            return;
        }
        else if (result.Cancelled)
        {
            if (testVersion == true)
            {
                Debug.Log(result.RawResult);
            }
            return;
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            if (testVersion == true)
            {
                Debug.Log(result.RawResult);
            }
        }
        else
        {
            if (testVersion == true)
            {
                Debug.Log("Empty Response");
            }
        }
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            Facebook.Unity.AccessToken accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            PlayerPrefs.SetString("fb_user", accessToken.UserId);
            GameObject facebookManagerObject = GameObject.FindGameObjectWithTag("FacebookManager");
            if (facebookManagerObject != null)
            {
                FBManager fbManager = facebookManagerObject.GetComponent<FBManager>();
                if (fbManager != null)
                {
                    fbManager.OnInitComplete();
                }
            }
            #region Отправка аналитики в гугл
            if (analyticsObj != null)
            {
                analyticsObj.LogEvent(
                    new EventHitBuilder()
                    .SetEventCategory("Social")
                    .SetEventAction("login Facebook")
                );
            }
            #endregion
        }

        HideScreenAut();
    }

    /// <summary>
    /// fb_user is removed after logout so the key checks elsewhere see no Facebook binding.
    /// </summary>
    public void FBLogout()
    {
        FB.LogOut();
        PlayerPrefs.DeleteKey("fb_user");
        HideScreenAut();
    }

    /// <summary>
    /// Opens only when no network is saved; each network shows either its login button or its
    /// unlink button, depending on its current session.
    /// </summary>
    public void ShowScreenAut()
    {
        if (!(PlayerPrefs.HasKey("vk_user") || PlayerPrefs.HasKey("fb_user")))
        {
            BlurScreen(true);
            screenAut.SetActive(true);
            screenAut.GetComponent<UIPlayTween>().Play(true);
            Utils.FindTransform(screenAut.transform, "VkButton").gameObject.SetActive(!VkApi.VkApiInstance.IsUserLoggedIn);
            Utils.FindTransform(screenAut.transform, "VkButtonUn").gameObject.SetActive(VkApi.VkApiInstance.IsUserLoggedIn);
            Utils.FindTransform(screenAut.transform, "FbButton").gameObject.SetActive(!FB.IsLoggedIn);
            Utils.FindTransform(screenAut.transform, "FbButtonUn").gameObject.SetActive(FB.IsLoggedIn);
        }
    }

    public void HideScreenAut()
    {
        BlurScreen(false);
        screenAut.GetComponent<UIPlayTween>().Play(false);
    }

    public void ShowScreenLevelUpLoop()
    {
        if (countShowLevelUp > 0)
        {
            BlurScreen(true);
            screenLevelUp.GetComponent<UIShowHideWindows>().Show();
            // countShowLevelUp counts pending level-ups, and the oldest is shown first. At level 7
            // with 2 pending, this shows 6. After closing, it shows 7, and then stops.
            screenLevelUp.GetComponent<UIWindowsLevelUp>().showLevel = Singleton<PlayerStat>.Instance.Level - countShowLevelUp + 1;            
        }
    }

    /// <summary>
    /// Opens only when no queued level-ups are pending; with a queue, HideScreenLevelUp walks
    /// through it instead.
    /// </summary>
    public void ShowScreenLevelUp()
    {
        if (countShowLevelUp == 0)
        {
            BlurScreen(true);
            screenLevelUp.GetComponent<UIShowHideWindows>().Show();
            screenLevelUp.GetComponent<UIWindowsLevelUp>().showLevel = Singleton<PlayerStat>.Instance.Level;                        
        }
    }

    /// <summary>
    /// The blur is removed before ShowScreenLevelUpLoop applies it again for the next queued
    /// window; once the count reaches 0 the loop shows nothing more.
    /// </summary>
    public void HideScreenLevelUp()
    {
        BlurScreen(false);
        screenLevelUp.GetComponent<UIShowHideWindows>().Hide();
        if (countShowLevelUp != 0)
        {            
            countShowLevelUp--;
            ShowScreenLevelUpLoop();
        }
    }

    /// <summary>
    /// Without a saved network the login screen opens. Facebook is used when both keys exist; VK
    /// shares through a wall post. The analytics event is logged whenever a network is saved,
    /// without waiting for the share result.
    /// </summary>
    public void SocialShare(string text)
    {
        if (!(PlayerPrefs.HasKey("vk_user") || PlayerPrefs.HasKey("fb_user")))
        {
            ShowScreenAut();
        }
        else
        {
            if (PlayerPrefs.HasKey("fb_user"))
            {
                FB.ShareLink(
                    new Uri("https://play.google.com/store/apps/details?id=ru.norlezo.mworld"), "Mine world", text,
                    null, null);
                
            }
            else if (PlayerPrefs.HasKey("vk_user"))
            {
                ShareBtnVK();
            }            

            #region Отправка аналитики в гугл
            if (analyticsObj != null)
            {
                analyticsObj.LogEvent(
                    new EventHitBuilder()
                    .SetEventCategory("Social")
                    .SetEventAction("Share")
                );
            }
            #endregion
        }        
    }

    public void ShowScreenBonusNewUser()
    {
        BlurScreen(true);
        screenBonusNewUser.GetComponent<UIShowHideWindows>().Show();
    }

    public void HideScreenBonusNewUser()
    {
        BlurScreen(false);
        screenBonusNewUser.GetComponent<UIShowHideWindows>().Hide();
    }    

    public void ShowScreenMiniMap()
    {
        BlurScreen(true);
        screenMiniMap.GetComponent<UIShowHideWindows>().Show();
    }

    public void HideScreenMiniMap()
    {
        BlurScreen(false);
        screenMiniMap.GetComponent<UIShowHideWindows>().Hide();
    }

    public void ShowScreenDayBonus()
    {
        BlurScreen(true);
        screenDayBonus.GetComponent<UIShowHideWindows>().Show();        
    }

    public void HideScreenDayBonus()
    {
        BlurScreen(false);
        screenDayBonus.GetComponent<UIShowHideWindows>().Hide();
    }

    public void ShowScreenSpecialWork()
    {
        BlurScreen(true);
        screenSpecialWork.GetComponent<UIShowHideWindows>().Show();
    }

    public void HideScreenSpecialWork()
    {
        BlurScreen(false);
        screenSpecialWork.GetComponent<UIShowHideWindows>().Hide();
    }

    public void ShowButtonMiniMap()
    {
        buttonMiniMap.GetComponent<UIShowHideWindows>().Show();
    }

    public void HideButtonMiniMap()
    {
        buttonMiniMap.GetComponent<UIShowHideWindows>().Hide();
    }

    /// <summary>
    /// The settings tween closes while the encyclopedia opens, with no new BlurScreen call; the
    /// blur from settings stays until HideScreenEncyclopedia removes it.
    /// </summary>
    public void ShowScreenEncyclopedia()
    {
        screenSettings.GetComponent<UIPlayTween>().Play(false);
        screenEncyclopedia.GetComponent<UIShowHideWindows>().Show();
    }

    public void HideScreenEncyclopedia()
    {
        BlurScreen(false);
        screenEncyclopedia.GetComponent<UIShowHideWindows>().Hide();
    }

    /// <summary>
    /// Same hand-over from settings as ShowScreenEncyclopedia; HideScreenMineLog removes the blur.
    /// </summary>
    public void ShowScreenMineLog()
    {
        screenSettings.GetComponent<UIPlayTween>().Play(false);
        screenMinerLog.GetComponent<UIShowHideWindows>().Show();        
    }

    public void HideScreenMineLog()
    {
        BlurScreen(false);
        screenMinerLog.GetComponent<UIShowHideWindows>().Hide();
    }

    public void ShowScreenMine()
    {
        BlurScreen(true);
        screenMine.GetComponent<UIShowHideWindows>().Show();        
    }

    public void HideScreenMine()
    {
        BlurScreen(false);
        screenMine.GetComponent<UIShowHideWindows>().Hide();
    }

    /// <summary>
    /// Always blurs, but activation and tween follow this component's enabled flag.
    /// </summary>
    public void ShowScreenOtherDeviceConnected()
    {
        BlurScreen(true);
        windowOtherDeviceConnected.SetActive(enabled);
        windowOtherDeviceConnected.GetComponent<UIPlayTween>().Play(enabled);
    }

    public void HideScreenOtherDeviceConnected()
    {
        BlurScreen(false);
        windowOtherDeviceConnected.GetComponent<UIPlayTween>().Play(false);
    }

    /// <summary>
    /// Drops the saved binding, Facebook first, closes the window and logs in again with the
    /// device's unique identifier.
    /// </summary>
    public void OtherDeviceConnectedBtnYes()
    {
        if (PlayerPrefs.HasKey("fb_user"))
        {
            FBLogout();
        }
        else if (PlayerPrefs.HasKey("vk_user"))
        {
            UnbindVk();
        }
        HideScreenOtherDeviceConnected();

        Singleton<SocketScript>.Instance.Login(SystemInfo.deviceUniqueIdentifier, 2);
    }

    public void OtherDeviceConnectedBtnNo()
    {
        Application.Quit();
    }

    public void ShowScreenChoiceProgress()
    {
        BlurScreen(true);
        windowChoiceProgress.SetActive(enabled);
        windowChoiceProgress.GetComponent<UIPlayTween>().Play(enabled);
    }

    public void HideScreenChoiceProgress()
    {
        BlurScreen(false);
        windowChoiceProgress.GetComponent<UIPlayTween>().Play(false);
    }

    /// <summary>
    /// Facebook (type 2, id from FBManager) wins over VK (type 1, the saved VK id). Binding is sent
    /// only when a network was found and its id is non-empty, with the name and avatar
    /// OnVKCallbackGotUserInfo saved. The window closes either way.
    /// </summary>
    public void ChoiceProgressSocialNetBtn()
    {
        int socialType = 0;
        string idSocialNet = string.Empty;

        if (PlayerPrefs.HasKey("fb_user"))
        {
            socialType = 2;
            idSocialNet = Singleton<FBManager>.Instance.fbUID;
        }
        else if (PlayerPrefs.HasKey("vk_user"))
        {
            socialType = 1;
            idSocialNet = PlayerPrefs.GetString("vk_user");
        }

        if (socialType > 0 && idSocialNet != string.Empty)
        {
            Singleton<SocketScript>.Instance.BindSocial(socialType, idSocialNet, PlayerPrefs.GetString("userName"), PlayerPrefs.GetString("userAvatar"));
        }

        HideScreenChoiceProgress();
    }

    /// <summary>
    /// Same network choice as ChoiceProgressSocialNetBtn, but binds through the three-argument
    /// overload and does not check that the id is non-empty.
    /// </summary>
    public void ChoiceProgressDeviceBtn()
    {
        int socialType = 0;
        string idSocialNet = string.Empty;

        if (PlayerPrefs.HasKey("fb_user"))
        {
            socialType = 2;
            idSocialNet = Singleton<FBManager>.Instance.fbUID;
        }
        else if (PlayerPrefs.HasKey("vk_user"))
        {
            socialType = 1;
            idSocialNet = PlayerPrefs.GetString("vk_user");
        }

        if (socialType > 0)
        {
            Singleton<SocketScript>.Instance.BindSocial(socialType, idSocialNet, 3);
        }

        HideScreenChoiceProgress();
    }

    /// <summary>
    /// There is no nesting count: one false call undoes any number of true calls. During a game the
    /// game camera renders into renderTextureBlur and DisableInputGame gets false while blurred and
    /// true on release; outside a game only the blur camera and the color tween on uiTextureBlur
    /// change.
    /// </summary>
    public void BlurScreen(bool forward)
    {
        blurCamera.gameObject.SetActive(forward);
        if (forward == true)
        {
            if (Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
            {
                blurCameraGame.targetTexture = renderTextureBlur;
                uiTextureBlurBgM.enabled = true;
                Singleton<CameraController>.Instance.DisableInputGame(false);
            }            
            uiTextureBlur.GetComponent<TweenColor>().PlayForward();            
        }
        else
        {
            if (Singleton<SampleInfiniteWorldGame>.Instance.GameWork)
            {
                blurCameraGame.targetTexture = null;
                uiTextureBlurBgM.enabled = false;
                Singleton<CameraController>.Instance.DisableInputGame(true);
            }            
            uiTextureBlur.GetComponent<TweenColor>().PlayReverse();
        }        
    }

    /// <summary>
    /// Replaces PlayerStat.friends with the server's list, keeping level, pick and id but leaving
    /// name and avatar empty, then asks the active network to fill those in. Uids are joined with
    /// commas, so "11" and "22" give "11,22" once the trailing comma is removed. Dictionary.Add
    /// throws on a repeated uid. An empty list clears the friends and requests nothing.
    /// </summary>
    public void FillFriends(List<FriendData> list)
    {
        if (testVersion)
        {
            Debug.Log("Fill friends -> " + list.Count);
        }

        Singleton<PlayerStat>.Instance.friends.Clear();
        StringBuilder builderVkGetIds = new StringBuilder();
        foreach (var item in list)
        {
            Singleton<PlayerStat>.Instance.friends.Add(item._uid, new FriendData(String.Empty, item._level, String.Empty, item._currentPick, item._uid));
            builderVkGetIds.Append(item._uid);
            builderVkGetIds.Append(',');
        }
        if (builderVkGetIds.Length > 0)
        {
            builderVkGetIds.Remove(builderVkGetIds.Length - 1, 1);

            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                Singleton<FBManager>.Instance.FillFriendsInfo(builderVkGetIds.ToString());
            }
            else if (VkApi.VkApiInstance.IsUserLoggedIn)
            {
                GetVKFriends(builderVkGetIds.ToString());
            }
        }
    }

    /// <summary>
    /// Facebook takes priority when fb_user is saved: an active session only reruns
    /// FBManager.OnInitComplete, otherwise Facebook is initialised. With a VK key, the user is
    /// initialised now if logged in, or when login completes.
    /// </summary>
    public void CheckSocialInit()
    {
        if (testVersion == true)
        {
            Debug.Log("CheckSocialInit, has vk_user: " + PlayerPrefs.HasKey("vk_user") + " " + PlayerPrefs.GetString("vk_user") + " IsUserLoggedIn: " + VkApi.VkApiInstance.IsUserLoggedIn);
        }

        if (PlayerPrefs.HasKey("fb_user"))
        {
            if (testVersion == true)
            {
                Debug.Log("Facebook reinit");
            }
            if (FB.IsInitialized && FB.IsLoggedIn)
            {
                Singleton<FBManager>.Instance.OnInitComplete();
            }
            else
            {
                Singleton<FBManager>.Instance.FacebookInit();
            }
        }
        else if (PlayerPrefs.HasKey("vk_user"))
        {
            if (VkApi.VkApiInstance.IsUserLoggedIn)
            {
                if (testVersion == true)
                {
                    Debug.Log("VK reinit");
                }
                InitVKUser();
            }
            else
            {
                // InitVKUser is deferred until the VK login completes, and it unsubscribes itself
                // when it runs. Removed first, so repeated calls keep a single handler.
                VkApi.VkApiInstance.LoggedIn -= InitVKUser;
                VkApi.VkApiInstance.LoggedIn += InitVKUser;
            }
        }
    }

    /// <summary>
    /// Sends two independent VK calls: users.get for the saved user with the photo_50 field,
    /// handled by OnVKCallbackGotUserInfo, and friends.getAppUsers, handled by
    /// OnVKCallbackGotFriends.
    /// </summary>
    private void InitVKUser()
    {
        try
        {
            VkApi.VkApiInstance.LoggedIn -= InitVKUser;
        }
        catch (SystemException e)
        {
            Debug.LogException(e);
        }
        VKRequest vkRequest = new VKRequest()
        {
            url = "users.get?user_ids=" + PlayerPrefs.GetString("vk_user") + "&fields=photo_50",
            CallBackFunction = OnVKCallbackGotUserInfo,
        };

        VkApi.VkApiInstance.Call(vkRequest);

        vkRequest = new VKRequest()
        {
            url = "friends.getAppUsers",
            CallBackFunction = OnVKCallbackGotFriends,
        };

        VkApi.VkApiInstance.Call(vkRequest);
    }

    /// <summary>
    /// Expects a "response" list and uses its first user. The avatar downloader is added only when
    /// the texture has none, so later calls do not change its URL. The user is bound on the server
    /// as type 1, and name and avatar are saved for ChoiceProgressSocialNetBtn.
    /// </summary>
    private void OnVKCallbackGotUserInfo(VKRequest r)
    {
        if (r.error != null)
        {
            Debug.Log("OnVKCallbackGotUserInfo: " + r.error.error_msg);
            return;
        }

        if (testVersion == true)
        {
            Debug.Log("VK get current user info");
        }
        var users = Json.Deserialize(r.response) as Dictionary<string, object>;

        List<object> response = (List<object>)users["response"];

        var user = VKUser.Deserialize(response[0]);                

        if (avaTexture.GetComponent<DownloadTexture>() == null)
        {            
            DownloadTexture downloadTexture = avaTexture.gameObject.AddComponent<DownloadTexture>();            
            downloadTexture.url = user.photo_50;            
        }


        if (testVersion == true)
        {
            Debug.Log("user id is " + user.id);

            Debug.Log("user name is " + user.first_name);

            Debug.Log("user last name is " + user.last_name);

            Debug.Log("user url is " + user.photo_50);
        }

        Singleton<SocketScript>.Instance.BindSocial(1, user.id.ToString(), user.first_name, user.photo_50);

        PlayerPrefs.SetString("bindedSocial", "true");
        PlayerPrefs.SetString("userName", user.first_name);
        PlayerPrefs.SetString("userAvatar", user.photo_50);
    }

    /// <summary>
    /// The response is a plain list of ids of friends who use the app; friends is cleared, the ids
    /// go to the server, and a one-shot OnResponseFriends handler passes the reply to FillFriends.
    /// </summary>
    private void OnVKCallbackGotFriends(VKRequest r)
    {
        if (r.error != null)
        {
            Debug.LogWarning("OnVKCallbackGotUserInfo: " + r.error.error_msg);
            return;
        }

        if (testVersion == true)
        {
            Debug.Log("VK get current user playing friends");
        }

        Singleton<PlayerStat>.Instance.friends.Clear();

        var users = Json.Deserialize(r.response) as Dictionary<string, object>;
        List<object> response = (List<object>)users["response"];

        List<string> friendsIdsStr = new List<string>();

        StringBuilder builderVkGetIds = new StringBuilder();

        foreach (var item in response)
        {                        
            builderVkGetIds.Append(item);
            builderVkGetIds.Append(',');
            friendsIdsStr.Add(item.ToString());
        }
        if (builderVkGetIds.Length > 0)
        {
            builderVkGetIds.Remove(builderVkGetIds.Length - 1, 1);
        }

        Singleton<SocketScript>.Instance.GetFriend(friendsIdsStr.ToArray());
        Singleton<SocketScript>.Instance.OnResponseFriends = (list) =>
        {
            Singleton<GUIManager>.Instance.FillFriends(list);
            Singleton<SocketScript>.Instance.OnResponseFriends = null;
        };
    }

    /// <summary>
    /// Asks VK for names and photos of the given comma-separated ids; OnVKGetProfileFriends writes
    /// them into the entries FillFriends created.
    /// </summary>
    private void GetVKFriends(string ids)
    {
        if (testVersion == true)
        {
            Debug.Log("VK request current user friends");
        }

        VKRequest vkRequest = new VKRequest()
        {
            url = "users.get?user_ids=" + ids + "&fields=photo_50",
            CallBackFunction = OnVKGetProfileFriends,
        };

        VkApi.VkApiInstance.Call(vkRequest);
    }

    /// <summary>
    /// friends.get for the current token's user with name and photo fields; its reply is an object
    /// holding an "items" list, unlike users.get.
    /// </summary>
    private void GetVKFriends()
    {       
        if (testVersion == true)
        {
            Debug.Log("VK request list friends");
        }
        VKRequest vkRequest = new VKRequest()
        {
            url = "friends.get?uid=" + VkApi.CurrentToken.user_id + "&fields=first_name,last_name,photo_50",
            CallBackFunction = OnVKGetUserFriends,
        };
        VkApi.VkApiInstance.Call(vkRequest);
    }

    /// <summary>
    /// Only ids already in PlayerStat.friends get the "first last" name and photo URL; other ids
    /// are skipped. No UI is rebuilt here; ScreenMailSetTabFriend reads the updated entries.
    /// </summary>
    private void OnVKGetProfileFriends(VKRequest r)
    {
        if (r.error != null)
        {
            Debug.LogWarning("OnGetProfileFriends: " + r.error.error_msg);
            return;
        }
        if (testVersion == true)
        {
            Debug.Log("VK get current user friends");
        }
        var users = Json.Deserialize(r.response) as Dictionary<string, object>;
        List<object> response = (List<object>)users["response"];

        foreach (IDictionary user in response)
        {
            string imageUrlTemp = user["photo_50"].ToString();

            if (Singleton<PlayerStat>.Instance.friends.ContainsKey(user["id"].ToString()))
            {
                Singleton<PlayerStat>.Instance.friends[user["id"].ToString()]._name = String.Format("{0} {1}", user["first_name"], user["last_name"]);
                Singleton<PlayerStat>.Instance.friends[user["id"].ToString()]._urlAvatar = imageUrlTemp;
            }
        }
    }

    /// <summary>
    /// Opens the invite screen and adds one invite row with drag scrolling per friend; level and
    /// pick are -1 because VK supplies neither. The grid is repositioned once after all rows exist.
    /// </summary>
    private void OnVKGetUserFriends(VKRequest r)
    {
        if (r.error != null)
        {
            Debug.LogWarning("OnGetProfileFriends: " + r.error.error_msg);
            return;
        }

        if (testVersion == true)
        {
            Debug.Log("VK get list friends info");
            Debug.Log("response: " + r.response);
        }
        screenInviteFriends.SetActive(true);

        var users = Json.Deserialize(r.response) as Dictionary<string, object>;
        var itemsContainer = users["response"] as Dictionary<string, object>;
        
        List<object> response = (List<object>)itemsContainer["items"];

        List<FriendData> friendsInviteCandidate = new List<FriendData>();

        foreach (IDictionary user in response)
        {
            string imageUrlTemp = user["photo_50"].ToString();
            

            FriendData item = new FriendData(String.Format("{0} {1}", user["first_name"], user["last_name"]), -1, imageUrlTemp, -1, user["id"].ToString());
            friendsInviteCandidate.Add(item);            
            
            var itemInviteVk = NGUITools.AddChild(parentInviteItemsFriends, itemPrefabInviteFriend);
            var itemInvteController = itemInviteVk.GetComponent<UIInviteItemFriend>();
            itemInvteController.SetImageAvatar(item._urlAvatar);
            itemInvteController.nameFriend = item._name;
            itemInvteController.uid = item._uid;
            itemInviteVk.AddComponent<UIDragScrollView>();
        }
        parentInviteItemsFriends.GetComponentInChildren<UIGrid>().Reposition();
    }

    private void OnVKInviteFriends(VKRequest r)
    {
        if (r.error != null)
        {
            Debug.LogWarning("OnGetProfileFriends: " + r.error.error_msg);
            return;
        }

        if (testVersion == true)
        {
            Debug.Log("VK invite friends info");
            Debug.Log("response: " + r.response);
        }
    }

    /// <summary>
    /// Posts a fixed message with a store-page attachment on the user's own wall; the reply is only
    /// logged.
    /// </summary>
    private void ShareBtnVK()
    {
        if (testVersion == true)
        {
            Debug.Log("VK request post on wall");
        }
        VKRequest vkRequest = new VKRequest()
        {
            url = "wall.post?owner_id=" + VkApi.CurrentToken.user_id + "&message=Mine World&attachments=" + "https://play.google.com/store/apps/details?id=ru.norlezo.mworld",
            CallBackFunction = OnShareBtnVKWallPost,
        };
        VkApi.VkApiInstance.Call(vkRequest);
    }

    private void OnShareBtnVKWallPost(VKRequest r)
    {
        if (testVersion == true)
        {
            Debug.Log("VK posted on wall");
        }
    }

    /// <summary>
    /// True when the rewarded placement has an ad ready.
    /// </summary>
    public bool VideoIsReady
    {
        get
        {
            return Advertisement.IsReady(zoneReward);
        }
    }

    /// <summary>
    /// Does nothing unless an ad is ready; ping immunity is turned on before the ad shows.
    /// </summary>
    public void ShowVideo()
    {
        if (Advertisement.IsReady(zoneReward))
        {            
            // PauseType.Ads marks an ad in progress. HideScreenStore resets it and clears ping
            // immunity when it is above 0.
            pauseType = (int)PauseType.Ads;
            Singleton<SocketScript>.Instance.PingWithImmunity(true);
            Advertisement.Show(zoneReward, new ShowOptions
            {
                resultCallback = HandleShowResult
            });
        }
    }
    /// <summary>
    /// Only a finished ad lifts ping immunity and asks the server for the reward; skipped and
    /// failed ads only log, leaving immunity and pauseType until HideScreenStore resets them.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (testVersion)
                {
                    Debug.Log("The ad was successfully shown.");
                }
                Singleton<SocketScript>.Instance.PingWithImmunity(false);

                Singleton<SocketScript>.Instance.AdvertisementDiamonds(5);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Switches between Russian and English and saves the choice; any other current language goes
    /// to Russian.
    /// </summary>
    public void SetNextLanguage()
    {
        if (testVersion == true)
        {
            for (int i = 0; i < Localization.knownLanguages.Length; i++)
            {
                Debug.Log("langs: " + Localization.knownLanguages[i]);
            }
            Debug.Log("lang current: " + Localization.language);
            Debug.Log("lang sys: " + Application.systemLanguage.ToString());
        }

        if (Localization.language == "Russian")
        {
            Localization.language = "English";
            PlayerPrefs.SetString("language", "English");
        }
        else
        {
            Localization.language = "Russian";
            PlayerPrefs.SetString("language", "Russian");
        }
    }

    /// <summary>
    /// The first call after start does not change the saved setting: if notifications are off and
    /// the toggle reads false, the toggle is set true and its first activate and deactivate objects
    /// are switched to match. Each later call flips the setting and saves it as "TRUE" or "FALSE",
    /// the format Start reads.
    /// </summary>
    public void SetNotification()
    {
        if (notificationSettingsFirstOpen)
        {
            // начало хак-патча
            if (!notificationEnabled)
            {
                if (notificationToggled != null && notificationToggled.GetComponent<UIToggle>() != null)
                {
                    var toggle = notificationToggled.GetComponent<UIToggle>();
                    if (!toggle.value)
                    {
                        notificationToggled.Toggle();
                        toggle.value = true;
                        notificationToggled.activate[0].SetActive(true);
                        notificationToggled.deactivate[0].SetActive(false);
                    }
                }
            }

            // конец хак-патча
            notificationSettingsFirstOpen = false;
        }
        else
        {
            notificationEnabled = !notificationEnabled;
            PlayerPrefs.SetString("notification", notificationEnabled ? "TRUE" : "FALSE");
        }        
    }

    public BombManager GetConsumableManager()
    {
        return consumableManager;
    }

    public void SetConsumableManager(BombManager consumableManager)
    {
        this.consumableManager = consumableManager;
    }

    /// <summary>
    /// Returns the cache manager Start found by tag, or null when none was found.
    /// </summary>
    public CacheGOManager GetCacheGOManager() {
        return cacheGOManager;
    }
}
