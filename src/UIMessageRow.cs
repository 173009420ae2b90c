/*
 * Holds one chat row's labels and avatar for UIChatController. SetImageAvatar records the URL even
 * when it is empty, then keeps a single 20 by 20 downloader. UIChatController reads urlAvatar and
 * Avatar.mainTexture to decide when other rows may copy this avatar.
 */
using UnityEngine;

public class UIMessageRow : MonoBehaviour
{
    public UILabel Name;
    public UILabel Message;
    public UITexture Avatar;
    public string urlAvatar;

    private DownloadTexture dt;

    public void SetImageAvatar(string url)
    {
        urlAvatar = url;
        if (url == string.Empty) return;
        // A row keeps one downloader, so the one OnDisable removes is the last.
        if (dt != null) Destroy(dt);
        dt = Avatar.gameObject.AddComponent<DownloadTexture>();
        dt.url = url;
        dt.pixelPerfect = false;
        Avatar.aspectRatio = 1f;
        Avatar.width = 20;
        Avatar.height = 20;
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
}
