/*
 * Plays the button's show, loop and hide clips, each stopping the others. The loop is refused
 * while the hide clip runs, and EndAnimationHide deactivates the object.
 */
using UnityEngine;

public class UIButtonNewUserBonus : MonoBehaviour {
	
	public string clipNameLoop;
	
	public string clipNameHide;
	
	public string clipNameShow;
	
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
	
	public void Hide() {
		GetComponent<Animation>().Play(clipNameHide, PlayMode.StopAll);

	}

	public void Show() {
		GetComponent<Animation>().Play(clipNameShow, PlayMode.StopAll);
	}

	public void EndAnimationHide()
	{
		gameObject.SetActive(false);
	}
}
