/*
 * Runs a timed dungeon battle in which monsters spawn and walk toward the player. StartDungeon
 * loads the level's background, monster pool, waves, rewards and cost, then shows the start
 * window, and StartGame reveals the battle panel and clears stopGame so that Update begins. Each
 * frame Update advances gameTimer and the progress bar, moves through the wave list and spawns
 * monsters on a countdown, which uses the wave's delta inside a wave and timePeriod between waves.
 * Monsters call EndMonsterAttack, which hurts the player and can lead to DefeatGame; once the
 * battle duration has passed, WinGame follows when no monster is left under battleObjectsPanel.
 * The defeat and win windows lead to DefeatContinueGame, DefeatCloseGame or WinGameContinue, and
 * the last two end in StopDungeon, which restores the player's hit points and the time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace game.battle
{
    public class BattleCliker2Manager : MonoBehaviour
    {
        public PlayerCliker player;
        public Image panelBackground;
        public GameObject windowStart;
        public GameObject windowDefeat;
        public GameObject windowWin;
        public GameObject windowNoCrystals;
        public Transform battleObjectsPanel;
        /// <summary>
        /// StartDungeon saves the reward item type, id and count; they fill the win window and are
        /// sent with the crystals by WinGameContinue.
        /// </summary>
        private int dungeonRewardItemType;
        private int dungeonRewardItemId;
        private int dungeonRewardItemCount;
        public Image imgReward;

        /// <summary>
        /// These are the monster prefabs, and listFightingMonsterIndexes points into this list;
        /// CreateMonster skips any index past its end.
        /// </summary>
        public List<MonsterCliker> listFightingMonster;
        private MonsterCliker prefabMonster;
        /// <summary>
        /// StartDungeon replaces this list with the one it is given; an empty list means no monster
        /// ever spawns.
        /// </summary>
        public List<int> listFightingMonsterIndexes = new List<int>();
        /// <summary>
        /// The list is indexed by dungeon level; a level past its end keeps the current background.
        /// </summary>
        public List<Sprite> listDungeonBg; 
        
        /// <summary>
        /// StartDungeon overwrites the inspector value with the battle description's delay between
        /// waves.
        /// </summary>
        public float timePeriod = 2.0f;
        /// <summary>
        /// This is the countdown to the next spawn; Update spawns once it drops below zero and then
        /// reloads it.
        /// </summary>
        private float timeDelay;
        public Slider hpLine;
        /// <summary>
        /// Holds the bar fraction for one hit point, 1 / the hit points at StartDungeon; for
        /// example, 200 hit points give 0.005 per point.
        /// </summary>
        private float hpSizeMove;
        /// <summary>
        /// Holds the hit points at dungeon start, used to refill the player on continue and on
        /// leaving.
        /// </summary>
        private int hpPlayer;

        private IBattleWave battleDescription;
        private List<IWave> listWaves;
        /// <summary>
        /// This is null when the dungeon has no waves or after the last wave has ended.
        /// </summary>
        private IWave currentWave;
        private int nextWaveIndex = -1;
        /// <summary>
        /// Becomes true once gameTimer reaches the current wave's start, so that spawning uses the
        /// wave's delta; it is cleared at each wave change.
        /// </summary>
        private bool isWave = false;

        public Slider battleLine;
        /// <summary>
        /// Holds the bar fraction per second, 1 / battle duration, so the bar reaches 1 at the end;
        /// for example, 60 s gives about 0.0167 per second.
        /// </summary>
        private float battleLineSizeMove;
        /// <summary>
        /// This is true until StartGame and again after defeat or win; Update and EndMonsterAttack
        /// do nothing while it is set.
        /// </summary>
        private bool stopGame = true;
        /// <summary>
        /// Counts seconds of play since StartDungeon; it only advances while the game runs, and it
        /// follows Time.timeScale through Time.deltaTime.
        /// </summary>
        private float gameTimer;
        private int rewardForWin = 1;
        private int costContinue = 35;

        /// <summary>
        /// Static, so it can be called without a battle manager in the scene; it queues the message
        /// for dungeon 1 before calling SocketResponse.
        /// </summary>
        public static void BeginDungeon()
        {
            Singleton<SocketScript>.Instance.myTCP.addItemToQueue(new Message(new DungeonManager().GetDungeonParam(1)));
            Singleton<SocketScript>.Instance.SocketResponse();
        }


        /// <summary>
        /// StartDungeon later reads the player's hit points, so they must be set by the time it
        /// runs.
        /// </summary>
        private void Start()
        {
            IDungeonModel dungeonModel = new DungeonManager();
            dungeonModel.GetPlayerParam(player);
        }
        
        private void Update()
        {
            if (stopGame)
            {
                return;
            }
            gameTimer += Time.deltaTime;
            
            // After the duration, spawning and wave changes stop, and every frame rechecks whether
            // the last active monster is gone before the win.
            if (gameTimer > battleDescription.GetBattleDuration())
            {
                if (battleObjectsPanel.GetComponentsInChildren<MonsterCliker>().Length == 0)
                {
                    WinGame();
                }
                return;
            }
            battleLine.value += battleLineSizeMove * Time.deltaTime;
            
            if (currentWave != null)
            {
                // Once the wave's end (start + duration) has passed, the next wave becomes
                // current, or null after the last. The frame returns without spawning. For
                // example, a wave starting at 10 with duration 5 ends once gameTimer passes 15.
                if (currentWave.GetStartTime() + currentWave.GetDuration() < gameTimer)
                {
                    nextWaveIndex++;
                    if (nextWaveIndex < listWaves.Count)
                    {
                        currentWave = listWaves[nextWaveIndex];
                        Debug.Log("wave " + nextWaveIndex + ": start=" + currentWave.GetStartTime() + "; dur=" + currentWave.GetDuration() + "; delta=" + currentWave.GetDelta());
                    }
                    else
                    {
                        currentWave = null;
                    }
                    // Cleared so the next wave waits for its own start time before its delta
                    // applies.
                    isWave = false;
                    return;
                }
                // On the first frame at or after the wave start, the countdown restarts at the
                // wave delta, so the first wave monster comes one delta later.
                if (currentWave.GetStartTime() <= gameTimer && !isWave)
                {
                    timeDelay = currentWave.GetDelta();
                    isWave = true;
                    return;
                }
            }
            // For example, with timePeriod 2 and no wave running, a monster appears about every 2
            // seconds.
            if (timeDelay < 0)
            {
                CreateMonster();
                if (isWave)
                {
                    timeDelay = currentWave.GetDelta();
                }
                else
                {
                    timeDelay = timePeriod;
                }
            }
            else
            {
                timeDelay -= Time.deltaTime;
            }
            
        }

        private void CreateMonster()
        {
            if (listFightingMonsterIndexes.Count > 0)
            {
                // Random.Range with ints excludes the upper bound, so every allowed index can be
                // picked.
                int idxMonster = listFightingMonsterIndexes[Random.Range(0, listFightingMonsterIndexes.Count)];
                if (listFightingMonster.Count > idxMonster)
                {
                    prefabMonster = listFightingMonster[idxMonster];
                    MonsterCliker monster = Instantiate(prefabMonster, battleObjectsPanel);
                    // The monster starts at local x 12 on a random row: Random.Range(1, 7) gives 1
                    // to 6, so y runs from -3 to 2.
                    monster.transform.localPosition = new Vector3(12, Random.Range(1, 7) - 4);
                    monster.OnWalking(true);
                    // Stats come from the prefab index at level 1, so monsters of one kind share
                    // their stats and their id.
                    monster.SetParam(idxMonster, 1);
                }
            }
        }

        /// <summary>
        /// A monster calls this when its attack lands; the monster's index chooses the sound, with
        /// 3, 5 and 7 using the distance-attack sound.
        /// </summary>
        public void EndMonsterAttack(IPerson monster)
        {
            if (stopGame)
            {
                return;
            }

            if (monster.GetInt(PersonParamType.INDEX) == 3 || monster.GetInt(PersonParamType.INDEX) == 5 ||
                monster.GetInt(PersonParamType.INDEX) == 7)
            {
                FindObjectOfType<SoundManager>().OnMonsterDistanceAttack();
            }
            else
            {
                FindObjectOfType<SoundManager>().OnMonsterAttack();
            }
            // Damage is 0.6 × monster attack − player defence / 10; for example, attack 20 against
            // defence 50 gives 12 − 5 = 7. Only a negative result is raised to 1.
            float damage = 0.6f * monster.GetInt(PersonParamType.ATTACK) - player.GetInt(PersonParamType.DEFENCE) / 10f;
            if (damage < 0)
            {
                damage = 1;
            }
            // On a killing blow, hit points are set to exactly zero and the game ends in defeat.
            if (damage >= player.GetInt(PersonParamType.HIT_POINT))
            {
                player.ChangeParam(PersonParamType.HIT_POINT, -player.GetInt(PersonParamType.HIT_POINT));
                DefeatGame();
            }
            else
            {
                // The int cast truncates, so 7.8 damage costs 7 hit points.
                player.ChangeParam(PersonParamType.HIT_POINT, (int)-damage);
                // The bar moves by the truncated damage, as hit points do.
                hpLine.value -= (int)damage * hpSizeMove;
            }
        }

        /// <summary>
        /// Fills every Text under the window's parent, sibling windows included, by its object
        /// name. The defeat text is tested first because its name also contains "dungeon_window".
        /// Each text has its own try, so one failure is logged and the rest are still filled. A
        /// null window or parent changes nothing.
        /// </summary>
        private void setLocalizationText(GameObject window)
        {
            if (window != null)
            {
                Transform parentWindow = window.transform.parent;
                if (parentWindow != null)
                {
                    Text[] arrText = parentWindow.gameObject.GetComponentsInChildren<Text>();
                    foreach (var text in arrText)
                    {
                        try
                        {
                            if (text.name.Contains("dungeon_window_defeat_text"))
                            {
                                text.text = Localization.Get(text.name) + costContinue + Localization.Get("dungeon_window_defeat_text_crystals");
                            }
                            else if (text.name.Contains("dungeon_window"))
                            {
                                text.text = Localization.Get(text.name);
                            }
                            else if (text.name.Contains("text_reward_count"))
                            {
                                text.text = dungeonRewardItemCount.ToString();
                            }
                            else if (text.name.Contains("text_crystall_count"))
                            {
                                text.text = rewardForWin.ToString();
                            }
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For example, item type PICK with id 3 loads "SpriteDungeon/pick_3". Unknown types return
        /// null, and a missing resource also gives null, which leaves the caller's image unchanged.
        /// </summary>
        private Sprite getRewardSprite(int itemType, int itemId)
        {
            Sprite retSprite = null;
            string path = string.Empty;
            switch (itemType)
            {
                case (int)ItemsType.MOVE:
                    path = "moves_";
                    break;
                case (int)ItemsType.PICK:
                    path = "pick_";
                    break;
                case (int)ItemsType.BUFF:
                    path = "buff_";
                    break;
                case (int)ItemsType.CONSUMABLE:
                    path = "ri_";
                    break;
            }

            if (path != string.Empty)
            {
                path += itemId;
                retSprite = Resources.Load<Sprite>("SpriteDungeon/" + path);
            }
            return retSprite;
        }

    #region begigGame and endGame

    /// <summary>
    /// Resets all state for a new run and leaves the game stopped behind the start window. The
    /// player must already hold full hit points, since both the bar step and hpPlayer are read from
    /// them here.
    /// </summary>
    public void StartDungeon(int dungeonLevel, float dungeonDuration, float dungeonDeltaTime, int dungeonRewardCrystals, int dungeonRewardItemType, int dungeonRewardItemId, int dungeonRewardItemCount, int payment, List<int> listMonsters, List<IWave> listWaves)
        {
            if (listDungeonBg != null && dungeonLevel < listDungeonBg.Count)
            {
                panelBackground.sprite = listDungeonBg[dungeonLevel];
            }
            listFightingMonsterIndexes = listMonsters;
            Debug.Log("dungeonDuration = " + dungeonDuration + "; dungeonDeltaTime = " + dungeonDeltaTime);
            battleDescription = new BattleWaveImpl(dungeonDuration, dungeonDeltaTime, listWaves);
            // Spawning uses the waves as returned by the battle description, not the list passed
            // in.
            this.listWaves = battleDescription.GetWaves();
            isWave = false;
            currentWave = null;
            // The first wave becomes current at once; with no waves, spawning uses only
            // timePeriod.
            if (this.listWaves.Count > 0)
            {
                nextWaveIndex = 0;
                currentWave = this.listWaves[nextWaveIndex];
                Debug.Log("wave " + nextWaveIndex + ": start=" + currentWave.GetStartTime() + "; dur=" + currentWave.GetDuration() + "; delta=" + currentWave.GetDelta());
            }
            battleLine.value = 0;
            battleLineSizeMove = 1f / battleDescription.GetBattleDuration();
            timePeriod = battleDescription.GetDeltaCreateMonstersBetweenWaves();
            // The first monster comes one between-wave period after StartGame.
            timeDelay = timePeriod;
            gameTimer = 0.0f;
            hpLine.value = 1;
            hpSizeMove = 1f / player.GetInt(PersonParamType.HIT_POINT);
            hpPlayer = player.GetInt(PersonParamType.HIT_POINT);
            rewardForWin = dungeonRewardCrystals;
            costContinue = payment;

            this.dungeonRewardItemType = dungeonRewardItemType;
            this.dungeonRewardItemId = dungeonRewardItemId;
            this.dungeonRewardItemCount = dungeonRewardItemCount;
            if (imgReward != null)
            {
                Sprite imgRewardItem = getRewardSprite(dungeonRewardItemType, dungeonRewardItemId);
                if (imgRewardItem != null)
                {
                    imgReward.sprite = imgRewardItem;
                }
            }

            // Only the start window stays visible; the panel stays hidden until StartGame.
            battleObjectsPanel.gameObject.SetActive(false);
            windowDefeat.SetActive(false);
            windowNoCrystals.SetActive(false);
            windowWin.SetActive(false);
            windowStart.SetActive(true);
            setLocalizationText(windowStart);
        }

        /// <summary>
        /// gameTimer stays at zero until this runs, so the battle duration counts from here.
        /// </summary>
        public void StartGame()
        {
            windowStart.SetActive(false);
            battleObjectsPanel.gameObject.SetActive(true);
            stopGame = false;
        }
        
        /// <summary>
        /// Time.timeScale 0.1 slows everything driven by deltaTime instead of pausing it. The
        /// hidden panel stops its monsters' Update calls.
        /// </summary>
        public void DefeatGame()
        {
            stopGame = true;
            battleObjectsPanel.gameObject.SetActive(false);
            windowDefeat.SetActive(true);
            setLocalizationText(windowDefeat);
            Time.timeScale = 0.1f;
            FindObjectOfType<SoundManager>().PauseBackgroundClip();
            FindObjectOfType<SoundManager>().OnDefeatDungeon();
        }

        /// <summary>
        /// игрок закрывает окно проигрыша, использую кнопки Заново или Закрыть
        /// </summary>
        public void DefeatCloseGame()
        {
            // The panel is inactive after defeat, so includeInactive is needed to find the
            // monsters.
            MonsterCliker[] arrMonsters = battleObjectsPanel.GetComponentsInChildren<MonsterCliker>(true);
            for (int i = arrMonsters.Length - 1; i >= 0; i--)
            {
                MonsterCliker monster = arrMonsters[i];
                DestroyObject(monster.gameObject);
            }
            StopDungeon();
        }
        /// <summary>
        /// игрок продолжает после проигрыша
        /// </summary>
        public void DefeatContinueGame()
        {
            // With too few diamonds the no-crystals window opens over the defeat window, and the
            // battle stays stopped.
            if (Singleton<PlayerStat>.Instance.Diamonds < costContinue)
            {
                NoCrystalWindow();
                return;
            }
            //reduce player crystals
            Singleton<SocketScript>.Instance.SetDungeonPayment(costContinue);
            // After a killing blow hit points are zero, so adding hpPlayer brings them back to the
            // start value. Monsters stay where they were.
            player.ChangeParam(PersonParamType.HIT_POINT, hpPlayer);
            windowDefeat.SetActive(false);
            battleObjectsPanel.gameObject.SetActive(true);
            hpLine.value = 1;
            Time.timeScale = 1;
            stopGame = false;
            FindObjectOfType<SoundManager>().UnPauseBackgroundClip();

        }

        private void NoCrystalWindow()
        {
            windowNoCrystals.SetActive(true);
            setLocalizationText(windowNoCrystals);
        }

        public void WinGame()
        {
            stopGame = true;
            battleObjectsPanel.gameObject.SetActive(false);
            // As on defeat, time is slowed to 0.1 until StopDungeon restores it.
            Time.timeScale = 0.1f;
            windowWin.SetActive(true);
            setLocalizationText(windowWin);
            FindObjectOfType<SoundManager>().StopBackgroundClip();
            FindObjectOfType<SoundManager>().PlayWinSound();
        }

        public void WinGameContinue()
        {
            // The reward is sent before the windows close and the dungeon stops.
            Singleton<SocketScript>.Instance.SetDungeonReward(rewardForWin, dungeonRewardItemType, dungeonRewardItemId, dungeonRewardItemCount);
            StopDungeon();
        }
        
        private void StopDungeon()
        {
            windowStart.SetActive(false);
            windowDefeat.SetActive(false);
            windowNoCrystals.SetActive(false);
            windowWin.SetActive(false);

            battleObjectsPanel.gameObject.SetActive(false);
            Time.timeScale = 1;
            // ChangeParam adds, so the difference is passed; for example, 40 of 100 left adds 60.
            player.ChangeParam(PersonParamType.HIT_POINT, hpPlayer - player.GetInt(PersonParamType.HIT_POINT));
            hpLine.value = 1;

            // The GUI manager is told last, after windows, time scale and hit points are reset.
            Singleton<GUIManager>.Instance.StopDungeon();
        }
    #endregion
    }
}
