// Stand-in for UnityEngine.Camera: plain replacement with simple orthographic screen/world maths.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;

		public static Camera main => EngineHost.cameras.FirstOrDefault(c => c.on && !c.destroyed && c.go.CompareTag("MainCamera") && c.go.activeInHierarchy);
		public static Camera[] allCameras => EngineHost.cameras.Where(c => c.on && !c.destroyed && c.go.activeInHierarchy).ToArray();

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		/// <summary>
		/// This stub treats every camera as orthographic and, in the conversions below, ignores its
		/// rotation, both of which Unity takes into account.
		/// </summary>
		float UnitsPerPixel { get { var h = pixelRect.height; return h == 0 ? 0 : 2f * orthographicSize / h; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var r = pixelRect;
			var c = transform.position;
			float k = UnitsPerPixel;
			return new Vector3(c.x + (p.x - r.center.x) * k, c.y + (p.y - r.center.y) * k, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var r = pixelRect;
			var c = transform.position;
			float k = UnitsPerPixel;
			return k == 0 ? Vector3.zero : new Vector3(r.center.x + (w.x - c.x) / k, r.center.y + (w.y - c.y) / k, w.z - c.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			var r = pixelRect;
			return new Vector3(r.width == 0 ? 0 : (s.x - r.x) / r.width, r.height == 0 ? 0 : (s.y - r.y) / r.height, s.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
		public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
	}
}
