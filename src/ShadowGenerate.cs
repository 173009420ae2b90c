using UnityEngine;

/// <summary>
/// Start and Update are empty, so the component does nothing when attached.
/// </summary>
public class ShadowGenerate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
