/*
 * Drives one battle button. ActionManager assigns the button an action type, which sets its
 * localized label, and a click broadcasts that type through a static delegate. Clicks are dropped
 * until Start has found the BattleManager on the object tagged GameController, and also while that
 * manager reports a monster turn.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game.battle
{
    /* Класс - действия игрока */
    public class ActionPlayer : MonoBehaviour
    {
        public delegate void PlayerActionChooseDelegate(ActionType actionType);
        /// <summary>
        /// Static, so every button shares one subscriber list.
        /// </summary>
        public static PlayerActionChooseDelegate OnPlayerActionChoose;

        public ActionType actionType;
        private IBattle battleManager;
        private Text buttonText;

        /* выбрали действие */
        public void ClickAction(){
            if (battleManager != null && !battleManager.IsMonsterTurn()){
                OnPlayerActionChoose(actionType);
            }
        }

        void Start()
        {
            GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
            if (gameController != null){
                battleManager = gameController.GetComponent<BattleManager>();
            }

            // SetActionType writes to this label, so Start has to run before any type is assigned.
            buttonText = gameObject.GetComponentInChildren<Text>();
        }

        /* выстaвляем тип действия и выбираем текст */
        public void SetActionType(ActionType actionType){
            this.actionType = actionType;
            // Types with no case here, such as NONE, keep whatever label the button already had.
            switch (actionType){
                case ActionType.ATTACK: {
                        buttonText.text = Localization.Get("Attack");
                        break;
                    }
                case ActionType.SPECIAL_ATTACK: {
                        buttonText.text = Localization.Get("Special");
                        break;
                    }
                case ActionType.FLEE: {
                        buttonText.text = Localization.Get("Flee");
                        break;
                    }
                case ActionType.BACK: {
                        buttonText.text = Localization.Get("Back");
                        break;
                    }
            }
        }
    }
}
