/*
 * Shows or hides the statistics panel to match the chat toggle. OnCompleteiTweenHideChatPanel
 * deactivates the panel after the Hide tween.
 */
using UnityEngine;

public class ShowHideiTweenPanelChat : Singleton<ShowHideiTweenPanelChat> {
    public GameObject panelStat;
    public UIToggle panelStatToggle;

    // Called from the chat toggle's change callback, like ShowHideiTweenPanelZoom's statistics panel.
    public void ToggleChatPanel(){
        // Reads UIToggle.current, so this must run from a toggle's change callback.
        if (UIToggle.current.value == true) {
            panelStat.SetActive (true);
            iTweenEvent.GetEvent (panelStat, "Show").Play ();
        } else if (panelStat.activeSelf) {
            iTweenEvent.GetEvent (panelStat, "Hide").Play ();
        }
    }
    public void OnCompleteiTweenHideChatPanel(){
        panelStat.SetActive (false);
    }
}
