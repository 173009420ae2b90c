// Stand-in for iTween (iTween, iTweenEvent): plain replacement, not the real plug-in.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeOutQuad, easeOutExpo, easeInOutExpo }

	static GameObject cameraFade;
	static float fadeAmount;
	string kind;
	Hashtable args;
	float time;
	float delay;
	float elapsed;
	bool started;
	bool local;
	object from;
	object to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "moveto"); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scaleto"); }

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "scalefrom");
		tw.to = target.transform.localScale;
		target.transform.localScale = (Vector3)tw.args["scale"];
	}

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotateto"); }

	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotateadd"); }

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tw = Launch(target, args, "valueto");
		tw.from = tw.args["from"];
		tw.to = tw.args["to"];
	}

	/// <summary>
	/// Makes an empty object, whereas iTween's CameraFadeAdd builds a full-screen overlay, so
	/// nothing is drawn here and only fadeAmount follows the fade.
	/// </summary>
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null)
		{
			cameraFade = new GameObject("iTween Camera Fade");
			fadeAmount = 0f;
		}
		return cameraFade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade == null)
		{
			Debug.LogError("iTween: CameraFadeTo needs a fade object made by CameraFadeAdd() first.");
			return;
		}
		Launch(cameraFade, args, "camerafadeto");
	}

	public static void CameraFadeDestroy()
	{
		if (cameraFade != null) Destroy(cameraFade);
		cameraFade = null;
	}

	public static void Stop(GameObject target, string type = "")
	{
		foreach (iTween tw in target.GetComponents<iTween>())
		{
			if (!tw.kind.StartsWith(type.ToLowerInvariant())) continue;
			tw.enabled = false;
			Destroy(tw);
		}
	}

	/// <summary>
	/// Moves along straight segments between the points, where iTween follows a smooth curve
	/// through them.
	/// </summary>
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		if (path.Length < 2)
		{
			if (path.Length == 1) target.transform.position = path[0];
			return;
		}
		float t = Mathf.Clamp01(percent) * (path.Length - 1);
		int i = Mathf.Min((int)t, path.Length - 2);
		target.transform.position = Vector3.Lerp(path[i], path[i + 1], t - i);
	}

	/// <summary>
	/// Draws nothing, unlike iTween, which draws the path as gizmo lines.
	/// </summary>
	public static void DrawPath(Vector3[] path) { }

	static iTween Launch(GameObject target, Hashtable source, string kind)
	{
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = new Hashtable();
		foreach (DictionaryEntry e in source) tw.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		tw.time = tw.Number("time", 1f);
		tw.delay = tw.Number("delay", 0f);
		tw.local = tw.args["islocal"] is bool b && b;
		return tw;
	}

	float Number(string key, float def)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : def;
	}

	void Begin()
	{
		started = true;
		Transform t = transform;
		switch (kind)
		{
			case "moveto":
				Vector3 p = local ? t.localPosition : t.position;
				from = p;
				if (args["position"] is Vector3) p = (Vector3)args["position"];
				p = new Vector3(Number("x", p.x), Number("y", p.y), Number("z", p.z));
				to = p;
				break;
			case "scaleto":
				from = t.localScale;
				to = args["scale"];
				break;
			case "scalefrom":
				from = t.localScale;
				break;
			case "rotateto":
				from = local ? t.localEulerAngles : t.eulerAngles;
				Vector3 r = (Vector3)args["rotation"], f = (Vector3)from;
				to = new Vector3(Nearer(f.x, r.x), Nearer(f.y, r.y), Nearer(f.z, r.z));
				break;
			case "rotateadd":
				local = true;
				from = t.localEulerAngles;
				to = (Vector3)from + (Vector3)args["amount"];
				break;
			case "camerafadeto":
				from = fadeAmount;
				to = Number("amount", 0f);
				break;
		}
	}

	// As the plug-in does for RotateTo: an angle more than half a turn away is taken one turn nearer.
	static float Nearer(float start, float end)
	{
		return end - start < -180f ? end + 360f : end - start > 180f ? end - 360f : end;
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started) Begin();
		elapsed += Time.deltaTime;
		// Every tween here runs linearly, with easetype and looptype ignored, unlike iTween, whose
		// default ease is easeOutExpo.
		float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(f);
		if (f < 1f) return;
		enabled = false;
		string complete = args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(complete))
		{
			GameObject go = args["oncompletetarget"] as GameObject;
			if (go == null) go = gameObject;
			if (args.ContainsKey("oncompleteparams")) go.SendMessage(complete, args["oncompleteparams"]);
			else go.SendMessage(complete);
		}
		Destroy(this);
	}

	void Apply(float f)
	{
		Transform t = transform;
		object value = null;
		if (from is Vector3 a && to is Vector3 b)
		{
			Vector3 v = Vector3.Lerp(a, b, f);
			value = v;
			if (kind == "moveto")
			{
				if (local) t.localPosition = v;
				else t.position = v;
			}
			else if (kind == "rotateto" || kind == "rotateadd")
			{
				if (local) t.localEulerAngles = v;
				else t.eulerAngles = v;
			}
			else if (kind != "valueto") t.localScale = v;
		}
		else if (from is Color c1 && to is Color c2) value = Color.Lerp(c1, c2, f);
		else if (from is int i1 && to is int i2) value = Mathf.RoundToInt(Mathf.Lerp(i1, i2, f));
		else if (from != null && to != null)
		{
			float v = Mathf.Lerp(System.Convert.ToSingle(from), System.Convert.ToSingle(to), f);
			value = v;
			if (kind == "camerafadeto") fadeAmount = v;
		}
		string update = args["onupdate"] as string;
		if (string.IsNullOrEmpty(update)) return;
		GameObject go = args["onupdatetarget"] as GameObject;
		if (go == null) go = gameObject;
		go.SendMessage(update, value);
	}
}

public class iTweenEvent : MonoBehaviour
{
	public string tweenName = "";
	public string oncomplete;
	public GameObject oncompletetarget;

	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
			if (e.tweenName == name) return e;
		iTweenEvent added = obj.AddComponent<iTweenEvent>();
		added.tweenName = name;
		return added;
	}

	/// <summary>
	/// Sends oncomplete at once without running any tween, unlike iTween's event component, which
	/// plays its tween first.
	/// </summary>
	public void Play()
	{
		if (!string.IsNullOrEmpty(oncomplete)) (oncompletetarget ?? gameObject).SendMessage(oncomplete);
	}

	public void Stop() { }
}
