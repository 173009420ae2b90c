// Stand-in for NGUI (NGUITools, Localization): plain replacement, not the real plug-in.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab = null)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera c in Camera.allCameras)
			if ((c.cullingMask & (1 << layer)) != 0) return c;
		// When no camera draws the layer, this stub returns Camera.main. NGUI returns null in that
		// case.
		return Camera.main;
	}
}

public static class Localization
{
	static readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();
	static string mLanguage;
	public static System.Action onLocalize;

	public static string[] knownLanguages { get { return tables.Keys.ToArray(); } }

	public static string language
	{
		get { return mLanguage ?? (tables.Count > 0 ? tables.Keys.First() : "English"); }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			if (onLocalize != null) onLocalize();
		}
	}

	public static void Set(string language, Dictionary<string, string> table)
	{
		// This stub stores the table but does not make it the current language, unlike NGUI, whose
		// Set also switches to it.
		tables[language] = table;
		if (onLocalize != null) onLocalize();
	}

	public static string Get(string key)
	{
		Dictionary<string, string> table;
		string text;
		if (key != null && tables.TryGetValue(language, out table) && table.TryGetValue(key, out text)) return text;
		return key;
	}
}
