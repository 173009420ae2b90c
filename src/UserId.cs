using UnityEngine;

/// <summary>
/// Attaches a user id string to a GameObject; it has no behaviour.
/// </summary>
public class UserId : MonoBehaviour
{
    public string userId;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
