/*
 * Passes the dialog's No and Yes buttons to the BattleManager on the object tagged GameController,
 * as BACK and ATTACK_END. Awake looks it up once, and if the object or the component is missing,
 * both buttons do nothing.
 */
using UnityEngine;
    using UnityEngine.UI;

namespace game.battle
{
    public class DialogAction : MonoBehaviour
    {
        public Text btnNo;
        public Text btnYes;
        public Text textInfo;
        
        private BattleManager battleManager;
        void Awake()
        {
            GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
            if (gameControllerObject != null)
            {
                battleManager = gameControllerObject.GetComponent<BattleManager>();
            }
        }

        public void SetActions(TypeDialogAction type, string action)
        {
        }

        public void ActionNo()
        {
            if (battleManager != null)
            {
                battleManager.SetDialogAction(ActionType.BACK);
            }
        
        }

        public void ActionYes()
        {
            if (battleManager != null)
            {
                battleManager.SetDialogAction(ActionType.ATTACK_END);
            }
        }
    }
}
