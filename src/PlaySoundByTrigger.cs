using UnityEngine;

public class PlaySoundByTrigger : MonoBehaviour {
	/*Animator*/
	public tk2dSpriteAnimator Animator; 
	/* Audio */
	public AudioClip audioClip;
	public AudioSource audioSource;
	
	// Use this for initialization
	void Start () {
		// Assigning replaces any handler already on the animator instead of adding to it.
		Animator.AnimationEventTriggered = AnimationEventHandler;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}		
	
	
	/*-----------------------------------------------------
	// AnimationEventHandler
	// - 	Prints event's stringParameter
	-------------------------------------------------------*/
	private void AnimationEventHandler(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNum)
	{
		string statusText = animator.name + "\n"
			+ clip.name + "\n" 
				+ "INFO: " + clip.GetFrame(frameNum).eventInfo;
		Debug.Log(statusText);
		// Only frames whose event info is exactly "OnDig" play the sound. Other events are only
		// logged.
		if(clip.GetFrame(frameNum).eventInfo == "OnDig"){
		// Play the sound:
		audioSource.PlayOneShot( audioClip );
		}
	}			
}
