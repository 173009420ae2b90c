// Stand-in for Unity colliders, Physics2D and LayerMask: plain replacement with a simple 2D hit test.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "UIBlur" };
		public static int NameToLayer(string layerName) => System.Array.IndexOf(Names, layerName);
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds
		{
			// The box is axis-aligned and ignores the transform's rotation, while Unity's
			// BoxCollider2D turns with its object, so a rotated box is hit where its unrotated
			// outline lies.
			get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y))); }
		}
		internal override void OnAttached()
		{
			var r = GetComponent<Renderer>();
			if (r == null || r.bounds.size == Vector3.zero) return;
			var s = transform.lossyScale;
			offset = transform.InverseTransformPoint(r.bounds.center);
			size = new Vector2(s.x == 0 ? 0 : r.bounds.size.x / Mathf.Abs(s.x), s.y == 0 ? 0 : r.bounds.size.y / Mathf.Abs(s.y));
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider2D> Colliders(int layerMask) =>
			Object.Found(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit2D>();
			var dir = direction.normalized;
			foreach (var c in Colliders(layerMask))
				if (Hit(c.bounds, origin, dir, out var d) && d <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * d, distance = d });
			return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).FirstOrDefault();
		}

		static bool Hit(Bounds b, Vector2 o, Vector2 dir, out float t)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float lo = b.min[i], hi = b.max[i];
				if (Mathf.Abs(dir[i]) < 1e-8f) { if (o[i] < lo || o[i] > hi) { t = 0; return false; } continue; }
				float a = (lo - o[i]) / dir[i], c = (hi - o[i]) / dir[i];
				tmin = Mathf.Max(tmin, Mathf.Min(a, c));
				tmax = Mathf.Min(tmax, Mathf.Max(a, c));
			}
			t = tmin;
			return tmin <= tmax;
		}
	}
}
