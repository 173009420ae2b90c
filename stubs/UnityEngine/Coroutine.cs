// Stand-in for Unity coroutines and yield instructions: plain replacement stepped by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal int frames;
		internal Action done;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		internal void Complete() { progress = 1f; isDone = true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string method;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		int frame, phase;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			this.owner = owner;
			root = routine;
			this.method = method;
			stack.Push(routine);
		}

		internal void Finish() { done = true; EngineHost.routines.Remove(this); }

		internal void Advance()
		{
			while (stack.Count > 0)
			{
				var e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); break; }
				if (!more) { stack.Pop(); continue; }
				wait = e.Current;
				if (wait is IEnumerator inner) { stack.Push(inner); continue; }
				frame = Time.frameCount;
				phase = EngineHost.phase;
				until = wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
			Finish();
		}

		internal void Tick(int pass)
		{
			if (done) return;
			if (owner == null || !owner.gameObject.activeInHierarchy) { Finish(); return; }
			bool later = Time.frameCount > frame;
			bool ready;
			switch (wait)
			{
				case WaitForEndOfFrame _: ready = pass == 3 && (later || phase == 1 || phase == 2); break;
				// Resumes in pass 0, which EngineHost.Step runs before the FixedUpdate messages of
				// a later frame. Unity instead resumes a WaitForFixedUpdate after the FixedUpdate
				// calls of its fixed step.
				case WaitForFixedUpdate _: ready = pass == 0 && later; break;
				case WaitForSeconds _: ready = pass == 1 && later && Time.time >= until; break;
				case Coroutine c: ready = pass == 1 && c.done; break;
				case AsyncOperation a: ready = pass == 1 && a.isDone; break;
				default: ready = pass == 1 && later; break;
			}
			if (ready) Advance();
		}
	}
}
