using UnityEngine;

public class IsMobile : MonoBehaviour
{
    public bool enabled;

    /// <summary>
    /// Each time it is enabled, the object switches itself off unless the enabled field is set.
    /// </summary>
    private void OnEnable(){
		gameObject.SetActive(enabled);
	}

	// Use this for initialization
	void Start () 
    {
    }

	// Update is called once per frame
	void Update () 
    {
    }
}
