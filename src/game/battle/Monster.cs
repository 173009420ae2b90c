/*
 * Drives one battle monster's Animator and keeps its stats in an integer table keyed by
 * PersonParamType. SetParam seeds that table, SetDamage lowers hit points and picks the Damage or
 * Death animation, and clicks start the monster's turn only while no animation flag is set.
 * Monster events go out through static delegates carrying the monster's id, which GetId reads from
 * the INDEX entry. End-of-animation methods clear the flags and raise the click delegate again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.battle
{
    public class Monster : MonoBehaviour, IMonster, IPerson
    {
        /// <summary>
        /// The delegates are static, so one subscriber hears from every monster and tells them
        /// apart by the id argument.
        /// </summary>
        public delegate void MonsterAttackDelegate(int monsterId);
        public delegate void MonsterClickActionDelegate(int monsterId);

        private int id;

        public static MonsterAttackDelegate OnMonsterAttack;
        public static MonsterClickActionDelegate OnMonsterClickAction;

        private Animator anim;

        private Dictionary<PersonParamType, int> monsterParam = new Dictionary<PersonParamType, int>();

        /// <summary>
        /// The Animator is cached here, so every animation method relies on this GameObject having
        /// one.
        /// </summary>
        private void Awake()
        {
            anim = GetComponent<Animator>();
        }

        public void AttackToPlayer()
        {
            OnMonsterAttack(GetId());
        }

        public void EndAttackAnimation()
        {
            anim.SetBool("Attack", false);
        }

        /// <summary>
        /// Damage is checked before Death, and only one of the two is cleared per call.
        /// </summary>
        public void EndDamageAnimation()
        {
            if (anim.GetBool("Damage"))
            {
                anim.SetBool("Damage", false);
            }
            else if (anim.GetBool("Death"))
            {
                anim.SetBool("Death", false);
            }

            OnMonsterClickAction(GetId());
        }

        /// <summary>
        /// Clicks are ignored while any of the three animation flags is set, so a monster cannot
        /// act mid-animation.
        /// </summary>
        public void OnClick() 
        {
            if (anim.GetBool("Damage") || anim.GetBool("Attack") || anim.GetBool("Death"))
            {
                return;
            }

            Debug.Log("OnClick: " + name);
            OnMonsterClickAction(GetId());
        }

        public void OnClick2() 
        {
        }

        public void GetAttackAction()
        {
            anim.SetBool("Attack", true);
        }

        public void GetSpecialAction()
        {
        }

        public void GetFleeAction()
        {
            Debug.Log("Flee action: " + name);
        }

        /// <summary>
        /// A uniform draw above 0.95 gives roughly a one-in-twenty chance of true.
        /// </summary>
        private bool IsCriticalDamage()
        {
            return Random.Range(0f, 1f) > 0.95f ? true : false;
        }

        /// <summary>
        /// Damage is capped at the current hit points so they stop at zero: with 40 HP, a hit of 55
        /// becomes 40, sets Death, and leaves 0; a hit of 15 sets Damage and leaves 25.
        /// </summary>
        public void SetDamage(int damage)
        {
            if (damage >= GetInt(PersonParamType.HIT_POINT))
            {
                damage = GetInt(PersonParamType.HIT_POINT);
                anim.SetBool("Death", true);
            }
            else
            {
                anim.SetBool("Damage", true);
            }
            
            ChangeParam(PersonParamType.HIT_POINT, -damage);
            Debug.Log("" + name + " has " + GetInt(PersonParamType.HIT_POINT) + " HP");
        }

        /// <summary>
        /// Destroys the whole GameObject, not only this component.
        /// </summary>
        public void DeleteMonster()
        {
            DestroyObject(this.gameObject);
        }

        #region From IPerson interface

        /// <summary>
        /// Overwrites any earlier value with 1 or 0 instead of adding to it.
        /// </summary>
        public void ChangeParam(PersonParamType type, bool value)
        {
            int val = value ? 1 : 0;
            if (monsterParam.ContainsKey(type))
            {
                monsterParam[type] = val;
            }
            else
            {
                monsterParam.Add(type, val);
            }
        }
        
    	/// <summary>
    	/// Adds to an existing entry rather than replacing it, so calling SetParam twice doubles
    	/// the seeded stats.
    	/// </summary>
    	public void ChangeParam(PersonParamType type, int value)
        {
            if (monsterParam.ContainsKey(type))
            {
                monsterParam[type] = monsterParam[type] + value;
            }
            else
            {
                monsterParam.Add(type, value);
            }
    	}

        /// <summary>
        /// Any positive value reads as true, and a missing entry reads as false.
        /// </summary>
        public bool GetBoolean(PersonParamType type)
        {
            if (monsterParam.ContainsKey(type))
            {
                return monsterParam[type] > 0 ? true : false;
            }
            return false;
        }

        /// <summary>
        /// A missing entry reads as 0, so GetId returns 0 before SetParam runs.
        /// </summary>
        public int GetInt(PersonParamType type)
        {
            if (monsterParam.ContainsKey(type))
            {
                return monsterParam[type];
            }
            return 0;
        }

        public void SetCharacter(List<object> listParams)
        {
        }
       #endregion

        #region From IMonster interface
        public int GetId()
        {
            return GetInt(PersonParamType.INDEX);
        }


        /// <summary>
        /// Indexes 0 to 3 pick a fixed stat row, for example index 2 gives 60 HP, 30 attack and 70
        /// defence. Any other index stores INDEX 100 rather than the given index. The level is
        /// stored but does not change these numbers.
        /// </summary>
        public void SetParam(int index, int lvl)
        {
            switch (index)
            {
                case 0:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 40);
                    ChangeParam(PersonParamType.ATTACK, 20);
                    ChangeParam(PersonParamType.DEFENCE, 50);
                    break;
                case 1:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 50);
                    ChangeParam(PersonParamType.ATTACK, 25);
                    ChangeParam(PersonParamType.DEFENCE, 60);
                    break;
                case 2:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 60);
                    ChangeParam(PersonParamType.ATTACK, 30);
                    ChangeParam(PersonParamType.DEFENCE, 70);
                    break;
                case 3:
                    ChangeParam(PersonParamType.INDEX, index);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 100);
                    ChangeParam(PersonParamType.ATTACK, 30);
                    ChangeParam(PersonParamType.DEFENCE, 80);
                    break;
                default:
                    ChangeParam(PersonParamType.INDEX, 100);
                    ChangeParam(PersonParamType.LEVEL, lvl);
                    ChangeParam(PersonParamType.HIT_POINT, 1000);
                    ChangeParam(PersonParamType.ATTACK, 200);
                    ChangeParam(PersonParamType.DEFENCE, 500);
                    break;
            }
        }
    #endregion
    }
}
