// Stand-in for Unity audio (AudioSource, AudioClip): plain replacement that reports sounds played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// Clips here last one second unless set. Unity's length is read-only and comes from the
		/// audio data.
		/// </summary>
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		float started = -1f, pausedAt = -1f;
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;

		public bool isPlaying => started >= 0 && pausedAt < 0 && (loop || clip != null && Time.time - started < clip.length);

		public void Play()
		{
			started = Time.time;
			pausedAt = -1f;
			if (!mute && volume > 0) EngineHost.Report("sound " + clip?.name);
		}
		public void PlayOneShot(AudioClip shot) { if (!mute && volume > 0) EngineHost.Report("sound " + shot?.name); }
		public void Stop() { started = pausedAt = -1f; }
		public void Pause() { if (started >= 0) pausedAt = Time.time; }
		public void UnPause() { if (pausedAt >= 0) { started += Time.time - pausedAt; pausedAt = -1f; } }
	}
}
