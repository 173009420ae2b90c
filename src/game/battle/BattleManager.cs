/*
 * Runs a dungeon as a series of battles. Awake loads the player and a list of battles from a
 * DungeonManager, and each battle spawns monster prefabs by id; winning the last battle or losing
 * all HP loads BeginScene. Player input arrives through static events from ActionPlayer buttons
 * and Monster clicks, which move playerActionType through NONE, ATTACK and ATTACK_END. After the
 * player's strike, Update lets the monsters act one at a time, and each monster's attack event
 * triggers the next. An indexActionMonster above -1 marks the monster turn and blocks button
 * clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace game.battle
{
    public class BattleManager : MonoBehaviour, IBattle, IDungeon
    {
        /// <summary>
        /// Living monsters of the current battle; their order here is the order they attack in.
        /// Dead ones are removed after each player strike.
        /// </summary>
        private List<IMonster> listFightingMonsters = new List<IMonster>();
        public Transform groupOfMonsters;
        public Transform dialogWindow;
        public List<GameObject> prefabsList = new List<GameObject>();
        public ActionManager actionManager;
        public Slider hpLine;
        /// <summary>
        /// Slider fraction per hit point, computed once at Start from the player's HP.
        /// </summary>
        private float hpSizeMove;
        /// <summary>
        /// -1 outside the monster turn; otherwise the list index of the monster now acting.
        /// </summary>
        private int indexActionMonster = -1;
        public ActionType playerActionType = ActionType.NONE;
        /// <summary>
        /// One-shot flag that Update reads to let the next monster act on the following frame.
        /// </summary>
        public bool monsterTurn;

        private IDungeonModel dungeonModel;
        private int battleCount;
        /// <summary>
        /// Starts at -1 so that the first EndBattle call moves it to 0.
        /// </summary>
        private int battleCurrentNumber;
        private List<object> listBattles;
        private IPerson player;

        private void OnEnable()
        {
            Monster.OnMonsterAttack += EndMonsterAttack;
            Monster.OnMonsterClickAction += MonsterClick;
            // These are static events, so the handlers have to be removed in OnDisable or a
            // disabled manager would stay subscribed.
            ActionPlayer.OnPlayerActionChoose += EndProcessBtnAction;
        }

        private void OnDisable()
        {
            Monster.OnMonsterAttack -= EndMonsterAttack;
            Monster.OnMonsterClickAction -= MonsterClick;
            ActionPlayer.OnPlayerActionChoose -= EndProcessBtnAction;
        }

        public void InitBattle(List<object> listMonsters)
        {
            listFightingMonsters.Clear();
            int id;
            int count = 0;
            for (int i = 0; i < listMonsters.Count; i++)
            {
                // Each entry has to be a boxed Int64, because unboxing it straight to int would
                // throw. The value is used as a prefab index.
                id = (int)(Int64)listMonsters[i];
                GetMonster(id, count);
                count++;
            }

            // Clearing the flag here also cancels the monster turn requested by the click that won
            // the previous battle.
            monsterTurn = false;
        }

        /**
         * конец раунда боя
         */
        public void EndBattleRound(bool monsterTurnEnd)
        {
            if (monsterTurnEnd)
            {
                // Resetting to -1 ends the monster turn, so IsMonsterTurn returns false and the
                // buttons accept clicks again.
                indexActionMonster = -1;
                //you lose
                if (player.GetInt(PersonParamType.HIT_POINT) <= 0)
                {
                    Debug.Log("You lose");
                    EndDungeon();
                }
            }
            else
            {
                // Walks backwards so that removing an entry does not shift the entries still to be
                // checked.
                for (int i = listFightingMonsters.Count - 1; i > -1; i--)
                {
                    if (listFightingMonsters[i].GetInt(PersonParamType.HIT_POINT) <= 0)
                    {
                        IMonster monster = listFightingMonsters[i];
                        listFightingMonsters.Remove(monster);
                        monster.DeleteMonster();
                    }
                }
                //you win
                if (listFightingMonsters.Count == 0)
                {
                    Debug.Log("You win battle");
                    // Moves on to the next battle, or loads BeginScene if this was the last one.
                    EndBattle();
                }
            }
        }

        /* инициалиация данных пользователя по подземелью */
        public void InitDungeon(Dictionary<string, object> battleDictionary)
        {
            if (battleDictionary.ContainsKey("battles"))
            {
                listBattles = (List<object>)battleDictionary["battles"];
                battleCount = listBattles.Count;
                battleCurrentNumber = -1;
                if (listBattles.Count > 0){
                    EndBattle();
                }
            }
        }

        public void EndBattle()
        {
            battleCurrentNumber++;
            if (battleCurrentNumber < battleCount)
            {
                InitBattle((List<object>)listBattles[battleCurrentNumber]);
            }
            else
            {
                EndDungeon();
            }
        }

        public void EndDungeon()
        {
            SceneManager.LoadScene("BeginScene");
        }

        void Awake()
        {
            dungeonModel = new DungeonManager();
            player = dungeonModel.GetPlayerParam();
            Dictionary<string, object> dataDictionary = dungeonModel.GetDungeonParam();
            InitDungeon(dataDictionary);
        }

        void Start ()
        {
            playerActionType = ActionType.NONE;
            actionManager.SetActions(playerActionType);
            hpLine.value = 1f;
			// Example: 50 HP gives 0.02, so an 11-point hit lowers the slider by 0.22.
			hpSizeMove = 1f / player.GetInt(PersonParamType.HIT_POINT);
		}

        void Update()
        {
            if (monsterTurn){
                monsterTurn = false;
                // The first pass moves the index from -1 to 0. EndMonsterAttack sets the flag
                // again for each later monster.
                indexActionMonster ++;
                MonsterAction();
            }
        }

        /* монстры атакуют */
        public bool IsMonsterTurn()
        {
            return indexActionMonster > -1;
        }

        /* конструктор монстров */
        private void GetMonster(int idMonster, int countMonster)
        {
            GameObject monsterObject = Instantiate(prefabsList[idMonster], groupOfMonsters);
            float x = 0f;
            // The first three monsters sit at x 0, -2 and 2; any later ones stay at x 0.
            switch (countMonster)
            {
                case 0:
                    {
                        x = 0f;
                        break;
                    }
                case 1:
                    {
                        x = -2f;
                        break;
                    }
                case 2:
                    {
                        x = 2f;
                        break;
                    }
            }
            monsterObject.transform.localPosition = new Vector3(x, 0f, 0f);

            IMonster monster = monsterObject.GetComponent<IMonster>();
            listFightingMonsters.Add(monster);
            monster.SetParam(listFightingMonsters.Count - 1, idMonster);
        }

        /* закончился ход монстра */
        private void EndMonsterAttack(int monsterId)
        {
            // Finds the monster whose GetId matches the id carried by the event.
            IMonster attackMonster = listFightingMonsters.Find(x => x.GetId() == monsterId);

            // Example: monster attack 10 against player defence 50 gives 6 - 5 = 1. A result
            // between 0 and 1 truncates to 0 when it is applied.
            float playerDamage = 0.6f * attackMonster.GetInt(PersonParamType.ATTACK) - player.GetInt(PersonParamType.DEFENCE) / 10f;
            if (playerDamage < 0){
                playerDamage = 1;
            }
		    // A lethal hit sets HP to exactly 0 and goes straight to the end-of-round check, which
		    // loads BeginScene.
		    if (playerDamage >= player.GetInt(PersonParamType.HIT_POINT)){
                player.ChangeParam(PersonParamType.HIT_POINT, - player.GetInt(PersonParamType.HIT_POINT));
                EndBattleRound(true);
            } else {
                player.ChangeParam(PersonParamType.HIT_POINT, - (int)playerDamage);
                hpLine.value -= (int)playerDamage * hpSizeMove;
            	Debug.Log("Monster attack: " + playerDamage + ". Player has " + player.GetInt(PersonParamType.HIT_POINT) + " HP");
                // Once the last monster in the list has acted, the round closes and control
                // returns to the player. Otherwise the flag lets Update start the next monster.
                if (indexActionMonster == listFightingMonsters.Count - 1){
                    EndBattleRound(true);
                } else {
                    monsterTurn = true;
                }
            }
        }

        private void MonsterAction()
        {
            listFightingMonsters[indexActionMonster].GetAttackAction();
        }

        /* закончилось действие */
        private void EndProcessBtnAction(ActionType actionType)
        {
            Debug.Log("actionType: " + actionType);
            // After a strike lands, button presses are ignored until the next monster click ends
            // the player's turn.
            if (playerActionType == ActionType.ATTACK_END){
                return;
            }
            switch (actionType)
            {
                case ActionType.ATTACK:
                    {
                        // Attack and Special are only taken from the starting layout; pressed at
                        // any other point they do nothing.
                        if (playerActionType == ActionType.NONE)
                        {
                            playerActionType = actionType;
                            actionManager.SetActions(playerActionType);
                        }
                        break;
                    }
                case ActionType.SPECIAL_ATTACK:
                    {
                        if (playerActionType == ActionType.NONE)
                        {
                            playerActionType = actionType;
                            actionManager.SetActions(playerActionType);
                        }
                        break;
                    }
                case ActionType.FLEE:
                    {
                        // Flee shows the dialog in place of the monsters and resets the buttons.
                        SetDialogAction(actionType);
                        playerActionType = ActionType.NONE;
                        actionManager.SetActions(playerActionType);
                        break;
                    }
                case ActionType.BACK:
                    {
                        playerActionType = ActionType.NONE;
                        actionManager.SetActions(playerActionType);
                        break;
                    }
                default:
                    {
                        playerActionType = ActionType.NONE;
                        actionManager.SetActions(playerActionType);
                        break;
                    }
            }
        }

        /* монстра нажали */
        private void MonsterClick(int monsterId)
        {
            // A strike lands once Attack is chosen. Example: attack 20 against
            // defence 10 gives 12 - 1 = 11. A negative result becomes 1.
            if (playerActionType == ActionType.ATTACK){
                IMonster clickMonster = listFightingMonsters.Find(x => x.GetId() == monsterId);
                float playerDamage = player.GetInt(PersonParamType.ATTACK) * 0.6f - clickMonster.GetInt(PersonParamType.DEFENCE) / 10f;
                if (playerDamage < 0){
                    playerDamage = 1;
                }
                clickMonster.SetDamage((int)playerDamage);
                // ATTACK_END waits for one more monster click before the monsters answer.
                playerActionType = ActionType.ATTACK_END;
            } else if (playerActionType == ActionType.ATTACK_END){
                // The flag is set before dead monsters are removed, so next frame Update starts
                // the monster turn with only the survivors. If this click won the battle and
                // another battle starts, InitBattle clears the flag again.
                monsterTurn = true;
                EndBattleRound(false);
                playerActionType = ActionType.BACK;
                // Going through BACK returns playerActionType to NONE and restores the starting
                // buttons.
                EndProcessBtnAction(playerActionType);
            } else if (playerActionType == ActionType.SPECIAL_ATTACK){
            }
        }

        /* диалоги */
        public void SetDialogAction(ActionType type)
        {
            // FLEE and BACK swap which of the monster group and the dialog is visible; ATTACK_END
            // leaves the dungeon.
            if (type == ActionType.FLEE)
            {
                groupOfMonsters.gameObject.SetActive(false);
                dialogWindow.gameObject.SetActive(true);
            } else if (type == ActionType.BACK)
            {
                dialogWindow.gameObject.SetActive(false);
                groupOfMonsters.gameObject.SetActive(true);
            } else if (type == ActionType.ATTACK_END)
            {
                EndDungeon();
            }
        }

    }
}
