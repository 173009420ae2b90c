/**
 * Менеджер действий
 * в бою
 **/
using System.Collections.Generic;
using UnityEngine;

namespace game.battle
{
    /* Класс - менеджер кнопочек игрока */
    public class ActionManager : MonoBehaviour
    {
        
        /// <summary>
        /// Child buttons in name order. SetActions addresses them by position, so slots 0, 1 and 2
        /// are the first three names.
        /// </summary>
        public List<ActionPlayer> listActions;

	    void Awake(){
            // GetComponentsInChildren is called without includeInactive, so only active buttons
            // are collected. Sorting by GameObject name fixes which button gets which slot.
            listActions = new List<ActionPlayer>(GetComponentsInChildren<ActionPlayer>());
            listActions.Sort((x, y) => x.name.CompareTo(y.name));
	    }
        /**
         * выставляем кнопочки по одной сразу в обе стороны
         */
        public void SetActions(ActionType parentAction){
            // From NONE the three slots become Attack, Special and Flee, and every listed button
            // is shown. After Attack the first slot becomes Back and the second is hidden. After
            // Special only Back stays visible.
            switch(parentAction){
				case ActionType.NONE: {
						for (int i=0; i<listActions.Count;i++){
                            ActionPlayer action = listActions[i];
                            if (i == 0){
                                action.SetActionType (ActionType.ATTACK);
                            } else if (i == 1){
                                action.SetActionType (ActionType.SPECIAL_ATTACK);
                            } else if (i == 2){
                                action.SetActionType (ActionType.FLEE);
                            }
                            action.gameObject.SetActive(true);
						}
						break;
				    }
				case ActionType.ATTACK: {
						for (int i=0; i<listActions.Count;i++){
                            ActionPlayer action = listActions[i];
                            if (i == 0){
                                action.SetActionType(ActionType.BACK);
                            } else if (i == 1){
    	                        action.gameObject.SetActive(false);
                            } else if (i == 2){
                                action.SetActionType (ActionType.FLEE);
                            }
						}
						break;
				    }
				case ActionType.SPECIAL_ATTACK: {
						for (int i=0; i<listActions.Count;i++){
                        ActionPlayer action = listActions[i];
                        if (i == 0){
                            action.SetActionType(ActionType.BACK);
                        } else if (i == 1){
                            action.gameObject.SetActive(false);
                        } else if (i == 2){
                            action.gameObject.SetActive(false);
                        }
						}
						break;
				    }
				case ActionType.BACK: {
						// BACK rebuilds the starting layout, which also reactivates the slots that
						// the Attack and Special layouts hid.
						SetActions(ActionType.NONE);
						break;
				    }
			}
        }

    }
}
