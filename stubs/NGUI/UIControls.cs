// Stand-in for NGUI (buttons, toggles, inputs, grid, scroll view, camera, localize, downloads): plain replacement, not the real plug-in.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> active = new List<UIToggle>();
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			if (value && group != 0)
				foreach (UIToggle t in active.ToArray())
					if (t != this && t.group == group) t.value = false;
			mValue = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void OnEnable() { active.Add(this); }

	void OnDisable() { active.Remove(this); }

	void OnClick()
	{
		if (enabled && (group == 0 || !mValue)) value = !mValue;
	}
}

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle t = GetComponent<UIToggle>();
		if (t != null) EventDelegate.Add(t.onChange, Toggle);
	}

	public void Toggle()
	{
		UIToggle t = UIToggle.current != null ? UIToggle.current : GetComponent<UIToggle>();
		if (!enabled || t == null) return;
		foreach (GameObject go in activate) NGUITools.SetActive(go, t.value);
		foreach (GameObject go in deactivate) NGUITools.SetActive(go, !t.value);
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText = "";
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue.Length > 0 ? mValue : defaultText;
		}
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// This is a plain flag in this stub. NGUI's isEnabled reads and sets the state of the button's
	/// collider.
	/// </summary>
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick()
	{
		if (!isEnabled) return;
		EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// The body is empty in this stub, so the button never scales on hover or press as it does in NGUI.
/// </summary>
public class UIButtonScale : MonoBehaviour { }

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnHover(bool isOver)
	{
		if (isOver) Run(onHoverOver);
	}

	public void OnClick() { Run(onClick); }

	void Run(List<EventDelegate> list)
	{
		UIEventTrigger prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool repositionNow;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		return list;
	}

	public void AddChild(Transform t)
	{
		t.parent = transform;
		Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		int i = 0;
		foreach (Transform t in GetChildList())
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(a * cellWidth, -b * cellHeight, t.localPosition.z);
			i++;
		}
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	protected Transform mTrans { get { return transform; } }

	protected UIPanel mPanel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		mTrans.localPosition += relative;
		mPanel.clipOffset -= new Vector2(relative.x, relative.y);
		UpdateScrollbars(false);
	}

	/// <summary>
	/// This and the two methods below do nothing in this stub. In NGUI they move the content and
	/// refresh the scroll bars.
	/// </summary>
	public void ResetPosition() { }

	public void UpdatePosition() { }

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	public virtual void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
	}
}

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	static Camera mCamera;

	public static Camera currentCamera
	{
		get { return mCamera != null ? mCamera : Camera.main; }
		set { mCamera = value; }
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable()
	{
		Localization.onLocalize += OnLocalize;
		OnLocalize();
	}

	void OnDisable() { Localization.onLocalize -= OnLocalize; }

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public int frameCount = 30;
	public bool loop = true;
	protected int mIndex;
	float mDelta;
	bool mActive = true;

	public int MIndex { get { return mIndex; } }

	public bool isPlaying { get { return mActive; } }

	public void Play()
	{
		if (!mActive) mIndex = 0;
		mActive = true;
	}

	/// <summary>
	/// This stub only advances an index and never changes a sprite's name, which NGUI's sprite
	/// animation does.
	/// </summary>
	void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex < frameCount) continue;
			if (loop) mIndex = 0;
			else
			{
				mIndex = frameCount - 1;
				mActive = false;
			}
		}
	}
}

public class DownloadTexture : MonoBehaviour
{
	public string url;
	public bool pixelPerfect = true;

	void Start()
	{
		UITexture tex = GetComponent<UITexture>();
		// This stub downloads nothing: it assigns a blank 1x1 texture, where NGUI fetches the
		// image from the url.
		if (tex != null && !string.IsNullOrEmpty(url)) tex.mainTexture = new Texture2D(1, 1);
		if (!string.IsNullOrEmpty(url)) EngineHost.Report("texture " + EngineHost.PathOf(gameObject) + ": " + url);
	}
}
