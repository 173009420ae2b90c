/*
 * Drives the show and hide tweens of the turn panel and its two fading labels. On enable it plays
 * the panel tween forward or backward according to enabledIsShow. ChangeTweenData and the label
 * methods set label alpha and fade delays, so the labels either appear at once or wait delayTwA.
 */
using UnityEngine;

public class UITurnPanel : MonoBehaviour
{
    public UIPlayTween playTween;
    public CountDownTimer cDTAddTurn;
    public TweenAlpha twALabelName;
    public TweenAlpha twALabelValue;
    public UISprite bgPanel;
    public TweenHeight twH;
    public bool enabledIsShow;
    public bool isShowPanel;
    public float delayTwA = 0.2f;

    void OnEnable()
    {
        // enabledIsShow is only ever set to true here. Once the add-turn timer has been seen
        // running with Triggerflag 1, every later enable plays the tween forward.
        if (cDTAddTurn.start && cDTAddTurn.Triggerflag == 1)
        {
            enabledIsShow = true;   
        }
        playTween.Play(enabledIsShow);    
    }

    public void ChangeTweenData()
    {
        // When the background height equals the height tween's from value, the labels fade in with
        // no delay and the panel counts as shown. Any other height delays them by delayTwA.
        if (bgPanel.height == twH.from)
        {
            twALabelName.delay = 0f;
            twALabelValue.delay = 0f;
            isShowPanel = true;
        }
        else
        {
            twALabelName.delay = delayTwA;
            twALabelValue.delay = delayTwA;
            isShowPanel = false;
        }
    }

    public void HideLabels()
    {
        twALabelName.GetComponent<UILabel>().alpha = 0f;
        twALabelValue.GetComponent<UILabel>().alpha = 0f;
        twALabelName.delay = delayTwA;
        twALabelValue.delay = delayTwA;
    }

    public void ShowLabels()
    {
        twALabelName.GetComponent<UILabel>().alpha = 1f;
        twALabelValue.GetComponent<UILabel>().alpha = 1f;
        twALabelName.delay = 0f;
        twALabelValue.delay = 0f;
    }

    public bool IsShowPanel
    {
        get { return isShowPanel; }
        set { this.isShowPanel = value; }
    }


}
