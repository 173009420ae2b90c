// Stand-in for Unity renderers, Animation, Animator and particles: plain replacement that records what is played.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public Bounds bounds;
	}

	public class MeshRenderer : Renderer { }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float speed = 1f;
		public AnimationClip clip;
		internal int frame = -1;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool playAutomatically = true;
		public readonly List<string> Played = new List<string>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public AnimationClip GetClip(string name) => this[name].clip;
		/// <summary>
		/// Plays a state named "default", while Unity plays the component's default clip.
		/// </summary>
		public bool Play() => Play("default");
		/// <summary>
		/// Any name gets a state made on demand and the call always returns true, unlike Unity,
		/// which returns false when the clip is missing; the mode is ignored.
		/// </summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			this[animation].frame = Time.frameCount;
			Played.Add(animation);
			return true;
		}
		public void Stop() { foreach (var s in states.Values) s.frame = -1; }
		/// <summary>
		/// True only in the frame in which Play was called, whereas Unity reports a clip as playing
		/// until it ends or is stopped.
		/// </summary>
		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.frame == Time.frameCount;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
		public readonly List<string> Played = new List<string>();
		// The controller's clips, as a prefab holds them: entering a state (its bool set, or Play) sends each
		// event message to the object at its time; a bool's clip loops while the bool stays set.
		public Dictionary<string, (float time, string message)[]> Clips = new Dictionary<string, (float, string)[]>();
		readonly Dictionary<string, float> playing = new Dictionary<string, float>();
		internal static readonly List<Animator> running = new List<Animator>();
		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			flags[name] = value;
			if (value && !was) Enter(name);
			else if (!value) playing.Remove(name);
		}
		public bool GetBool(string name) => flags.TryGetValue(name, out var v) && v;
		public void Play(string stateName) { Played.Add(stateName); if (!playing.ContainsKey(stateName)) Enter(stateName); }
		void Enter(string state)
		{
			if (!Clips.ContainsKey(state)) return;
			playing[state] = 0f;
			if (!running.Contains(this)) running.Add(this);
		}
		internal static void Tick(float dt)
		{
			foreach (var a in running.ToArray())
			{
				if (a.destroyed || a.go == null || a.go.destroyed) { running.Remove(a); continue; }
				if (!a.isActiveAndEnabled) continue;
				foreach (var state in new List<string>(a.playing.Keys))
				{
					if (!a.playing.TryGetValue(state, out var from)) continue;
					float to = from + dt, length = 0f;
					foreach (var e in a.Clips[state]) length = Mathf.Max(length, e.time);
					bool loop = a.GetBool(state), end = to >= length;
					if (end && !loop) a.playing.Remove(state);
					else a.playing[state] = end ? to - length : to;
					foreach (var e in a.Clips[state])
						if (e.time > from && e.time <= to || end && loop && e.time <= to - length) a.go.SendMessage(e.message, SendMessageOptions.DontRequireReceiver);
				}
				if (a.playing.Count == 0) running.Remove(a);
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class ParticleEmitter : Component
	{
		public int EmitCount;
		public void Emit() { EmitCount++; }
	}
}
