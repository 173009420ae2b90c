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
		public bool Play() => Play("default");
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			this[animation].frame = Time.frameCount;
			Played.Add(animation);
			return true;
		}
		public void Stop() { foreach (var s in states.Values) s.frame = -1; }
		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.frame == Time.frameCount;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
		public readonly List<string> Played = new List<string>();
		public void SetBool(string name, bool value) { flags[name] = value; }
		public bool GetBool(string name) => flags.TryGetValue(name, out var v) && v;
		public void Play(string stateName) { Played.Add(stateName); }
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
