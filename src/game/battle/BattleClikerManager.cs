/*
 * Runs a turn-based dungeon made of successive battles. Awake gets the player and a dictionary
 * whose "battles" entry lists each battle's monster prefab ids, and InitDungeon starts the first
 * battle through EndBattle. Update lets the monsters in listFightingMonsters attack in turn, one
 * per timer interval, and after the last one calls EndBattleRound, which removes dead monsters and
 * moves to the next battle once none are left. Monster events subscribed in OnEnable report
 * attacks, which damage the player, and clicks, which alternate between hitting a monster and
 * ending the round. Running out of battles, or the player's hit points reaching zero, loads
 * BeginScene.
 */
using UnityEngine.SceneManagement;
    using System.Collections.Generic;
    using UnityEngine.UI;
    using System;
    using UnityEngine;
    using Random = UnityEngine.Random;

namespace game.battle
{
    public class BattleClikerManager : MonoBehaviour
    {
        public Transform groupOfMonsters;
        public Transform dialogWindow;
        public Slider hpLine;
        private float hpSizeMove;
        
        /// <summary>
        /// List order sets the turn order, and each monster's id given by SetParam is its position
        /// when added.
        /// </summary>
        private List<IMonster> listFightingMonsters = new List<IMonster>();
        /// <summary>
        /// Index of the monster that acted last; -1 means the next turn starts from the first
        /// monster.
        /// </summary>
        private int indexActionMonster = -1;
        public List<GameObject> prefabsList = new List<GameObject>();

        private float timer = 1.0f; //Setup time, how long have to wait
        private float remainTime = 1.0f;

        private IDungeonModel dungeonModel;
        private int battleCount;
        private int battleCurrentNumber;
        /// <summary>
        /// Each entry is a List&lt;object&gt; of monster prefab ids boxed as long.
        /// </summary>
        private List<object> listBattles;
        private IPerson player;

        private ActionType playerActionType;


        /// <summary>
        /// The events are static, so removing the handlers in OnDisable stops calls into a disabled
        /// or destroyed manager.
        /// </summary>
        private void OnEnable()
        {
            Monster.OnMonsterAttack += EndMonsterAttack;
            Monster.OnMonsterClickAction += MonsterClick;
        }
    
        private void OnDisable()
        {
            Monster.OnMonsterAttack -= EndMonsterAttack;
            Monster.OnMonsterClickAction -= MonsterClick;
        }

    #region battle and dungeon
    /// <summary>
    /// Получить параметры и нарисовать префабы монстров
    /// (Монстры заранее заготовлены, видимо, нужно их инициализировать
    /// и, исходя из состояния, определить параметры для рисования префабов )
    /// </summary>
        public void InitBattle(List<object> listMonsters)
        {
            // Clears the previous battle's monsters and restarts turn order.
            listFightingMonsters.Clear();
            indexActionMonster = -1;
            int monsterId;
            int countMonster = 0;
            for (int i = 0; i < listMonsters.Count; i++)
            {
                // Ids arrive boxed as long, so they are unboxed to long before the int cast; any
                // other boxed type throws InvalidCastException.
                monsterId = (int)(long) listMonsters[i];
                GetMonster(monsterId, countMonster);
                countMonster++;
            } 
        }

        public void EndBattleRound()
        {
            // LoadScene takes effect later, so the rest of this method still runs after a loss.
            if (player.GetInt(PersonParamType.HIT_POINT) <= 0)
            {
                Debug.Log("You lose");
                EndDungeon();
            }

            // The loop goes backwards so removing an item does not skip the next one.
            for (int i = listFightingMonsters.Count - 1; i > -1; i--)
            {
                if (listFightingMonsters[i].GetInt(PersonParamType.HIT_POINT) <= 0)
                {
                    IMonster monster = listFightingMonsters[i];
                    listFightingMonsters.Remove(monster);
                    monster.DeleteMonster();
                }
            }

            if (listFightingMonsters.Count == 0)
            {
                Debug.Log("You win battle");
                EndBattle();
            }
        }


        /// <summary>
        /// With no "battles" key or an empty list, no battle starts. Starting battleCurrentNumber
        /// at -1 makes EndBattle's increment open battle 0.
        /// </summary>
        public void InitDungeon(Dictionary<string, object> battleDictionary)
        {
            if (battleDictionary.ContainsKey("battles"))
            {
                listBattles = (List<object>)battleDictionary["battles"];
                battleCount = listBattles.Count;
                battleCurrentNumber = -1;
                if (listBattles.Count > 0)
                {
                    EndBattle();
                }
            }
        }

        /// <summary>
        /// Конец сражения. Переход к следующему сражению в данжне
        /// </summary>
        public void EndBattle()
        {
            // For example, with 3 battles the numbers 0, 1 and 2 start battles, and 3 leaves the
            // dungeon.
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

        /// <summary>
        /// Конец данжа. Победа или поражение игрока
        /// </summary>
        public void EndDungeon()
        {
            SceneManager.LoadScene("BeginScene");
        }

    #endregion
    /// <summary>
    /// Runs before Start, so the player exists when Start reads its hit points.
    /// </summary>
    void Awake()
        {
            dungeonModel = new DungeonManager();
            player = dungeonModel.GetPlayerParam();
            Dictionary<string, object> battleDictionary = dungeonModel.GetDungeonParam();
            InitDungeon(battleDictionary);
        }

        /// <summary>
        /// The id must be a valid index into prefabsList. The first three monsters sit at x 0, -3.3
        /// and 3.3, and any later ones at 0.
        /// </summary>
        private void GetMonster(int idMonster, int countMonster)
        {
            GameObject monster = Instantiate(prefabsList[idMonster], groupOfMonsters);
            float offsetX = 0;
            switch (countMonster)
            {
                case 0 :
                    offsetX = 0;
                    break;
                case 1:
                    offsetX = -3.3f;
                    break;
                case 2:
                    offsetX = 3.3f;
                    break;
                default:
                    
                    break;
            }            
            monster.transform.localPosition = new Vector3(offsetX, 0, 0);
            IMonster monsterObject = monster.GetComponent<IMonster>();
            listFightingMonsters.Add(monsterObject);
            monsterObject.SetParam(listFightingMonsters.Count - 1, idMonster);
        }

        void Start()
        {
            playerActionType = ActionType.ATTACK;
            hpLine.value = 1;
            hpSizeMove = 1f / player.GetInt(PersonParamType.HIT_POINT);
        }

        /// <summary>
        /// Every timer seconds one monster acts; with three monsters the indexes run 0, 1, 2, then
        /// the round ends and order restarts at 0.
        /// </summary>
        void Update()
        {
            if (remainTime <= 0)
            {
                if (indexActionMonster >= listFightingMonsters.Count - 1)
                {
                    indexActionMonster = -1;
                    EndBattleRound();
                }
                indexActionMonster++;
                // The round end empties the list when the last battle is won, and then no monster
                // acts.
                if (indexActionMonster < listFightingMonsters.Count)
                {
                    listFightingMonsters[indexActionMonster].GetAttackAction();
                }
                remainTime = timer;
            }
            else
            {
                remainTime -= Time.deltaTime;
                Debug.Log(remainTime);
            }
        }



        private void EndMonsterAttack(int monsterId)
        {
            // Damage is 0.6 × monster attack − player defence / 10, raised to 1 when negative and
            // truncated when subtracted; a killing blow sets hit points to exactly zero.
            IMonster monster = listFightingMonsters.Find(x => x.GetId() == monsterId);
            float damage = 0.6f * monster.GetInt(PersonParamType.ATTACK) - player.GetInt(PersonParamType.DEFENCE) / 10f;
            if (damage < 0)
            {
                damage = 1;
            }
            if (damage >= player.GetInt(PersonParamType.HIT_POINT))
            {
                player.ChangeParam(PersonParamType.HIT_POINT, -player.GetInt(PersonParamType.HIT_POINT));
                EndBattleRound();
			}
            else
            {
                player.ChangeParam(PersonParamType.HIT_POINT, (int)-damage);
                hpLine.value -= (int)damage  * hpSizeMove;
                // дайже если скаждой атакой обновляется округленное здоровье, все равно ддалее идет задержка в 1 секунду
                
                Debug.Log("Monster attack: " + damage + ". Player has " + player.GetInt(PersonParamType.HIT_POINT) + " HP");
                // When the last monster in turn order has attacked, the round ends here as well as
                // in Update.
                if (indexActionMonster >= (listFightingMonsters.Count - 1))
                {
                    EndBattleRound();
                }
            }
        }

        /// <summary>
        /// Clicks alternate: in ATTACK the clicked monster takes damage and the state moves to
        /// ATTACK_END, and the next click on any monster ends the round and returns to ATTACK.
        /// </summary>
        private void MonsterClick(int monsterId)
        {
            if (playerActionType == ActionType.ATTACK)
            {
                IMonster monster = listFightingMonsters.Find(x => x.GetId() == monsterId);
                // A negative result is raised to 1, as for the monsters' attacks.
                float damage = player.GetInt(PersonParamType.ATTACK) * 0.6f - monster.GetInt(PersonParamType.DEFENCE) / 10f;
                if (damage < 0)
                {
                    damage = 1;
                }
                monster.SetDamage((int)damage);
                playerActionType = ActionType.ATTACK_END;
            }
            else if (playerActionType == ActionType.ATTACK_END)
            {
                EndBattleRound();
                playerActionType = ActionType.ATTACK;
            }
            else if (playerActionType == ActionType.SPECIAL_ATTACK)
            {
                
            }
        }
    }
}
