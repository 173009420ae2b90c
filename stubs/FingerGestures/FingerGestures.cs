// Stand-in for FingerGestures (tap gesture, recognizer, TBPan, host tap hook): plain replacement, not the real plug-in.
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
	public Vector2 Position;
	public GameObject Selection;
}

public class TapGesture : Gesture { }

public class TapRecognizer : MonoBehaviour
{
	internal static readonly List<TapRecognizer> active = new List<TapRecognizer>();

	void OnEnable() { active.Add(this); }

	void OnDisable() { active.Remove(this); }
}

public class TBPan : MonoBehaviour
{
	// The area the camera's centre stays in (a scaled box), if set.
	public BoxCollider2D moveArea;

	public void TeleportTo(Vector3 position) { transform.position = Constrain(position); }

	// A drag by the given screen pixels moves the view the other way, within the move area.
	public void Pan(Vector2 screenDelta)
	{
		Camera camera = GetComponent<Camera>() ?? Camera.main;
		Vector3 a = camera.ScreenToWorldPoint(Vector3.zero), b = camera.ScreenToWorldPoint(new Vector3(screenDelta.x, screenDelta.y, 0f));
		transform.position = Constrain(transform.position - (b - a));
	}

	Vector3 Constrain(Vector3 p)
	{
		if (moveArea == null) return p;
		Bounds b = moveArea.bounds;
		return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), p.z);
	}
}

public class ScreenRaycaster : MonoBehaviour { }

public class FingerMotionDetector : MonoBehaviour { }

public static class FingerGestures
{
	// The host's drag: a one-finger drag of (dx, dy) screen pixels, which the enabled pan components follow.
	public static void Drag(float dx, float dy)
	{
		foreach (TBPan pan in Object.FindObjectsOfType<TBPan>())
			if (pan.enabled) pan.Pan(new Vector2(dx, dy));
	}

	public static void Tap(Vector2 screenPos, GameObject selection = null)
	{
		if (selection == null && Camera.main != null)
		{
			Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(p.x, p.y), Vector2.zero);
			if (hit.collider != null) selection = hit.collider.gameObject;
		}
		Input.mousePosition = new Vector3(screenPos.x, screenPos.y, 0f);
		TapGesture gesture = new TapGesture { Position = screenPos, Selection = selection };
		foreach (TapRecognizer r in TapRecognizer.active.ToArray())
			if (r != null && r.enabled) r.gameObject.SendMessage("OnTap", gesture, SendMessageOptions.DontRequireReceiver);
		// Unity turns the touch into a mouse press on the collider under it.
		if (selection != null) selection.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
	}
}
