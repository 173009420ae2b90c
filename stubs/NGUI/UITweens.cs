// Stand-in for NGUI (UITweener, Tween*, UIPlayTween, UIPlayAnimation, SpringPanel, TypewriterEffect): plain replacement, not the real plug-in.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;
	public float duration = 1f;
	public float delay;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	float mDelay;
	bool mForward = true;
	bool mRunning;

	public void Play(bool forward)
	{
		mForward = forward;
		mDelay = delay;
		mRunning = true;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	void Update()
	{
		if (!mRunning) return;
		if (mDelay > 0f)
		{
			mDelay -= Time.deltaTime;
			return;
		}
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		// Progress here is linear and plays once. NGUI's tweener also applies its animation curve
		// and its loop or ping-pong style.
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		if (mFactor == (mForward ? 1f : 0f)) End(mForward);
		else Sample(mFactor);
	}

	internal void End(bool forward)
	{
		mRunning = false;
		mForward = forward;
		mFactor = forward ? 1f : 0f;
		Sample(mFactor);
		UITweener prev = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = prev;
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = Mathf.RoundToInt(Mathf.Lerp(from, to, f));
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class UIPlayTween : MonoBehaviour
{
	public enum EnableCondition { DoNothing, EnableThenPlay }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }

	public static UIPlayTween current;
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (forward && !go.activeSelf && ifDisabledOnPlay == EnableCondition.EnableThenPlay) go.SetActive(true);
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		// This stub jumps each matching tween straight to its end and fires the handlers at once,
		// where NGUI plays the tweens over time.
		foreach (UITweener tw in tweens)
			if (tw.tweenGroup == tweenGroup) tw.End(forward);
		if ((int)disableWhenFinished == (forward ? 1 : -1)) go.SetActive(false);
		UIPlayTween prev = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = prev;
	}
}

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void Play(bool forward)
	{
		Animation anim = target != null ? target : GetComponent<Animation>();
		if (anim != null)
		{
			if (string.IsNullOrEmpty(clipName)) anim.Play();
			else anim.Play(clipName);
		}
		// These handlers fire right after the clip starts, and forward is ignored. NGUI waits for
		// the animation to end and can play it in reverse.
		EventDelegate.Execute(onFinished);
	}
}

public class SpringPanel : MonoBehaviour
{
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		// This stub moves the panel to pos at once, where NGUI springs it there over several
		// frames.
		Vector3 delta = pos - go.transform.localPosition;
		go.transform.localPosition = pos;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(delta.x, delta.y);
		return sp;
	}
}

public class TypewriterEffect : MonoBehaviour
{
	public static TypewriterEffect current;
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	UILabel mLabel;
	string mFull;
	float mShown;
	bool mDone;

	void Update()
	{
		if (mDone) return;
		if (mFull == null)
		{
			mLabel = GetComponent<UILabel>();
			mFull = mLabel != null ? mLabel.text ?? "" : "";
		}
		mShown += charsPerSecond * Time.deltaTime;
		if (mShown >= mFull.Length) Finish();
		else mLabel.Show(mFull.Substring(0, (int)mShown));
	}

	public void Finish()
	{
		if (mDone) return;
		mDone = true;
		if (mLabel != null) mLabel.Show(mFull);
		TypewriterEffect prev = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = prev;
	}
}
