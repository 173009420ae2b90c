/*
 * Shows the level selection panel with its iTween "Show" and, while it is active, hides it with
 * "Hide". OnCompleteiTweenHidePanelSelectLevel then deactivates it.
 */
using UnityEngine;

public class ShowHideiTweenPanelSelectLevel : Singleton<ShowHideiTweenPanelSelectLevel> {
    public GameObject panelSelectLevel;

    public void ShowWindows(){
        panelSelectLevel.SetActive (true);
        iTweenEvent.GetEvent (panelSelectLevel, "Show").Play ();
    }
    public void HideWindows(){
        if (panelSelectLevel.activeSelf) {
            iTweenEvent.GetEvent (panelSelectLevel, "Hide").Play ();
        }
    }
    public void OnCompleteiTweenHidePanelSelectLevel(){
        panelSelectLevel.SetActive (false);
    }
}
