// Stand-in for Unity colliders, Rigidbody2D, Physics2D and LayerMask: plain replacement with a simple 2D hit test.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "UIBlur" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string layerName) => System.Array.IndexOf(Names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < Names.Length ? Names[layer] : "";
		public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
		public virtual bool OverlapPoint(Vector2 point)
		{
			var b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds
		{
			get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y))); }
		}
		internal override void OnAttached()
		{
			var r = GetComponent<Renderer>();
			if (r == null || r.bounds.size == Vector3.zero) return;
			var b = r.bounds;
			var s = transform.lossyScale;
			var local = transform.InverseTransformPoint(b.center);
			offset = new Vector2(local.x, local.y);
			size = new Vector2(s.x == 0 ? 0 : b.size.x / Mathf.Abs(s.x), s.y == 0 ? 0 : b.size.y / Mathf.Abs(s.y));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		public override Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.one * 2f * WorldRadius);
		public override bool OverlapPoint(Vector2 point) => ((Vector2)bounds.center - point).magnitude <= WorldRadius;
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f, mass = 1f, angularVelocity;
		public bool isKinematic, simulated = true;
		public RigidbodyType2D bodyType;
		public void AddForce(Vector2 force) { velocity += force / mass; }
		public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance, fraction;
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.Found(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit2D>();
			var dir = direction.normalized;
			foreach (var c in Colliders(layerMask))
			{
				float d = 0f;
				if (!c.OverlapPoint(origin))
				{
					if (dir == Vector2.zero || !Slab(c.bounds, origin, dir, out d) || d > distance) continue;
				}
				hits.Add(new RaycastHit2D { collider = c, point = origin + dir * d, distance = d, normal = -dir });
			}
			return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).FirstOrDefault();
		}

		static bool Slab(Bounds b, Vector2 o, Vector2 dir, out float t)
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

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return OverlapPointAll(point, layerMask).FirstOrDefault();
		}
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
		}
	}
}
