/*
 * Shows text in a scrollable label with a typewriter effect. Any running effect is finished and
 * removed first, and the scroll view and scroll bar are reset to the start.
 */
using UnityEngine;

public class ControllTypewriteEffect : MonoBehaviour {
	
	public UISlider		scrollBar;
	
    private TypewriterEffect typewriterEffect;
	
    public void SetText(string text)
    {
        // Finishing the old effect first keeps a single effect component on the label, instead of
        // stacking a new one on each call.
        SkipAnimation();
        gameObject.GetComponent<UILabel>().text = text;
        typewriterEffect = gameObject.AddComponent<TypewriterEffect>();
		gameObject.GetComponent<UIDragScrollView>().scrollView.ResetPosition();
		gameObject.GetComponent<UIDragScrollView>().scrollView.UpdatePosition();
		gameObject.GetComponent<UIDragScrollView>().scrollView.UpdateScrollbars();
		scrollBar.value = 0;
    }

    public void SkipAnimation()
    {
        if (typewriterEffect != null)
        {
            typewriterEffect.Finish();
            gameObject.GetComponent<UIDragScrollView>().scrollView.UpdateScrollbars();
            Destroy(typewriterEffect);
        }
    }
}
