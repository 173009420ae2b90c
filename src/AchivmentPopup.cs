/*
 * Plays its default animation automatically whenever it is activated; Start hides the object at
 * once if an Animation component is present.
 */
using UnityEngine;

public class AchivmentPopup : MonoBehaviour {

	public UISprite 					Icon;
	public UILabel 						Level;
	public UILabel 						Cristals;

	
	
	void Start () {
		Animation	animation = gameObject.GetComponent<Animation>();
		if (animation!=null){
			animation.playAutomatically = true;
			gameObject.SetActive (false);
		}
	}
	
	
	void Update () {
	
	}
}
