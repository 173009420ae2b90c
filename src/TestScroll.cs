using UnityEngine;
using System.Collections;

/// <summary>
/// Test script that scrolls a day-bonus view to one of a set of evenly spaced stops.
/// </summary>
public class TestScroll : MonoBehaviour {
	public UIScrollViewDayBonus uiSV;
	public float visibleProgressBarLevel = 0f;

	public int StopPositionsOnReel = 7;
	public int SelectedStopPosition = 4;
	// Use this for initialization
	void Start () {
	}

	public void Play()
	{
		UpdateProgressBarLevel();
	}

	// Update is called once per frame
	void Update () {
	}

	public void UpdateProgressBarLevel()
	{
		// 301 units split into equal stops; with 7 stops and stop 4, the target is 301 / 7 * 4 =
		// 172.
		float endPosition = (301.0f / StopPositionsOnReel) * SelectedStopPosition;
		Hashtable parameters = new Hashtable();
		parameters.Add("from", visibleProgressBarLevel);
		parameters.Add("to", endPosition);
		parameters.Add("onupdate", "ChangeVisibleScore");
		parameters.Add("ignoretimescale", true);
		parameters.Add("easetype", "easeOutBack");
		parameters.Add("time", 0.3f);
		iTween.ValueTo(gameObject, parameters);
	}
	
	void ChangeVisibleScore(float i)
	{
		visibleProgressBarLevel = i;
		// The day-bonus view sets itself to its start position plus the move, so the full current
		// value (not the change since the last step) brings it to the stop position.
		uiSV.MoveRelative(new Vector3(0f, visibleProgressBarLevel * -1, 0f));
	}
}
