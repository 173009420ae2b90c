/*
 * Holds one friend entry in the invite list. SetImageAvatar adds a DownloadTexture for a non-empty
 * url, with square aspect and height 19, and OnDisable destroys it. Toggle flips isSet, shown as
 * "+" when set.
 */
using UnityEngine;

public class UIInviteItemFriend : MonoBehaviour {

	public string nameFriend;

	public UITexture imageAvatar;

	private DownloadTexture dt;

	private string urlAvatar;

	public string uid;

	//Свернуто ли меню
	public bool isSet = false;

	public string toggleText = "-";

    public void SetImageAvatar(string url)
    {
        urlAvatar = url;
        if (url == string.Empty)
        {
            return;
        }

        dt = imageAvatar.gameObject.AddComponent<DownloadTexture>();

        dt.url = url;
        dt.pixelPerfect = false;
        imageAvatar.aspectRatio = 1;
        imageAvatar.height = 19;
    }

	void OnDisable() {
		Destroy(imageAvatar.gameObject.GetComponent<DownloadTexture>());
	}

	public void Toggle() {

		isSet = !isSet;

		toggleText = isSet ? "+": "-";

	}
}
