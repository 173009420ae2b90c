/*
 * Loops a sprite animation and fires one particle burst per loop once the frame index reaches
 * frameEmit.
 */
using UnityEngine;

public class AnimationDigger : MonoBehaviour {
	public ParticleEmitter pr;
	public UISpriteAnimation sr;
	public int frameEmit = 20;
	private bool play;
	void Start () {
		sr.enabled = true;
	}

	void Update () 
	{
		if(!play && sr.MIndex >= frameEmit)
		{
			play = true;
			pr.Emit();
		}
		if(!sr.isPlaying){
			play = false;
			sr.Play();
		}
	}
}
