/*
 * One friend entry in a list. It loads the friend's avatar from a URL into its texture, and when
 * tapped it asks the GUI manager to highlight the friend's pick icon and open the user info window
 * with the stored details.
 */
using UnityEngine;

public class UIItemFriend : MonoBehaviour
{
    public string nameFriend;
    public int level;
    public int currentPick;
    public string udid;
    public UITexture imageAvatar;
    private DownloadTexture dt;
    private string urlAvatar;

    public void SetImageAvatar(string url)
    {
        // The URL is kept even when empty, because ShowPopUpInfo passes it on.
        urlAvatar = url;
        if (url == string.Empty) return;
        // A new DownloadTexture is added on every call that has a URL.
        dt = imageAvatar.gameObject.AddComponent<DownloadTexture>();
        dt.url = url;
        dt.pixelPerfect = false;
        imageAvatar.aspectRatio = 1f;
        imageAvatar.height = 19;
    }

    void OnDisable()
    {
        Destroy(imageAvatar.gameObject.GetComponent<DownloadTexture>());
    }

    public void ShowPopUpInfo()
    {
        Singleton<GUIManager>.Instance.SelectPickIconFriendInfo(currentPick);
        Singleton<GUIManager>.Instance.ShowWindowsUserInfo(urlAvatar,nameFriend, level,udid);
    }
}
