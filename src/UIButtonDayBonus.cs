/*
 * Drives the button's Animation: the loop clip is refused while the hide clip is playing, and
 * EndAnimationHide deactivates the object.
 */
using UnityEngine;

public class UIButtonDayBonus : MonoBehaviour {

	public string clipNameLoop;

	public string clipNameHide;

	public GameObject particleEffect;

	public void ChangeAndPlay()
	{
		if (!GetComponent<Animation>().IsPlaying(clipNameHide))
		{
			GetComponent<Animation>().Play(clipNameLoop, PlayMode.StopAll);
		}
	}

	public void StopAnimation()
	{
		GetComponent<Animation>().Stop();
	}

	public void Hide()
	{
		GetComponent<Animation>().Play(clipNameHide, PlayMode.StopAll);
	}

	public void EndAnimationHide()
	{
		gameObject.SetActive(false);
		
	}
}
