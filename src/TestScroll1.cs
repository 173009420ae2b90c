using UnityEngine;
using System.Collections;

/// <summary>
/// Like TestScroll but on a plain scroll view, always starting the tween from zero.
/// </summary>
public class TestScroll1 : MonoBehaviour {
	public float tm = 0f;
	public UIScrollView uiSV;
	public float visibleProgressBarLevel = 0f;

	public int StopPositionsOnReel = 7;

	public float val = 1f;
	public float sp = 1f;

	public int SelectedStopPosition = 4;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void UpdateProgressBarLevel()
	{
		// Resetting to zero makes each run start at the first stop instead of where the last tween
		// ended.
		visibleProgressBarLevel = 0f;

		Debug.Log(SelectedStopPosition);
		float endPosition = (301.0f / StopPositionsOnReel) * SelectedStopPosition;
		Hashtable parameters = new Hashtable();
		parameters.Add("from", visibleProgressBarLevel);
		parameters.Add("to", endPosition);
		parameters.Add("onupdate", "ChangeVisibleScore");
		parameters.Add("ignoretimescale", true);
		// easeInQuad ends without the overshoot that easeOutBack gives in TestScroll.
		parameters.Add("easetype", "easeInQuad");
		parameters.Add("time", 0.3f);
		iTween.ValueTo(gameObject, parameters);
	}
	
	void ChangeVisibleScore(float i)
	{
		// A plain scroll view adds each move to the last, so it is moved by the change since the
		// last update and comes to rest at the stop position.
		uiSV.MoveRelative(new Vector3(0f, (i - visibleProgressBarLevel) * -1, 0f));
		visibleProgressBarLevel = i;
	}
}
