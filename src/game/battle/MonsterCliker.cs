/*
 * A battle monster for BattleCliker2Manager that walks toward the player and attacks. Its stats
 * live in a dictionary keyed by PersonParamType, set by SetParam from a fixed table per index, and
 * missing keys read as 0. After OnWalking(true), Update moves it left at its SPEED until it
 * reaches its attack line and then keeps the attack animation on. OnAttack reports each hit to the
 * manager, OnClick applies the player's damage or starts the death animation, and OnKillMonster
 * plays a sound and destroys the object.
 */
using System.Collections.Generic;
    using UnityEngine;

namespace game.battle
{
    public class MonsterCliker : MonoBehaviour, IPerson
    {
        public float hitPoints = 20.0f;
        public float timePeriod = 2.0f;
        /// <summary>
        /// When set, the monster stops at x -3 instead of -5.
        /// </summary>
        public bool remoteAttack;
        /// <summary>
        /// Its Animator plays "attack" when this monster's name contains "Vampire".
        /// </summary>
        public GameObject attackPrefab;

        private float timeDelay;

        // 0 - not moving, 1 - walking, 2 - attack
        private int modeWalking;

        private Animator animator;
        private ParticleSystem partSys;
        private Vector2 playerDirection;
        private Vector2 monsterSpeed;

        private PlayerCliker playerObject;
        private BattleCliker2Manager gameController;
    
        /// <summary>
        /// Stats by type; GetInt reads a missing key as 0 and GetBoolean reads it as false.
        /// </summary>
        private Dictionary<PersonParamType, int> monsterParam = new Dictionary<PersonParamType, int>();

    #region PlayerParam
    
        /// <summary>
        /// Overwrites the stat with 1 or 0, unlike the int overload.
        /// </summary>
        public void ChangeParam(PersonParamType type, bool value)
        {
            int intValue = (value == true) ? 1 : 0;
            if (monsterParam.ContainsKey(type))
            {
                monsterParam[type] = intValue;
            }
            else
            {
                monsterParam.Add(type, intValue);
            }
        
        }

        /// <summary>
        /// Adds to an existing value, so this is a change rather than a set; for example, HIT_POINT
        /// 40 with -7 becomes 33. The first call for a key stores the value.
        /// </summary>
        public void ChangeParam(PersonParamType type, int value)
        {
            if (monsterParam.ContainsKey(type))
            {
                monsterParam[type] += value;
            }
            else
            {
                monsterParam.Add(type, value);
            }
        }

        public bool GetBoolean(PersonParamType type)
        {
            if (monsterParam.ContainsKey(type))
            {
                return (monsterParam[type] > 0) ? true : false;
            }
            else
            {
                return false;
            }
        }

        public int GetInt(PersonParamType type)
        {
            if (monsterParam.ContainsKey(type))
            {
                return monsterParam[type];
            }
            else
            {
                return 0;
            }
        }

        public void SetCharacter(List<object> listParams)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns the prefab index given to SetParam, so monsters of one kind share an id.
        /// </summary>
        public int GetId()
        {
            return GetInt(PersonParamType.INDEX);
        }

        /// <summary>
        /// Indexes 0 to 9 use their table row and any other index uses the default row. Because
        /// ChangeParam adds, this must run only once per monster, right after it is created.
        /// </summary>
        public void SetParam(int index, int lvl)
        {
            switch (index) {
                case 0:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 40);
                    ChangeParam(PersonParamType.ATTACK, 20);
                    ChangeParam(PersonParamType.DEFENCE, 50);
                    ChangeParam(PersonParamType.SPEED, 4);
                    break;
                case 1:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 50);
                    ChangeParam(PersonParamType.ATTACK, 25);
                    ChangeParam(PersonParamType.DEFENCE, 60);
                    ChangeParam(PersonParamType.SPEED, 4);
                    break;
                case 2:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 60);
                    ChangeParam(PersonParamType.ATTACK, 30);
                    ChangeParam(PersonParamType.DEFENCE, 70);
                    ChangeParam(PersonParamType.SPEED, 5);
                    break;
                case 3:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 70);
                    ChangeParam(PersonParamType.ATTACK, 35);
                    ChangeParam(PersonParamType.DEFENCE, 90);
                    ChangeParam(PersonParamType.SPEED, 4);
                    break;
                case 4:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 80);
                    ChangeParam(PersonParamType.ATTACK, 40);
                    ChangeParam(PersonParamType.DEFENCE, 100);
                    ChangeParam(PersonParamType.SPEED, 3);
                    break;
                case 5:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 90);
                    ChangeParam(PersonParamType.ATTACK, 45);
                    ChangeParam(PersonParamType.DEFENCE, 110);
                    ChangeParam(PersonParamType.SPEED, 4);
                    break;
                case 6:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 100);
                    ChangeParam(PersonParamType.ATTACK, 50);
                    ChangeParam(PersonParamType.DEFENCE, 120);
                    ChangeParam(PersonParamType.SPEED, 3);
                    break;
                case 7:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 110);
                    ChangeParam(PersonParamType.ATTACK, 55);
                    ChangeParam(PersonParamType.DEFENCE, 130);
                    ChangeParam(PersonParamType.SPEED, 2);
                    break;
                case 8:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 150);
                    ChangeParam(PersonParamType.ATTACK, 70);
                    ChangeParam(PersonParamType.DEFENCE, 200);
                    ChangeParam(PersonParamType.SPEED, 2);
                    break;
                case 9:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 190);
                    ChangeParam(PersonParamType.ATTACK, 80);
                    ChangeParam(PersonParamType.DEFENCE, 220);
                    ChangeParam(PersonParamType.SPEED, 2);
                    break;
                default:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 1000);
                    ChangeParam(PersonParamType.ATTACK, 60);
                    ChangeParam(PersonParamType.DEFENCE, 200);
                    ChangeParam(PersonParamType.SPEED, 2);
                    break;
            }
        }
    
    #endregion

        /// <summary>
        /// An object tagged GameController must exist, or the next line throws. Awake runs inside
        /// Instantiate, before SetParam, so SPEED reads 0 here.
        /// </summary>
        void Awake()
        {
            animator = this.GetComponent<Animator>();
            timeDelay = timePeriod;
            partSys = this.GetComponent<ParticleSystem>();
            GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
            gameController = gameControllerObject.GetComponent<BattleCliker2Manager>();
            if (gameController != null)
            {
                playerObject = gameController.player;
            }
            monsterSpeed = new Vector2(GetInt(PersonParamType.SPEED), 0);
        }

        /// <summary>
        /// A speed of 4 takes a monster from the spawn x 12 to the line at -5, 17 units, in about
        /// 4.25 seconds.
        /// </summary>
        void Update()
        {
            if (modeWalking == 1)
            {
            // The monster stops at x -3 for remote attackers, otherwise at -5, and switches to
            // attack mode.
            if (((remoteAttack == true) && (this.transform.localPosition.x <= -3)) || this.transform.localPosition.x <= -5)
            {

                modeWalking = 2;
                animator.SetBool("walk", false);
                animator.SetBool("attack", true);
                
            }
            else
            {
                if (animator.GetBool("walk") == false)
                {
                    animator.SetBool("walk", true);
                }
                // Moves along local x by SPEED units per second, read fresh each frame.
                this.transform.Translate(new Vector2(GetInt(PersonParamType.SPEED) * (-1) * Time.deltaTime, 0f));
                
            }
            }
            else if (modeWalking == 2)
            {
                // Turns the attack flag back on each frame if something has cleared it.
                if (animator.GetBool("attack") == false)
                {
                animator.SetBool("attack", true);
                }
            }
           
        }

        public void OnAttack()
        {
            if (name.Contains("Vampire"))
            {
                attackPrefab.GetComponent<Animator>().Play("attack");
            }
            // The manager ignores the report once the battle is stopped.
            gameController.EndMonsterAttack(this);
        }

        public void OnClick()
        {
            // The player's attack animation and sound run before damage is worked out.
            playerObject.AnimateAttack();
            FindObjectOfType<SoundManager>().OnPlayerAttack();
            // A negative result is raised to 1, as for the monsters' attacks, so a player weaker
            // than the monster's defence still hurts it. A killing blow plays the death animation
            // instead of reducing hit points.
            float damage = playerObject.GetInt(PersonParamType.ATTACK) * 0.6f - GetInt(PersonParamType.DEFENCE) / 10f;
            if (damage < 0)
            {
                damage = 1;
            }
            if (damage >= GetInt(PersonParamType.HIT_POINT))
            {
                damage = GetInt(PersonParamType.HIT_POINT);
                animator.Play("death");
            }

            else
            {
                ChangeParam(PersonParamType.HIT_POINT, (int)-damage);
                if (partSys != null)
                {
                    partSys.Play();
                }
            }
        }

        /// <summary>
        /// False stops it in place (mode 0); true makes it walk, even from attack mode.
        /// </summary>
        public void OnWalking(bool mode)
        {
            modeWalking = mode ? 1 : 0;
            animator.SetBool("walk", mode);
        }

        public void OnKillMonster()
        {
            FindObjectOfType<SoundManager>().OnPlayerKillMonster();
            // Destroying the object lets the manager's win check find the panel empty.
            DestroyObject(this.gameObject);
        }

        public void AttackRemote()
        {
        }
    }
}
