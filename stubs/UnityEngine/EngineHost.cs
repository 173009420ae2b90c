// Stand-in for the Unity player loop, scene loader and renderer: the host's hooks into the plain engine replacement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static bool Render;
		public static Action<string> Output = Console.WriteLine;
		public static Action<string> LogOutput = Console.WriteLine;
		public static readonly List<string> OpenedUrls = new List<string>(), ExternalCalls = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitCalled;
		public static string ResourcesPath;
		// How many blank items FillPlaceholders gives an empty array of objects (a screen's item list).
		public static int PlaceholderItems;
		// Lets the host set up each placeholder component as the scene's would be.
		public static Action<Component> PlaceholderMade;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), starting = new List<MonoBehaviour>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static readonly Dictionary<int, (string name, Action build)> builders = new Dictionary<int, (string, Action)>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly HashSet<Component> placeholders = new HashSet<Component>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static SceneData activeScene, building, Keep;
		internal static int phase;
		internal static SceneData CurrentScene => building ?? activeScene;

		static EngineHost() { Reset(); }

		public static void Report(string line) { if (Render) Output?.Invoke(line); }
		public static string PathOf(GameObject go)
		{
			var path = go.name;
			for (var t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		public static void RegisterScene(int index, string name, Action build) { builders[index] = (name, build); }
		public static void LoadSceneNow(int index, LoadSceneMode mode = LoadSceneMode.Single) { SceneManager.Load(index, mode); }
		public static void AddResource(string path, Object asset) { resources[path] = asset; }
		public static GameObject NewPrefab(string name) => new GameObject(name, (SceneData)null);
		public static void PressKey(KeyCode key) { Input.down.Add(key); Input.held.Add(key); }
		public static void SetMouse(Vector3 position, bool down = false, bool up = false)
		{
			Input.mousePosition = position;
			if (down) PressKey(KeyCode.Mouse0);
			if (up) { Input.up.Add(KeyCode.Mouse0); if (!down) Input.held.Remove(KeyCode.Mouse0); }
		}
		public static void PauseApp(bool paused) { foreach (var b in behaviours.ToArray()) if (b.awake && !b.destroyed) Call(b, "OnApplicationPause", paused, true); }
		public static void QuitApp() { foreach (var b in behaviours.ToArray()) if (b.awake && !b.destroyed) Call(b, "OnApplicationQuit"); }

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (int i = 0, n = (int)Math.Ceiling(seconds / dt - 1e-4); i < n; i++) Step(dt);
		}

		public static void Step(float dt = 1f / 30f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			// Real time here advances by the given step rather than by the wall clock as in Unity,
			// so each frame of Run adds exactly dt.
			Time.realtimeSinceStartup += dt;
			phase = 1;
			foreach (var c in routines.ToArray()) c.Tick(0);
			// FixedUpdate runs exactly once per Step whatever dt is, unlike Unity, which calls it
			// zero or more times a frame to keep a fixed timestep.
			Each("FixedUpdate");
			for (int round = 0; round < 8 && starting.Count > 0; round++)
			{
				var batch = starting.Where(b => b.destroyed || b.on && b.go.activeInHierarchy).ToArray();
				if (batch.Length == 0) break;
				foreach (var b in batch) { starting.Remove(b); if (!b.destroyed) { b.started = true; Call(b, "Start"); } }
			}
			Each("Update");
			Animator.Tick(Time.deltaTime);
			foreach (var i in invokes.ToArray())
			{
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (Time.time < i.due) continue;
				invokes.Remove(i);
				if (i.owner.go.activeInHierarchy) Call(i.owner, i.method);
			}
			foreach (var c in routines.ToArray()) c.Tick(1);
			phase = 2;
			Each("LateUpdate");
			foreach (var op in loads.ToArray())
			{
				if (op.frames > 0) { op.frames--; op.progress = Math.Min(0.9f, op.progress + 0.3f); }
				else { loads.Remove(op); op.done(); op.Complete(); }
			}
			phase = 3;
			foreach (var c in routines.ToArray()) c.Tick(3);
			foreach (var d in destroys.ToArray()) if (Time.time >= d.time) { destroys.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
			phase = 0;
		}

		static void Each(string message)
		{
			foreach (var b in behaviours.ToArray()) if (b.started && b.on && !b.destroyed && b.go.activeInHierarchy) Call(b, message);
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); starting.Clear(); cameras.Clear(); routines.Clear(); invokes.Clear();
			destroys.Clear(); loads.Clear(); scenes.Clear(); builders.Clear(); resources.Clear(); placeholders.Clear();
			OpenedUrls.Clear(); ExternalCalls.Clear(); Errors.Clear();
			QuitCalled = false;
			activeScene = new SceneData { name = "", buildIndex = -1 };
			scenes.Add(activeScene);
			Keep = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
			building = null;
			phase = 0;
			Input.down.Clear(); Input.held.Clear(); Input.up.Clear();
			Input.mousePosition = Vector3.zero;
			// The device identifier is a fixed string here, unlike Unity, which reports one for
			// the actual device.
			Time.Reset(); Application.Reset(); Screen.Reset(); SystemInfo.deviceUniqueIdentifier = "device-0001"; SceneManager.Reset();
		}

		internal static void Activate(GameObject go, bool on)
		{
			if (go.destroyed || go.activeInHierarchy != on) return;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				if (on) { if (!b.awake) Wake(b); else if (b.on) Call(b, "OnEnable"); }
				else
				{
					if (b.awake && b.on) Call(b, "OnDisable");
					b.StopAllCoroutines();
				}
			}
			foreach (var t in go.transform.children.ToArray()) if (t.gameObject.self) Activate(t.gameObject, on);
		}

		internal static void Wake(MonoBehaviour b)
		{
			b.awake = true;
			starting.Add(b);
			Call(b, "Awake");
			if (b.on && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) Kill(c, active);
				go.destroyed = true;
				go.transform.Link(null);
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				Kill(c, c.go != null && c.go.activeInHierarchy);
				c.go?.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Kill(Component c, bool active)
		{
			if (c is MonoBehaviour b)
			{
				if (b.awake && active && b.on) Call(b, "OnDisable");
				if (b.awake) Call(b, "OnDestroy");
				b.StopAllCoroutines();
				b.CancelInvoke();
				behaviours.Remove(b);
			}
			if (c is Camera cam) cameras.Remove(cam);
			c.destroyed = true;
		}

		static MethodInfo Find(Type type, string name, object arg, bool hasArg)
		{
			if (!methods.TryGetValue((type, name), out var list))
			{
				var found = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
				methods[(type, name)] = list = found.ToArray();
			}
			if (list.Length == 0) return null;
			if (arg != null) foreach (var m in list) if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return m;
			foreach (var m in list) if (m.GetParameters().Length == 0) return m;
			return hasArg ? list[0] : null;
		}

		static object[] Args(MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			if (ps.Length == 0) return null;
			var t = ps[0].ParameterType;
			if (arg == null) return new[] { t.IsValueType ? Activator.CreateInstance(t) : null };
			if (!t.IsInstanceOfType(arg) && arg is IConvertible) arg = t.IsEnum ? Enum.ToObject(t, arg) : Convert.ChangeType(arg, t);
			return new[] { arg };
		}

		internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
		{
			var m = Find(b.GetType(), name, arg, hasArg);
			if (m == null) return false;
			object r;
			try { r = m.Invoke(b, Args(m, arg)); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); return true; }
			if (r is IEnumerator routine && !b.destroyed && b.go.activeInHierarchy) b.StartCoroutine(routine);
			return true;
		}

		internal static object Invoke(MonoBehaviour b, string name, object arg, bool hasArg)
		{
			var m = Find(b.GetType(), name, arg, hasArg);
			try { return m?.Invoke(b, Args(m, arg)); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		public static void FillPlaceholders(GameObject root)
		{
			var done = new HashSet<Component>();
			foreach (var c in root.GetComponentsInChildren<Component>(true)) Fill(c, 0, done);
		}

		internal static void FillPlaceholders(Component c) { Fill(c, 0, new HashSet<Component>()); PlaceholderMade?.Invoke(c); }

		/// <summary>
		/// Unity leaves an unassigned serialized object reference null, but here each null Object
		/// field gets a placeholder. Each empty array of a concrete Object type gets
		/// PlaceholderItems of them. Null List fields and null Serializable class fields get new
		/// instances, much as Unity's serializer gives them.
		/// </summary>
		static void Fill(Component c, int depth, HashSet<Component> done)
		{
			if (c is Transform || !done.Add(c)) return;
			for (var t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					var ft = f.FieldType;
					var v = f.GetValue(c);
					if (ft.IsArray)
					{
						if (v != null && ((Array)v).Length > 0) continue;
						var e = ft.GetElementType();
						var items = Array.CreateInstance(e, typeof(Object).IsAssignableFrom(e) && !e.IsAbstract ? PlaceholderItems : 0);
						for (int i = 0; i < items.Length; i++) items.SetValue(Placeholder(c, f.Name + i, e, depth, done, true), i);
						f.SetValue(c, items);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(c, Activator.CreateInstance(ft)); }
					else if (typeof(Object).IsAssignableFrom(ft)) { if ((Object)v == null) f.SetValue(c, Placeholder(c, f.Name, ft, depth, done)); }
					else if (v == null && ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && ft.Assembly != typeof(object).Assembly
						&& !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static Object Placeholder(Component owner, string name, Type type, int depth, HashSet<Component> done, bool fresh = false)
		{
			if (type == typeof(GameObject))
			{
				// A window or panel of the scene starts hidden until the code shows it.
				var hidden = Child(owner, name);
				hidden.SetActive(false, false);
				return hidden;
			}
			if (type == typeof(Transform)) return Child(owner, name).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				var found = fresh ? new Object[0] : Object.Found(type, true).Where(x => x != owner && !placeholders.Contains(x)).Take(2).ToArray();
				if (found.Length == 1) return found[0];
				if (type.IsAbstract) return null;
				var g = Child(owner, name);
				g.self = false;
				var comp = g.AddComponent(type);
				placeholders.Add(comp);
				PlaceholderMade?.Invoke(comp);
				if (depth < 1) foreach (var k in g.components.ToArray()) Fill(k, depth + 1, done);
				g.SetActive(true, false);
				return comp;
			}
			if (type.IsAbstract) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		static GameObject Child(Component owner, string name)
		{
			var g = new GameObject(name, owner.go.home) { blank = true };
			g.transform.Link(owner.transform);
			return g;
		}

		internal static Object Load(string path, Type type)
		{
			if (resources.TryGetValue(path, out var r) && (type == null || type.IsInstanceOfType(r))) return r;
			var name = path.Substring(path.LastIndexOf('/') + 1);
			var file = ResourcesPath == null ? null : new[] { ".json", ".txt", ".bytes", "" }.Select(e => Path.Combine(ResourcesPath, path + e)).FirstOrDefault(File.Exists);
			if (file != null && (type == null || type == typeof(TextAsset) || type == typeof(Object))) r = new TextAsset(File.ReadAllText(file));
			else if (type == null || type == typeof(Object) || type == typeof(GameObject)) r = NewPrefab(name);
			else if (typeof(Component).IsAssignableFrom(type)) r = type.IsAbstract ? null : NewPrefab(name).AddComponent(type);
			else r = type.IsAbstract ? null : (Object)Activator.CreateInstance(type, true);
			if (r is null) return null;
			r.name = name;
			return resources[path] = r;
		}
	}
}
