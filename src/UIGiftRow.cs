/*
 * Holds one gift row's labels, avatar and ids for UIGiftController. SetImageAvatar stores a
 * non-empty URL and adds a DownloadTexture to the avatar. OnEnable repeats this for a stored URL,
 * and OnDisable destroys a DownloadTexture on the avatar.
 */
using UnityEngine;

public class UIGiftRow : MonoBehaviour
{
    public UILabel Number;
    public UILabel Name;
    public UITexture Avatar;
    public UILabel Ration;
    public string Id;
	public string giftId;
    public string urlAvatar;
    private DownloadTexture dt;
	public GameObject btnCollect;

    public void SetImageAvatar(string url)
    {
        if (url == string.Empty) return;
        urlAvatar = url;
        dt = Avatar.gameObject.AddComponent<DownloadTexture>();
        dt.url = url;
        dt.pixelPerfect = false;
        Avatar.aspectRatio = 1f;
        Avatar.height = 25;
        Debug.Log("SetImageAvatar: " + dt.url);
    }

    void OnEnable()
    {
        if(!string.IsNullOrEmpty(urlAvatar))
        {
            SetImageAvatar(urlAvatar);
        }
    }

    void OnDisable()
    {
        Destroy(Avatar.gameObject.GetComponent<DownloadTexture>());
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
