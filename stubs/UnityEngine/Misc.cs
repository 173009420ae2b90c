// Stand-in for Unity assets, Debug, Resources, GUI/Gizmos, Cursor and attributes: plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Does nothing here, whereas Unity's Apply uploads the texture's pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> props = new Dictionary<string, float>();
		public Color color = Color.white;
		public Texture mainTexture;
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) => props.TryGetValue(name, out var v) ? v : 0f;
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	public class AnimationCurve
	{
		public Vector2[] keys = new Vector2[0];
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			int i = 0;
			while (i < keys.Length - 1 && keys[i + 1].x < t) i++;
			// Evaluate draws straight lines between keys, with x as time and y as value, and holds
			// the end values outside them, while Unity's curve follows each key's tangents.
			return i == keys.Length - 1 || t <= keys[0].x ? keys[i].y : Mathf.Lerp(keys[i].y, keys[i + 1].y, Mathf.InverseLerp(keys[i].x, keys[i + 1].x, t));
		}
	}

	public static class Debug
	{
		static void Write(string prefix, object message) { EngineHost.LogOutput?.Invoke(prefix + message); }
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored, while Unity uses it to select that object in the editor
		/// when the message is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { EngineHost.Errors.Add(exception); Write("Exception: ", exception); }
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Resources
	{
		public static Object Load(string path) => EngineHost.Load(path, null);
		public static Object Load(string path, Type systemTypeInstance) => EngineHost.Load(path, systemTypeInstance);
		public static T Load<T>(string path) where T : Object => (T)EngineHost.Load(path, typeof(T));
		public static Object[] FindObjectsOfTypeAll(Type type) => Object.Found(type, true).ToArray();
	}

	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, Texture image) { }
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
