/*
 * Handles two panels, the menu and the mine's moves panel. Each is shown by activating it and
 * playing its iTween "Show", and hidden by playing "Hide". Each is deactivated only by its
 * OnComplete method, which runs when the Hide tween ends.
 */
using UnityEngine;

public class ShowHideiTweenMenuSelectLevel : Singleton<ShowHideiTweenMenuSelectLevel> {
    public GameObject panelMenu;
    public GameObject panelMoveMine;

    public void ShowWindows(){
        panelMenu.SetActive (true);
        iTweenEvent.GetEvent (panelMenu, "Show").Play ();
    }
    public void HideWindows(){
        // Hiding a panel that is already inactive does nothing.
        if (panelMenu.activeSelf) {
            iTweenEvent.GetEvent (panelMenu, "Hide").Play ();
        }
    }
    public void OnCompleteiTweenHideMenu(){
        panelMenu.SetActive (false);
    }

    // The moves-left panel shown while a mine is open.
    public void ShowPanelMoveMine(){
        panelMoveMine.SetActive (true);
        iTweenEvent.GetEvent (panelMoveMine, "Show").Play ();
    }
    public void HidePanelMoveMine(){
        if (panelMoveMine.activeSelf) {
            iTweenEvent.GetEvent (panelMoveMine, "Hide").Play ();
        }
    }
    public void OnCompleteiTweenHidePanelMoveMine(){
        panelMoveMine.SetActive (false);
    }
}
