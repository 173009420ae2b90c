// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: plain replacement driven by EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go?.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal virtual void OnAttached() { }

		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get { return on; }
			set { if (on == value) return; on = value; if (this is MonoBehaviour b && b.awake && go.activeInHierarchy) EngineHost.Call(b, value ? "OnEnable" : "OnDisable"); }
		}
		public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Begin(EngineHost.Invoke(this, methodName, value, value != null) as IEnumerator, methodName);
		}

		Coroutine Begin(IEnumerator routine, string method)
		{
			if (routine == null)
			{
				if (method == null) throw new NullReferenceException("routine is null");
				Debug.LogError("Coroutine '" + method + "' couldn't be started!");
				return null;
			}
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, method);
			EngineHost.routines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(string methodName) { Stop(c => c.method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(Func<Coroutine, bool> which)
		{
			foreach (var c in EngineHost.routines.ToArray()) if (c.owner == this && which(c)) c.Finish();
		}

		public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time }); }
		public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float due;
	}
}
