// Stand-in for HighlightingSystem (Highlighter): plain replacement, not the real plug-in.
namespace HighlightingSystem
{
	public class Highlighter : UnityEngine.MonoBehaviour { }
}
