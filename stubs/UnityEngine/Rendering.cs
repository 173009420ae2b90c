// Stand-in for Unity renderers, Animation, Animator and particles: plain replacement that records what is played.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Renderer : Component
	{
		Bounds box;
		bool boxSet;
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder, sortingLayerID;
		public Material material = new Material((Shader)null);
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds { get { return boxSet ? box : new Bounds(transform.position, Vector3.zero); } set { box = value; boxSet = true; } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		Sprite current;
		public Color color = Color.white;
		public bool flipX, flipY;
		public Sprite sprite
		{
			get { return current; }
			set { current = value; EngineHost.Report("sprite " + EngineHost.PathOf(gameObject) + ": " + value?.name); }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh, sharedMesh;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time, normalizedTime, weight, length;
		public bool enabled;
		public WrapMode wrapMode;
		internal int playedFrame = -1;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public readonly List<string> Played = new List<string>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public AnimationClip GetClip(string name) => this[name].clip;
		public void AddClip(AnimationClip c, string newName) { this[newName].clip = c; }
		public int GetClipCount() => states.Count;
		public bool Play() => Play(clip != null ? clip.name : "default");
		public bool Play(PlayMode mode) => Play();
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[animation];
			s.playedFrame = Time.frameCount;
			s.enabled = true;
			Played.Add(animation);
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }
		public void Stop() { foreach (var s in states.Values) { s.playedFrame = -1; s.enabled = false; } }
		public void Stop(string name) { this[name].playedFrame = -1; this[name].enabled = false; }
		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.playedFrame == Time.frameCount;
		public bool isPlaying { get { foreach (var s in states.Values) if (s.playedFrame == Time.frameCount) return true; return false; } }
		public void Sample() { }
		public void Rewind() { }
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public readonly List<string> Played = new List<string>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Played.Add(stateName); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int PlayCount;
		public void Play(bool withChildren = true) { isPlaying = true; PlayCount++; }
		public void Stop(bool withChildren = true) { isPlaying = false; }
		public void Emit(int count) { PlayCount++; }
		public void Clear(bool withChildren = true) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int EmitCount;
		public void Emit() { EmitCount++; }
		public void Emit(int count) { EmitCount += count; }
		public void ClearParticles() { }
	}
}
