// Stand-in for UnityEngine.GameObject: plain replacement keeping components, activity, tags and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true;
		internal SceneData home;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, EngineHost.CurrentScene) { }
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, SceneData scene)
		{
			this.name = name;
			home = scene;
			transform = new Transform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy { get { for (var t = transform; t != null; t = t.parent) if (!t.gameObject.self) return false; return home != null; } }
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public SceneManagement.Scene scene => new SceneManagement.Scene(home);
		/// <summary>
		/// This only compares strings, while Unity rejects a tag that is not defined in the
		/// project.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value) { SetActive(value, true); }
		internal void SetActive(bool value, bool report)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			// Showing or hiding an object that belongs to a scene also writes a line to
			// EngineHost.Output when Render is on, which Unity has no counterpart for.
			if (report && home != null) EngineHost.Report((value ? "show " : "hide ") + EngineHost.PathOf(this));
			if (was != activeInHierarchy) EngineHost.Activate(this, !was);
		}

		internal void SetScene(SceneData s)
		{
			bool was = activeInHierarchy;
			SetSceneTree(s);
			if (was != activeInHierarchy) EngineHost.Activate(this, !was);
		}
		internal void SetSceneTree(SceneData s) { home = s; foreach (var c in transform.children) c.gameObject.SetSceneTree(s); }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) EngineHost.behaviours.Add(b);
			if (c is Camera cam) EngineHost.cameras.Add(cam);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) => AddComponent(type, false);
		internal Component AddComponent(Type type, bool fill)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.OnAttached();
			if (fill) EngineHost.FillPlaceholders(c);
			if (c is MonoBehaviour b && activeInHierarchy) EngineHost.Wake(b);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		// A blank placeholder of the scene carries whatever component the code looks up on it.
		internal bool blank;
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			// Where Unity returns null for a missing component, a blank placeholder adds one,
			// fills its fields through FillPlaceholders and returns it.
			return blank && !type.IsAbstract && typeof(Component).IsAssignableFrom(type) ? AddComponent(type, true) : null;
		}
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		/// <summary>
		/// includeInactive is ignored, so components on inactive parents are always included, while
		/// Unity leaves them out unless it is true.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in transform.children.ToArray()) foreach (var g in c.gameObject.Tree(includeInactive)) yield return g;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var g in Tree(false).ToArray()) any |= g.Deliver(methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		bool Deliver(string method, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (var c in components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) any |= EngineHost.Call(b, method, value, true);
			return any;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in Roots()) if (r.name == parts[0])
				{
					var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Active().FirstOrDefault(g => g.name == name);
		}
		public static GameObject FindGameObjectWithTag(string tag) => Active().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Active().Where(g => g.tag == tag).ToArray();
		static IEnumerable<GameObject> Active() => EngineHost.objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy);
		static IEnumerable<GameObject> Roots() => EngineHost.objects.ToArray().Where(g => !g.destroyed && g.home != null && g.transform.parent == null);
	}
}
