/*
 * Holds the hero's stats and attack animation for the clicker battle; BattleCliker2Manager and
 * MonsterCliker read and change its stats through IPerson. Update destroys the hero once its hit
 * points are at or below zero, and counts time since the last attack animation began so
 * AnimateAttack can end it.
 */
using System.Collections.Generic;
    using UnityEngine;

namespace game.battle
{
    /// <summary>
    /// The hero: its stats are in a dictionary, filled by the dungeon model, and missing keys
    /// read as 0.
    /// </summary>
    public class PlayerCliker : MonoBehaviour, IPerson
    {
        private Dictionary<PersonParamType, int> playerParam = new Dictionary<PersonParamType, int>();
        /// <summary>
        /// Makes sure DestroyObject is requested only once.
        /// </summary>
        private bool destroy = false;
        /// <summary>
        /// This starts at 1, and Update stops counting it at 1.
        /// </summary>
        private float timeSinceAttack = 1.0f;
        private Animator anim;
        private Animation legacyAnim;
        #region PlayerParam

        public void ChangeParam(PersonParamType type, bool value)
        {
            int intValue = (value == true) ? 1 : 0;
            if (playerParam.ContainsKey(type))
            {
                playerParam[type] = intValue;
            }
            else
            {
                playerParam.Add(type, intValue);
            }

        }

        /// <summary>
        /// Adds to an existing value; for example, HIT_POINT 100 with -7 becomes 93.
        /// </summary>
        public void ChangeParam(PersonParamType type, int value)
        {
            if (playerParam.ContainsKey(type))
            {
                playerParam[type] += value;
            }
            else
            {
                playerParam.Add(type, value);
            }
        }

        public bool GetBoolean(PersonParamType type)
        {
            if (playerParam.ContainsKey(type))
            {
                return (playerParam[type] > 0) ? true : false;
            }
            else
            {
                return false;
            }
        }

        public int GetInt(PersonParamType type)
        {
            if (playerParam.ContainsKey(type))
            {
                return playerParam[type];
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
        /// The hero's id is a fixed 0.
        /// </summary>
        public int GetId()
        {
            return 0;
        }

        #endregion

        void Awake()
        {
            anim = this.GetComponent<Animator>();
            legacyAnim = this.GetComponent<Animation>();
        }

        // Update is called once per frame
        void Update()
        {
            // A missing HIT_POINT reads as 0, so stats must be set before the first Update or the
            // hero is destroyed at once.
            if (GetInt(PersonParamType.HIT_POINT) <= 0 && destroy == false)
            {
                destroy = true;
                DestroyObject(this.gameObject);
            }
            if (timeSinceAttack < 1f)
            {
                timeSinceAttack += Time.deltaTime;
            }
        }

        /// <summary>
        /// A click with the flag clear sets it and restarts the timer; a later click clears it, but
        /// only once at least one second has passed, and clicks in between do nothing.
        /// </summary>
        public void AnimateAttack()  {
            if (anim != null && anim.GetBool("attack") == false)
            {
                anim.SetBool("attack", true);
                timeSinceAttack = 0f;
            }
            else if (anim != null && anim.GetBool("attack") == true && timeSinceAttack >= 1)
            {
                AnimateAttackEnd();
            }
        }

        public void AnimateAttackEnd()
        {
            anim.SetBool("attack", false);
           
        }
    }
}
