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
	public void TeleportTo(Vector3 position) { transform.position = position; }
}

public class ScreenRaycaster : MonoBehaviour { }

public class FingerMotionDetector : MonoBehaviour { }

public static class FingerGestures
{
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
	}
}
