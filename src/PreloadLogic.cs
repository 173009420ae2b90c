/*
 * Loads scene index 1 in the background at start and mirrors its progress on a slider each frame.
 * Once loading finishes, it starts a single three-second camera fade. UpdateProgressBarLevel
 * separately tweens the same slider from its last shown value to a new percentage.
 */
using UnityEngine;
using System.Collections;

public class PreloadLogic : MonoBehaviour
{
	public UISlider progressBarLevel;
	public float percentageLoaded;
	public float visibleProgressBarLevel;

	public bool load;

	private AsyncOperation async;
	// Use this for initialization
	void Start ()
	{
		async = Application.LoadLevelAsync(1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!async.isDone)
		{
			// Progress 0.45 becomes 45 here and then 0.45 on the slider.
			percentageLoaded = async.progress*100;
			progressBarLevel.value = percentageLoaded/100;
		}
		else
		{
			// The load flag lets the fade start only once after loading is done.
			if(!load)
			{
				iTween.CameraFadeAdd().layer = 5;
				iTween.CameraFadeTo(iTween.Hash( "amount", 1f, "time", 3f, "ignoretimescale", true, "easetype", iTween.EaseType.linear,"oncompletetarget", gameObject, "oncomplete", "EndFadeStart" ));
				load = true;
			}
		}
	}

	void EndFadeStart()
	{
	}

	public void UpdateProgressBarLevel(float exp)
	{
		var normalizedValue = exp / 100f;
		var hash = new Hashtable();
		hash.Add("from", visibleProgressBarLevel);
		hash.Add("to", normalizedValue);
		// iTween calls ChangeVisibleScore by name with each value. For example, exp 80 with 0.3
		// shown moves the slider from 0.3 to 0.8 over 0.3 s, ignoring time scale.
		hash.Add("onupdate", "ChangeVisibleScore");
		hash.Add("ignoretimescale", true);
		hash.Add("time", 0.3f);
		iTween.ValueTo(gameObject, hash);
	}

	void ChangeVisibleScore(float i)
	{
		visibleProgressBarLevel = i;
		progressBarLevel.value = visibleProgressBarLevel;
	}
}
