// Stand-in for Unity assets, Debug, Resources, GUI/Gizmos, Cursor, WWW and attributes: plain replacement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum CursorMode { Auto, ForceSoftware }
	public enum CursorLockMode { None, Locked, Confined }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
		public void Apply(bool updateMipmaps = true) { }
		public void SetPixel(int x, int y, Color color) { }
		public Color GetPixel(int x, int y) => Color.clear;
		public byte[] EncodeToPNG() => new byte[0];
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; props = new Dictionary<string, object>(source.props); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public bool HasProperty(string name) => props.ContainsKey(name);
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public byte[] bytes => Encoding.UTF8.GetBytes(text);
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;
		static void Write(string prefix, object message) { EngineHost.LogOutput?.Invoke(prefix + message); }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { EngineHost.Errors.Add(exception); Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
	}

	public static class Resources
	{
		public static Object Load(string path) => EngineHost.Load(path, null);
		public static Object Load(string path, Type systemTypeInstance) => EngineHost.Load(path, systemTypeInstance);
		public static T Load<T>(string path) where T : Object { return (T)EngineHost.Load(path, typeof(T)); }
		public static Object[] FindObjectsOfTypeAll(Type type) => Object.Found(type, true).ToArray();
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.Found(typeof(T), true).Cast<T>().ToArray(); }
		public static void UnloadUnusedAssets() { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text = "") { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void Label(Rect position, string text, GUIStyle style = null) { }
		public static void Label(Rect position, Texture image, GUIStyle style = null) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style = null) { }
		public static bool Button(Rect position, string text) => false;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
	}

	public class WWW : IDisposable
	{
		public string url { get; }
		public string text { get; } = "";
		public byte[] bytes => new byte[0];
		public Texture2D texture => new Texture2D();
		public string error { get; }
		public bool isDone => true;
		public float progress => 1f;
		public WWW(string url, WWWForm form = null)
		{
			this.url = url;
			if (url != null && url.StartsWith("http")) error = "Could not resolve host: there is no internet here";
		}
		public WWW(string url, byte[] postData) : this(url) { }
		public void LoadImageIntoTexture(Texture2D tex) { }
		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
		public void Dispose() { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines = 3, int maxLines = 3) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
