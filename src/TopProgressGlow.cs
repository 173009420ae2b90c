/*
 * Slides a glow sprite along a progress slider every frame, keeping its local y and z.
 */
using UnityEngine;

public class TopProgressGlow : MonoBehaviour {

	public UISlider slider;

	private float prevSliderValue;

	public float sliderDelta;

	public UISprite spr;

	public float startPosition = 6;

	public float width = 80;

	/// <summary>
	/// With the defaults this is 1 / 86 × 6 / 2 ≈ 0.035.
	/// </summary>
	void Start () {

		//спользуем эксперементальное значение для выравнивания ~6 пикселей из спрайта фона

		sliderDelta = 1f / (width + startPosition) * startPosition / 2;

		
	}

	void Update () 
	{
		
		// Below 0.94 the local X is value × width + startPosition, so 0.5 gives 46. From 0.94 up
		// the glow stays where it last was.
		if(slider.value < 0.94f)
		{
			
			var posSlider = new Vector3(slider.value * width + startPosition, transform.localPosition.y, transform.localPosition.z);
			
			transform.localPosition = posSlider;
			
			
			
		}
	}
}
