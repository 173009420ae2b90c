// Stand-in for Unity audio (AudioSource, AudioClip, AudioListener): plain replacement that reports sounds played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, length = (float)lengthSamples / frequency }; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		float started = -1f, pausedAt = -1f;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool mute, loop, playOnAwake = true;

		public bool isPlaying
		{
			get { return started >= 0 && pausedAt < 0 && (loop || clip != null && Time.time - started < clip.length); }
		}
		public float time { get { return started < 0 ? 0 : Time.time - started; } set { started = Time.time - value; } }

		public void Play(ulong delay = 0)
		{
			started = Time.time;
			pausedAt = -1f;
			if (!mute) EngineHost.Report("sound " + clip?.name);
		}
		public void PlayOneShot(AudioClip shot, float volumeScale = 1f) { if (!mute) EngineHost.Report("sound " + shot?.name); }
		public void Stop() { started = -1f; pausedAt = -1f; }
		public void Pause() { if (started >= 0) pausedAt = Time.time; }
		public void UnPause() { if (pausedAt >= 0) { started += Time.time - pausedAt; pausedAt = -1f; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { EngineHost.Report("sound " + clip?.name); }
	}
}
