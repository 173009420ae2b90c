// Stand-in for UnityEngine.UI (uGUI Text, Image, Slider): plain replacement that reports visible changes.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		string value = "";
		public string text
		{
			get { return value; }
			set { if (this.value == value) return; this.value = value; EngineHost.Report("label " + EngineHost.PathOf(gameObject) + ": " + value); }
		}
	}

	public class Image : Graphic
	{
		Sprite current;
		public Sprite sprite
		{
			get { return current; }
			set { current = value; EngineHost.Report("sprite " + EngineHost.PathOf(gameObject) + ": " + value?.name); }
		}
	}

	public class Slider : MonoBehaviour
	{
		float current;
		public float minValue, maxValue = 1f;
		/// <summary>
		/// Clamps as uGUI does, but ignores wholeNumbers and raises no onValueChanged.
		/// </summary>
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}
}
