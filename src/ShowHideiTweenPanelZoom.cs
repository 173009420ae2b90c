/*
 * Runs a set of UI panels (zoom, stat, user quest and global event) that open and close through
 * iTween "Show" and "Hide" events, plus two timed labels. Each show method activates its panel,
 * resets its local position and plays "Show". Each hide method plays "Hide" and relies on the
 * matching OnComplete callback to deactivate the panel. FixedUpdate counts down the quest-complete
 * message and the numeric timer label. Update closes the stat toggle on any left click that is not
 * on the toggle.
 */
using UnityEngine;

public class ShowHideiTweenPanelZoom : Singleton<ShowHideiTweenPanelZoom> {
    public GameObject panelZoom;
    public GameObject panelStat;
    public UIToggle panelStatToggle;
    public GameObject panelUserQuest;
    public GameObject panelGlobalEvent;
    public UILabel labelQuestComplete;
    public UILabel labelTimer;
    /// <summary>
    /// timerTime is the countdown in seconds started when a global event reaches state 8.
    /// timerTextComplete is how long the quest-complete label stays visible.
    /// </summary>
    private float timerTime = 60.0f;
    private float timerTextComplete = 5.0f;
    /// <summary>
    /// These hold the remaining seconds, and zero means the label is not counting. FixedUpdate only
    /// touches a label while its value is positive.
    /// </summary>
    private float visibleTimerTime = 0.0f;
    private float visibleTimerComplete = 0.0f;

    void FixedUpdate()
    {
        if (visibleTimerComplete > 0.0f) {
            visibleTimerComplete -= Time.deltaTime;
            if (visibleTimerComplete <= 0.0f) {
                visibleTimerComplete = 0.0f;
                labelQuestComplete.gameObject.SetActive(false);
            }
        }
        if (visibleTimerTime > 0.0f) {
            visibleTimerTime -= Time.deltaTime;
            // The cast truncates, so 59.7 seconds left shows "59", and the last 0.9 seconds show
            // "0".
            labelTimer.text = ((int)visibleTimerTime).ToString();
            if (visibleTimerTime <= 0.0f) {
                visibleTimerTime = 0.0f;
                labelTimer.gameObject.SetActive(false);
            }
        }

    }

     void Update()
    {
        if (Input.GetMouseButtonDown (0))
        {
            if (panelStatToggle.value)
            {
                // A click on the toggle itself is skipped so the toggle's own change is not
                // undone. Any other click, including one over no UI object (hoveredObject null),
                // closes the stat panel.
                if (UICamera.hoveredObject != null)
                {
                        if (UICamera.hoveredObject.name == panelStatToggle.name) {
                            return;
                        }
                }
                panelStatToggle.value = false;
            }
        }
    }


    public void ToggleZoomStaticPanel(){
        // UIToggle.current is the toggle whose change fired this callback. On "on", the stat panel
        // is placed at y 132 and shown, and any open global event panel is hidden.
        if (UIToggle.current.value == true) {
            panelStat.SetActive (true);
            panelStat.transform.localPosition = new Vector3 (0, 132, 0);
            iTweenEvent.GetEvent (panelStat, "Show").Play ();
            if (panelGlobalEvent.activeSelf)
            {
                HidePanelGlobal();
            }
        } else {
            if (panelStat.activeSelf) {
                panelStatToggle.value = false;

                iTweenEvent.GetEvent (panelStat, "Hide").Play ();
            }
        }
    }

    /// <summary>
    /// This runs when the "Hide" tween finishes, so the panel stays active until the animation has
    /// played.
    /// </summary>
    public void OnComplateiTweenHideZoomStaticPanel(){
        panelStat.SetActive (false);
    }
     
    public void ShowZoomPanel(){
        panelZoom.SetActive (true);
        panelZoom.transform.localPosition = new Vector3 (0, 0, 0);
        iTweenEvent.GetEvent (panelZoom, "Show").Play ();
        ShowPanelUserQuest();
    }
    public void HideZoomPanel(){
        if (panelStat.activeSelf) {
            panelStatToggle.value = false;
            iTweenEvent.GetEvent (panelStat, "Hide").Play ();
        }
        iTweenEvent.GetEvent (panelZoom, "Hide").Play ();
        HidePanelUserQuest();
    }
    public void OnComplateiTweenHideZoomPanel(){
        panelZoom.SetActive (false);
    }

    public void ShowPanelUserQuest(){
        // The panel opens only while the player has an active user quest and only if it is not
        // already shown, so "Show" is not replayed.
        if(Singleton<PlayerStat>.Instance.userQuestActive && !panelUserQuest.activeSelf){
            panelUserQuest.SetActive (true);
            panelUserQuest.transform.localPosition = new Vector3 (0, 0, 0);
            iTweenEvent.GetEvent (panelUserQuest, "Show").Play ();
        }
    }
    public void HidePanelUserQuest(){
        if(panelUserQuest.activeSelf){
        iTweenEvent.GetEvent (panelUserQuest, "Hide").Play ();
        }
        // With no active quest, the panel is deactivated at once instead of waiting for the tween
        // callback.
        if(!Singleton<PlayerStat>.Instance.userQuestActive){
            OnCompleteiTweenHideUserQuestPanel();
        }
    }
    public void OnCompleteiTweenHideUserQuestPanel(){
        panelUserQuest.SetActive (false);
    }

    public void ShowPanelGlobal(){
        if(GUIManager.testVersion){
            Debug.Log("ShowPanelGlobal");
        }
        panelGlobalEvent.SetActive (true);
        panelGlobalEvent.transform.localPosition = new Vector3 (0, 0, 0);
        iTweenEvent.GetEvent (panelGlobalEvent, "Show").Play ();
    }
    public void HidePanelGlobal(){
        if(GUIManager.testVersion){
            Debug.Log("HidePanelGlobal");
        }
        if(panelGlobalEvent.activeSelf){
            iTweenEvent.GetEvent (panelGlobalEvent, "Hide").Play ();
        }
    }
    public void PanelGlobalState(){
        if (panelGlobalEvent.activeSelf) {
            HidePanelGlobal();
        } else {
            // Opening the global panel first closes the chat panel's stat toggle and plays its
            // "Hide".
            if(Singleton<ShowHideiTweenPanelChat>.Instance.panelStatToggle.value){
				Singleton<ShowHideiTweenPanelChat>.Instance.panelStatToggle.value = false;
				iTweenEvent.GetEvent (Singleton<ShowHideiTweenPanelChat>.Instance.panelStat, "Hide").Play ();
			}
            ShowPanelGlobal();
        }
    }
    public void OnCompleteiTweenHidePanelGlobalEvent(){
        panelGlobalEvent.SetActive (false);
    }

    /// <summary>
    /// The message always starts with the "someone" text and the old state's message1. For newstate
    /// below 7 it adds the old name, message2, the new name and "!", e.g. 3 to 4 uses
    /// global_event3_name and global_event4_name. State 8 starts the countdown and appends state
    /// 8's message1. Other states add nothing more.
    /// </summary>
    public void GlobalQuestChange(int oldstate, int newstate, string namecomplete){

        string message = Localization.Get("global_event_someone") + " " + Localization.Get("global_event" + oldstate + "_message1");

        if (newstate < 7) {
            message += Localization.Get ("global_event" + oldstate + "_name") + Localization.Get ("global_event_message2") +
            Localization.Get ("global_event" + newstate + "_name") + "!";
        }
        if (newstate == 8)
        {
            labelTimer.gameObject.SetActive (true);
            labelTimer.text = timerTime.ToString ();
            visibleTimerTime = timerTime;
            message += Localization.Get ("global_event" + newstate + "_message1");

        }
        labelQuestComplete.text = message;
        labelQuestComplete.gameObject.SetActive (true);
        // Restarts the five-second display, replacing any message still showing.
        visibleTimerComplete = timerTextComplete;
    }
    public void StealDiamondsMessage(string message){
        labelQuestComplete.text = message;
        labelQuestComplete.gameObject.SetActive (true);
        visibleTimerComplete = timerTextComplete;
    }
}
