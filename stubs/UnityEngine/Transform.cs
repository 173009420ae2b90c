// Stand-in for UnityEngine.Transform: plain replacement with a parent/child hierarchy and simple TRS maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform up_;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent { get { return up_; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.up_ != null) t = t.up_; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		public Vector3 lossyScale => up_ == null ? localScale : Vector3.Scale(up_.lossyScale, localScale);
		public Quaternion rotation
		{
			get { return up_ == null ? localRotation : up_.rotation * localRotation; }
			set { localRotation = up_ == null ? value : Quaternion.Inverse(up_.rotation) * value; }
		}
		public Vector3 position
		{
			get { return up_ == null ? localPosition : up_.TransformPoint(localPosition); }
			set { localPosition = up_ == null ? value : up_.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 up => rotation * Vector3.up;

		/// <summary>
		/// The point is scaled by lossyScale and then turned by the world rotation in one step;
		/// this matches Unity's parent-by-parent chain when each ancestor's scale is uniform, but
		/// not when a parent is scaled unevenly and a child below it is rotated.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? rotation * translation : translation; }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == up_) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			Link(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			if (p != null) gameObject.SetSceneTree(p.gameObject.home);
			if (was != gameObject.activeInHierarchy) EngineHost.Activate(gameObject, !was);
		}
		internal void Link(Transform p)
		{
			up_?.children.Remove(this);
			up_ = p;
			p?.children.Add(this);
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
	}
}
