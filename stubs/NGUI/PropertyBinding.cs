// Stand-in for NGUI (PropertyBinding, PropertyReference): plain replacement, not the real plug-in.
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class PropertyReference
{
	public Component target;
	public string name;

	public PropertyReference(Component target, string name) { this.target = target; this.name = name; }

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public object Get()
	{
		var t = target.GetType();
		var f = t.GetField(name, Flags);
		return f != null ? f.GetValue(target) : t.GetProperty(name, Flags).GetValue(target);
	}

	public void Set(object value)
	{
		var t = target.GetType();
		var f = t.GetField(name, Flags);
		var type = f != null ? f.FieldType : t.GetProperty(name, Flags).PropertyType;
		if (type == typeof(string)) value = value?.ToString();
		if (f != null) f.SetValue(target, value); else t.GetProperty(name, Flags).SetValue(target, value);
	}
}

// Copies the source's value to the target each frame, as a scene's HUD binding does.
public class PropertyBinding : MonoBehaviour
{
	public PropertyReference source;
	public PropertyReference target;

	void LateUpdate()
	{
		if (source == null || target == null || source.target == null || target.target == null) return;
		var value = source.Get();
		if (!Equals(value?.ToString(), target.Get()?.ToString())) target.Set(value);
	}
}
