/*
 * Shows the main menu by activating it and playing its iTween "Show". Hiding plays "Hide" only
 * while the panel is active, and OnCompleteiTweenHideMainMenu deactivates it when that tween ends.
 */
using UnityEngine;

public class ShowHideiTweenMainMenu : Singleton<ShowHideiTweenMainMenu> {
    public GameObject panelMainMenu;
    public GameObject panelButtonJob;
    public GameObject panelButtonNewBonusUser;

    public void ShowWindows(){
        panelMainMenu.SetActive (true);
        iTweenEvent.GetEvent (panelMainMenu, "Show").Play ();
    }
    public void HideWindows(){
        if (panelMainMenu.activeSelf) {
            iTweenEvent.GetEvent (panelMainMenu, "Hide").Play ();
        }
    }
    public void OnCompleteiTweenHideMainMenu(){
        panelMainMenu.SetActive (false);
    }
}
