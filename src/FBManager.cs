/*
 * Links a Facebook login to the player's account. Start initialises the SDK. Once a user is logged
 * in, OnInitComplete asks the Graph API for the user's name and picture, which are bound on the
 * server and saved in PlayerPrefs. It also asks for the friend list, whose ids go to the server to
 * learn which friends play. FillFriendsInfo later writes names and avatars into PlayerStat's
 * friends.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

// Facebook side of sign-in: binds the Facebook account to the player, fills the friends' names and
// avatars, and sends invites. On the object tagged "FacebookManager".
public class FBManager : Singleton<FBManager>
{
    /// <summary>
    /// Stays empty until a logged-in user is seen.
    /// </summary>
    public string fbUID = string.Empty;

    // The SDK is initialised at start, so that a login can follow.
    private void Start()
    {
        FacebookInit();
    }

    public void FacebookInit()
    {
        if (FB.IsInitialized)
            OnInitComplete();
        else
            FB.Init(OnInitComplete);
    }

    // After FB.Init or a login: binds the logged-in user and asks the server which friends play.
    public void OnInitComplete()
    {
        if (!FB.IsLoggedIn)
            return;
        fbUID = AccessToken.CurrentAccessToken.UserId;
        FB.API("/me?fields=first_name,picture", HttpMethod.GET, OnGotUserInfo);
        FB.API("/me/friends", HttpMethod.GET, OnGotFriends);
    }

    private void OnGotUserInfo(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
            return;
        string name = result.ResultDictionary["first_name"].ToString();
        string avatar = PictureUrl(result.ResultDictionary);
        UITexture avaTexture = Singleton<GUIManager>.Instance.avaTexture;
        // The avatar download is added only once, so a later login keeps the first URL.
        if (avaTexture.GetComponent<DownloadTexture>() == null)
            avaTexture.gameObject.AddComponent<DownloadTexture>().url = avatar;
        Singleton<SocketScript>.Instance.BindSocial(2, fbUID, name, avatar);
        PlayerPrefs.SetString("bindedSocial", "true");
        PlayerPrefs.SetString("userName", name);
        PlayerPrefs.SetString("userAvatar", avatar);
    }

    private void OnGotFriends(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
            return;
        List<string> uids = new List<string>();
        // Graph returns friends under "data", each a dictionary with an "id".
        foreach (Dictionary<string, object> friend in (List<object>)result.ResultDictionary["data"])
            uids.Add(friend["id"].ToString());
        Singleton<SocketScript>.Instance.GetFriend(uids.ToArray());
        // This is a one-shot handler: it fills the friends list, then clears itself so later
        // responses leave the list alone.
        Singleton<SocketScript>.Instance.OnResponseFriends = (list) =>
        {
            Singleton<GUIManager>.Instance.FillFriends(list);
            Singleton<SocketScript>.Instance.OnResponseFriends = null;
        };
    }

    // Names and avatars of friends already in PlayerStat.friends; ids is comma separated.
    public void FillFriendsInfo(string ids)
    {
        // The ids go into one Graph query, asking for each user's name and picture.
        FB.API("/?ids=" + ids + "&fields=name,picture", HttpMethod.GET, OnGotFriendsInfo);
    }

    private void OnGotFriendsInfo(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
            return;
        Dictionary<string, FriendData> friends = Singleton<PlayerStat>.Instance.friends;
        foreach (KeyValuePair<string, object> item in result.ResultDictionary)
        {
            Dictionary<string, object> user = (Dictionary<string, object>)item.Value;
            // Ids not already in PlayerStat.friends are ignored.
            if (friends.ContainsKey(item.Key))
            {
                friends[item.Key]._name = user["name"].ToString();
                friends[item.Key]._urlAvatar = PictureUrl(user);
            }
        }
    }

    private static string PictureUrl(IDictionary<string, object> user)
    {
        object picture;
        // A user without a picture gets an empty string; otherwise the URL comes from
        // picture.data.url.
        if (!user.TryGetValue("picture", out picture))
            return string.Empty;
        return ((Dictionary<string, object>)((Dictionary<string, object>)picture)["data"])["url"].ToString();
    }

    public void ShowPopUpInviteFriend()
    {
        FB.AppRequest("Come and dig for diamonds with me!", title: "Invite");
    }
}
