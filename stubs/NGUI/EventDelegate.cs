// Stand-in for NGUI (EventDelegate): plain replacement, not the real plug-in.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	public bool oneShot;

	public EventDelegate(Callback call)
	{
		mCallback = call;
		mTarget = call == null ? null : call.Target as MonoBehaviour;
		if (!ReferenceEquals(mTarget, null)) mMethodName = call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } }

	// Instantiate points a target inside the cloned object at its copy, as Unity does.
	internal EventDelegate Remap(Dictionary<Object, Object> map)
	{
		if (mCallback != null || ReferenceEquals(mTarget, null) || !map.TryGetValue(mTarget, out Object copy)) return this;
		return new EventDelegate((MonoBehaviour)copy, mMethodName) { oneShot = oneShot };
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			// Only methods without parameters are found here, unlike NGUI, which can also call a
			// method that takes parameters.
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(mTarget, null);
				return true;
			}
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		// A bare Callback never equals a delegate here, unlike NGUI, which matches it against the
		// wrapped callback.
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null && Equals(mCallback, d.mCallback)) return true;
		return !ReferenceEquals(mTarget, null) && ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		EventDelegate del = new EventDelegate(callback);
		Add(list, del, oneShot);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null || list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) { return Remove(list, new EventDelegate(callback)); }

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }
}
