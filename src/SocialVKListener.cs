/*
 * Receives the plug-in's messages, which are sent to this object by method name, and forwards each
 * one to the same-named callback on the VKontakte factory. The object survives scene loads so that
 * answers arriving after a scene change still reach the factory.
 */
using UnityEngine;

public class SocialVKListener : MonoBehaviour {
	
	private SocialVK mVKFactory;

	void Start () {
		DontDestroyOnLoad(gameObject);
		// The factory is resolved only in Start, so a message that arrives earlier finds
		// mVKFactory null; the cast throws if the index maps to another social type.
		mVKFactory = (SocialVK)SocialManager.sharedInstance.GetSocialByIndex(SocialIndex.VKontakte);
	}

	#region Callbacks

	public void LoginCallback(string response)
	{
		mVKFactory.LoginCallback(response);
	}
	public void ErrorCallback(string response)
	{
		mVKFactory.ErrorCallback(response);
	}

	public void GetUserDataCallback(string response)
	{
		mVKFactory.GetUserDataCallback(response);
	}
	public void GetFriendsCallback(string response)
	{
		mVKFactory.GetFriendsCallback(response);
	}
	public void PostTextToWallCallback(string response)
	{
		mVKFactory.PostTextToWallCallback(response);
	}
	public void PostPictureNamedToWallCallback(string response)
	{
		mVKFactory.PostPictureNamedToWallCallback(response);
	}
	public void PostPictureURLToWallCallback(string response)
	{
		mVKFactory.PostPictureURLToWallCallback(response);
	}
	public void PostMessageToWallCallback(string response)
	{
		mVKFactory.PostMessageToWallCallback(response);
	}
	public void InviteFriendCallback(string response)
	{
		mVKFactory.InviteFriendCallback(response);
	}
	public void InviteFriendsCallback(string response)
	{
		mVKFactory.InviteFriendsCallback(response);
	}
	public void InviteAllFriendsCallback(string response)
	{
		mVKFactory.InviteAllFriendsCallback(response);
	}
	#endregion
}
