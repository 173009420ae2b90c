// Stand-in for 2D Toolkit (tk2d sprites, batcher, animator, camera, text mesh, collections): plain replacement, not the real plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
	// The size of a sprite in world units (the art's bounds).
	public Vector2 spriteSize = Vector2.one;

	/// <summary>
	/// Adds an unknown name and returns its new id; tk2d does not add names to a collection.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id >= 0) return id;
		spriteNames.Add(name);
		return spriteNames.Count - 1;
	}
}

public class tk2dSpriteCollection : MonoBehaviour
{
	public tk2dSpriteCollectionData spriteCollection;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = Color.white;

	/// <summary>
	/// Only stores the id, whereas tk2d also rebuilds the sprite's mesh.
	/// </summary>
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dBatchedSprite
{
	public enum Type { EmptyGameObject, Sprite, TiledSprite, SlicedSprite, ClippedSprite, TextMesh }

	public Type type = Type.Sprite;
	public string name = "";
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public Matrix4x4 relativeMatrix;
	public Color color = Color.white;
	public Vector3 baseScale = Vector3.one;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	[Flags]
	public enum Flags { None = 0, GenerateCollider = 1 }

	public tk2dBatchedSprite[] batchedSprites;
	Flags flags = Flags.GenerateCollider;

	public void SetFlag(Flags mask, bool value)
	{
		if (value) flags |= mask;
		else flags &= ~mask;
	}

	readonly Dictionary<string, int> shown = new Dictionary<string, int>();

	// The mesh's bounds cover the sprites; a first build reports its count, later ones each changed sprite.
	public void Build()
	{
		if (batchedSprites == null) return;
		Vector3 min = Vector3.one * float.MaxValue, max = -min;
		bool first = shown.Count == 0;
		foreach (tk2dBatchedSprite s in batchedSprites)
		{
			if (s.spriteCollection == null || s.type == tk2dBatchedSprite.Type.EmptyGameObject) continue;
			Vector2 size = s.spriteCollection.spriteSize;
			foreach (Vector3 corner in new[] { Vector3.zero, new Vector3(size.x, 0), new Vector3(0, size.y), new Vector3(size.x, size.y) })
			{
				Vector3 p = s.position + s.rotation * corner;
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
			if (!first && (!shown.TryGetValue(s.name, out int id) || id != s.spriteId))
				EngineHost.Report("sprite " + EngineHost.PathOf(gameObject) + "/" + s.name + ": " + (s.spriteId < s.spriteCollection.spriteNames.Count ? s.spriteCollection.spriteNames[s.spriteId] : s.spriteId.ToString()));
			shown[s.name] = s.spriteId;
		}
		if (first && shown.Count > 0) EngineHost.Report("build " + EngineHost.PathOf(gameObject) + ": " + shown.Count + " sprites");
		if (max.x >= min.x) GetComponent<Renderer>().bounds = new Bounds((min + max) / 2f, max - min);
	}

	public void ForceBuild() { Build(); }
}

public class tk2dSpriteAnimationFrame
{
	public int spriteId;
	public bool triggerEvent;
	public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name = "";
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Once;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];

	public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimationClip DefaultClip = new tk2dSpriteAnimationClip();
	public bool playAutomatically = true;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	tk2dSpriteAnimationClip clip;
	float clipTime;
	int frame = -1;

	public void Play()
	{
		clip = DefaultClip;
		clipTime = 0f;
		frame = -1;
	}

	void Start()
	{
		if (playAutomatically && clip == null) Play();
	}

	void Update()
	{
		if (clip == null) return;
		tk2dSpriteAnimationClip c = clip;
		int count = Mathf.Max(c.frames.Length, 1);
		clipTime += Time.deltaTime * c.fps;
		int target = (int)clipTime;
		while (frame < target && clip == c)
		{
			frame++;
			if (frame >= count)
			{
				if (c.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
				{
					frame = 0;
					clipTime -= count;
					target -= count;
				}
				else
				{
					clip = null;
					if (AnimationCompleted != null) AnimationCompleted(this, c);
					return;
				}
			}
			if (frame < c.frames.Length && c.frames[frame].triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, c, frame);
		}
	}
}

public class tk2dCamera : MonoBehaviour
{
	float zoom = 1f;

	// The camera's view follows the zoom: a screen pixel is 1/100 world unit at zoom 1.
	public float ZoomFactor
	{
		get { return zoom; }
		set
		{
			zoom = value;
			Camera camera = GetComponent<Camera>();
			if (camera != null) camera.orthographicSize = Screen.height / 200f / zoom;
		}
	}

	public Rect ScreenExtents
	{
		get
		{
			float w = Screen.width / ZoomFactor / 100f;
			float h = Screen.height / ZoomFactor / 100f;
			Vector3 p = transform.position;
			return new Rect(p.x - w / 2f, p.y - h / 2f, w, h);
		}
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	/// <summary>
	/// Reports the text instead of rebuilding the text mesh as tk2d does.
	/// </summary>
	public void Commit() { EngineHost.Report("text " + EngineHost.PathOf(gameObject) + ": " + text); }
}
