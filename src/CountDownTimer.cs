using UnityEngine;

public class CountDownTimer : MonoBehaviour
{
	public UILabel NguiTimeLabel;
	public float myTimer = 180f;
	public bool start;
	public int Triggerflag = 1;
	public bool showMinSec;
	public bool showHMS;
	public OnFinished onFinished;

	/// <summary>
	/// Called once when the countdown reaches its end.
	/// </summary>
	public delegate void OnFinished();

	private void Update()
	{
		if (start)
		{
			// Time below 0.1 s counts as finished, so the label never shows exactly zero.
			if (myTimer > 0.1)
			{
				myTimer -= Time.deltaTime;
				// Whole days left; this is the default display.
				var d = Mathf.FloorToInt(myTimer/86400);
				var text = string.Empty;
				if (showMinSec)
				{
					var minutes = Mathf.FloorToInt(myTimer/60f);
					var seconds = Mathf.FloorToInt(myTimer - minutes*60);
					text = string.Format("{0:0}:{1:00}", minutes, seconds);
				}
				else if (showHMS)
				{
					var hours = Mathf.FloorToInt(myTimer/3600f);
					var minutes2 = Mathf.FloorToInt(myTimer/60f);
					var seconds2 = Mathf.FloorToInt(myTimer - minutes2*60);
					// Minutes are total minus whole hours, e.g. 3725 s shows as 01:02:05.
					text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes2 - hours*60,
						seconds2);
				}
				else
				{
					text = string.Format("{0:0} {1}", d, 
						Utils.GetDeclension(d, Localization.Get("countdown_day1"), Localization.Get("countdown_day2"), Localization.Get("countdown_day3")));
				}
				NguiTimeLabel.text = text;
			}
			// Triggerflag makes onFinished fire just once per start.
			if ((myTimer <= 0.1) && (Triggerflag == 1))
			{
				Triggerflag = 0;
				start = false;
				if (onFinished != null)
				{
					onFinished();
				}
			}
		}
	}

	public float MyTimer
	{
		get
		{
			return myTimer;
		}
		set
		{
			// Setting 0 is ignored; any other value restarts the countdown and re-arms the
			// callback.
			if (value != 0)
			{
				myTimer = value;
				start = true;
				Triggerflag = 1;
			}
		}
	}
}
