/*
 * Runs the daily bonus wheel. The first button press starts a spin: an iTween value tween drives
 * ChangeVisibleScore, which scrolls the strip through the day-bonus scroll view while two
 * animations play and slow down each frame. When the tween completes, finished restores the
 * button, stops the animations, notifies an optional target and rotates both objects back to zero.
 * The second press adds the day's diamonds to the player and closes the screen.
 */
using UnityEngine;
using System.Collections;

public class UIWindowsSpinDayBonus : MonoBehaviour
{
    public TweenColor twColorButton;
    public UILabel labelButtonPickUp;
    public bool spinning = false;
    public float startTime = 0;
    public float speed = 1.0f;
    public float d = 1.0f;
    public UIScrollViewDayBonus uiSV;

    public float visibleProgressBarLevel;

    public float spinTime;

    public GameObject tin1;
    public GameObject tin2;
    public float posT;
    public GameObject targetObjectSendFinishEvent;
    public string nameEventSend;

    /// <summary>
    /// This is false until a spin starts and is reset on each enable. It switches the button from
    /// spinning the wheel to collecting the prize.
    /// </summary>
    private bool pickUp;
    public void OnEnable()
    {
        labelButtonPickUp.text = Localization.Get("everydaybonus_start");
        pickUp = false;
    }

    public void SetStopItem(int diamond)
    {
        // Maps the won amount to a strip offset, 43 units per slot. Amounts not listed here leave
        // posT unchanged.
        switch (diamond)
        {
            case 1: posT = 43; break;
            case 2: posT = 0; break;
            case 5: posT = -43; break;
            case 10: posT = -86; break;
            case 15: posT = -129; break;
            case 20: posT = -172; break;
            case 25: posT = -215; break;      
        }
    }

    private void Update() 
    {
        if (spinning)
        {
            // Speed falls by d every frame while spinning, so the animations slow for as long as
            // the spin lasts. Nothing in this code resets speed.
            speed -= d;
            tin1.GetComponent<Animation>()["TestAnim"].speed = speed;
            tin2.GetComponent<Animation>()["TestAnim 1"].speed = speed;
        }        
    }    

    public void ButtonClick()
    {
        if (!pickUp)
        {
            spinWheel();
            // The collider stays off until finished runs, which blocks a second press during the
            // spin.
            twColorButton.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // On the collect press, the code adds DayWinDiamond, clears the DayBonus flag, and
            // hides the bonus button and the screen.
            Singleton<PlayerStat>.Instance.Diamonds += Singleton<PlayerStat>.Instance.DayWinDiamond;
            Singleton<PlayerStat>.Instance.DayBonus = false;
            Singleton<GUIManager>.Instance.buttonDayBonus.GetComponent<UIButtonDayBonus>().Hide();
            Singleton<GUIManager>.Instance.HideScreenDayBonus();
        }
    }


    /// <summary>
    /// iTween calls this method by name as the oncomplete handler, so renaming it stops the spin
    /// from finishing.
    /// </summary>
    void finished()
    {
        twColorButton.GetComponent<Collider>().enabled = true;
       
        Debug.Log(Time.time - startTime);
        spinning = false;
        twColorButton.Play(false);
        labelButtonPickUp.text = Localization.Get("common_pickup");
        tin1.GetComponent<Animation>().Stop();
        tin2.GetComponent<Animation>().Stop();
        // The finish message is sent only when a target is set, and it uses the method name held
        // in nameEventSend.
        if (targetObjectSendFinishEvent != null)
        {
            targetObjectSendFinishEvent.SendMessage(nameEventSend);
        }

        iTween.RotateTo(tin1, iTween.Hash("rotation", new Vector3(0,0,0), "time", 1, "isLocal", true, "easeType", iTween.EaseType.easeOutQuad,"ignoreTimeScale",true));        
        iTween.RotateTo(tin2, iTween.Hash("rotation", new Vector3(0,0,0), "time", 1, "isLocal", true, "easeType", iTween.EaseType.easeOutQuad, "ignoreTimeScale", true));
        
    }

    public void spinWheel()
    {
        if (!spinning)
        {
            pickUp = true;
            twColorButton.Play(true);
            SetStopItem(Singleton<PlayerStat>.Instance.DayWinDiamond);
            spinning = true;
            // The end value is 301 units per second of spin plus the slot offset. For example,
            // spinTime 5 with 10 diamonds gives 1505 - 86 = 1419.
            float posEndVal = Mathf.Round((spinTime*301) +posT);
           
            Hashtable hash = new Hashtable();

            // The tween starts from the last shown value, so the strip moves on from where it was
            // left.
            hash.Add("from", visibleProgressBarLevel);
            hash.Add("to", posEndVal);
            // onupdate and oncomplete are method names that iTween calls on this object.
            hash.Add("onupdate", "ChangeVisibleScore");
            hash.Add("ignoretimescale", true);
            hash.Add("easetype", "easeOutQuad");
            hash.Add("time", spinTime);
            hash.Add("oncomplete", "finished");
            hash.Add("oncompletetarget", this.gameObject);            
            iTween.ValueTo(this.gameObject, hash);


            tin1.GetComponent<Animation>().Play();
            tin2.GetComponent<Animation>().Play();
        }        
    }

    private void ChangeVisibleScore(float i)
    {
        visibleProgressBarLevel = i;
        // Each tween step sets the strip to minus the current value, measured from the view's
        // saved start.
        uiSV.MoveRelative(new Vector3(0f,visibleProgressBarLevel*-1f,0f));
    }

}
