// Stand-in for UnityEngine.Object: plain replacement with Unity's fake null, Instantiate and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => id;

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) EngineHost.destroys.Add((obj, Time.time + t)); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null && go.home != null) go.transform.root.gameObject.SetScene(EngineHost.Keep);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) => Found(type, false).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object { return Found(typeof(T), false).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) => Found(type, false).ToArray();

		internal static IEnumerable<Object> Found(Type type, bool inactive)
		{
			foreach (var go in EngineHost.objects.ToArray())
			{
				if (go.destroyed || go.home == null || !inactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, default, default); }
		/// <summary>
		/// worldPositionStays is ignored, so the copy always keeps its local position, rotation and
		/// scale under the new parent; Unity does that only when the flag is false and keeps the
		/// world pose when it is true.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object { return (T)Clone(original, parent, false, default, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
		public static Object Instantiate(Object original) => Clone(original, null, false, default, default);
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) => Clone(original, parent, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);

		static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// A plain Object such as a Material is copied shallowly, so a copied Material
				// shares its property dictionary with the original, unlike Unity, where the copy's
				// values are independent.
				var copy = (Object)original.MemberwiseClone();
				copy.objName = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(src, map);
			foreach (var pair in map.ToArray()) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			root.name = src.name + "(Clone)";
			if (parent != null) root.transform.Link(parent);
			if (place) { root.transform.position = pos; root.transform.rotation = rot; }
			root.SetScene(parent != null ? parent.gameObject.home : EngineHost.CurrentScene);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, (SceneData)null) { tag = src.tag, layer = src.layer };
			g.self = src.self;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.Link(g.transform);
			return g;
		}

		static readonly BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).on = b.on;
			for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(All))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (stub || f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			if (v is EventDelegate d) return d.Remap(map);
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) copy.Add(Remap(e, map));
				return copy;
			}
			// A serializable class is copied by value, its references remapped (a binding's PropertyReference).
			if (v != null && v.GetType().IsClass && v.GetType().Assembly != typeof(object).Assembly && v.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, Remap(f.GetValue(v), map));
				return copy;
			}
			// Values of other types, such as a Dictionary in a copied field, are shared by
			// reference with the original; Unity does not serialize those, so its copy keeps
			// whatever its own constructor set.
			return v;
		}
	}
}
