/*
 * Counts myTimer down by frame time while start is set. It writes the time into an NGUI label as
 * minutes and seconds, as hours, minutes and seconds, or as a localized day count. It calls
 * onFinished once when the time reaches 0.1 seconds or less.
 */
using UnityEngine;

public class CountDownTimer : MonoBehaviour
{
	public UILabel NguiTimeLabel;
	public float myTimer = 180f;
	public bool start;
	/// <summary>
	/// Set to 0 when the timer finishes so onFinished fires only once; the MyTimer setter sets it
	/// back to 1.
	/// </summary>
	public int Triggerflag = 1;
	public bool showMinSec;
	public bool showHMS;
	public OnFinished onFinished;

	public delegate void OnFinished();

	private void Update()
	{
		if (start)
		{
			if (myTimer > 0.1)
			{
				myTimer -= Time.deltaTime;
				var days = Mathf.FloorToInt(myTimer/86400);
				var timeText = string.Empty;
				if (showMinSec)
				{
					var minutes = Mathf.FloorToInt(myTimer/60f);
					var seconds = Mathf.FloorToInt(myTimer - minutes*60);
					// Minutes and seconds take priority over showHMS; 125.4 seconds shows "2:05".
					timeText = string.Format("{0:0}:{1:00}", minutes, seconds);
				}
				else if (showHMS)
				{
					// 3725 seconds gives 1 hour, 62 total minutes and 5 seconds, shown as
					// "01:02:05".
					var hours = Mathf.FloorToInt(myTimer/3600f);
					var totalMinutes = Mathf.FloorToInt(myTimer/60f);
					var seconds = Mathf.FloorToInt(myTimer - totalMinutes*60);
					timeText = string.Format("{0:00}:{1:00}:{2:00}", hours, totalMinutes - hours*60,
						seconds);
				}
				else
				{
					timeText = string.Format("{0:0} {1}", days, 
						Utils.GetDeclension(days, Localization.Get("countdown_day1"), Localization.Get("countdown_day2"), Localization.Get("countdown_day3")));
				}
				NguiTimeLabel.text = timeText;
			}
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
			// Assigning 0 is ignored; any other value restarts the countdown.
			if (value != 0)
			{
				myTimer = value;
				start = true;
				Triggerflag = 1;
			}
		}
	}
}
