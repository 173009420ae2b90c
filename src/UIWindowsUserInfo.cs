/*
 * Fills the user info window with a name, level, id and avatar; the avatar is either downloaded
 * from a URL or given as a texture. Start hides the Facebook page button inside VK and the VK page
 * button elsewhere. OpenPageSocial opens the matching profile page for udid, and Close runs
 * CloseAction.
 */
using UnityEngine;
using System;

public class UIWindowsUserInfo : MonoBehaviour 
{
    public string nameUser;
    public int levelUser;
    public UITexture avatarUser;
    public string udid;
    public Action CloseAction = delegate() { };
    private static Action js = null;

    private void Start()
    {
        bool inVK = false;
        if (VKRequests.Initted)
        {
            inVK = true;
        }

        UIButtonScale[] buttons = base.gameObject.GetComponentsInChildren<UIButtonScale>();
        foreach (UIButtonScale button in buttons)
        {
            // The loop stops at the first button it hides, so at most one button is removed.
            if (button.gameObject.name.Contains("ButtonFbPage") && inVK)
            {
                button.gameObject.SetActive(false);
                break;
            }
            else if (button.gameObject.name.Contains("ButtonVkPage") && !inVK)
            {
                button.gameObject.SetActive(false);
                break;
            }
        }
    }

    public void SetDataWindows(string urlAvatar, int levelUser, string nameUser, string udid)
    {
        this.nameUser = nameUser;
        this.levelUser = levelUser;
        this.udid = udid;
        // An empty URL leaves the current avatar texture as it is; a non-empty one adds a new
        // DownloadTexture on each call.
        if (urlAvatar != string.Empty)
        {
            DownloadTexture dt = avatarUser.gameObject.AddComponent<DownloadTexture>();
            dt.url = urlAvatar;
            dt.pixelPerfect = false;
            avatarUser.aspectRatio = 1f;
            avatarUser.height = 50;
        }

    }

    public void SetDataWindows(Texture2D imageAvatar, int levelUser, string nameUser, string udid)
    {
        this.udid = udid;
        this.nameUser = nameUser;
        this.levelUser = levelUser;
        avatarUser.mainTexture = imageAvatar;
        avatarUser.MakePixelPerfect();
        
    }

    public void OpenPageSocial()
    {
        // The profile address is the service's base address followed by udid, and VK uses its id
        // form when its requests are initialized.
        string uri ="https://facebook.com/" + udid;
        if (VKRequests.Initted)
        {
            uri = "https://vk.com/id" + udid;
        }
        Application.OpenURL(uri);
    }

    public void Close()
    {
        // CloseAction starts as an empty delegate, so this check matters only if a caller assigns
        // null.
        if (CloseAction != null)
        {
            CloseAction();
        }
    }
}
