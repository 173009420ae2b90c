/*
 * Holds the UI references for one achievement row; AchivmentController fills the labels, slider
 * and icon on each cloned copy.
 */
using UnityEngine;

public class AchivmentRow : MonoBehaviour {
	
	public UILabel						Name;
	public UILabel                  	Description;
	public UISlider                 	Progress;
	
	public UILabel                  	ProgressCountLabel;
	public UILabel                  	ProgressMaxLabel;
	
	public UILabel 						Level;
	public UISprite						Icon;
	
	public UILabel 						PrizeLabel;
	
	public GameObject 					Prize;
	public GameObject 					Share;

	void Start () {
	
	}
	

	void Update () {
	}
}
