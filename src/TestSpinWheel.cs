using UnityEngine;
using System.Timers;

public class TestSpinWheel : MonoBehaviour {

	public bool spinning;
	public float startTime;

	void Start () {

	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			startTime = Time.time;

		}

		if (Input.GetMouseButtonUp(0))
		{
			spinWheel();

		
		}
	}

	void finished(){
		Debug.Log(Time.time - startTime);
		spinning = false;
	}

	void spinWheel () {

		// Ignores new releases until the oncomplete callback "finished" clears the flag.
		if(spinning==false){

			spinning = true;

			float timeRotate = 5f;

			// 5 × 360 + 37 = 1837 degrees: five full turns that stop at 37. RotateTo would go to
			// that angle the nearer way round and lose turns, so the wheel adds what it lacks.
			float targetAngle = Mathf.Round(( timeRotate * 360f) +37f);

			iTween.RotateAdd(gameObject, iTween.Hash(
				"amount",  new Vector3(0,0, targetAngle - transform.localEulerAngles.z),
				"time", timeRotate,
				"isLocal", true,
				"easeType", iTween.EaseType.easeOutQuad,
			    "ignoreTimeScale", true,
				"oncomplete", "finished",
				"oncompletetarget", gameObject
			));


		}

	}
}
