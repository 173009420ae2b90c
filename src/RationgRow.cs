/*
 * On enable, loads a ranking row's avatar by attaching a DownloadTexture for the stored URL, and
 * removes it again on disable. ShowFriendInfo opens the user's info window.
 */
using UnityEngine;

public class RationgRow : MonoBehaviour {
	public UILabel Number;
	public UILabel Name;
	public UITexture Avatar;
	public UILabel Ration;
	public string urlAvatar;
	public string udid;
	public long typeSocial;
	private DownloadTexture dt;

	public void SetImageAvatar (string url)
	{
		urlAvatar = url;
		// An empty URL is still stored but loads nothing.
		if (url == string.Empty) {
				return;
		}
		dt = Avatar.gameObject.AddComponent<DownloadTexture>();
		dt.url = url;
		dt.pixelPerfect = false;	
		Avatar.aspectRatio = 1f;
		Avatar.height = 25;
	}

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(urlAvatar))
		{
			SetImageAvatar(urlAvatar);
		}
	}

	void OnDisable()
	{
		Destroy(Avatar.gameObject.GetComponent<DownloadTexture>());
	}

	public void ShowFriendInfo()
	{
		GUIManager.Instance.ShowWindowsUserInfoInTop(urlAvatar, Name.text, 1, udid);
	}
}
