/*
 * Defines the shared contract for social network backends: a user record, an empty error type, and
 * an abstract base that each network subclass implements. The base stores its network index, the
 * current user and a friend list. Subclasses supply init, login, data and posting operations and
 * the events that report their results. SocialManager creates these backends and looks them up by
 * the index stored here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialUser
{
	public string ID;
	public string Name;
	public string Email;
	public bool Male;
	public int Age;
	public string Country;
	public string UrlToPicture;
}

public class SocialError
{
}

public abstract class ISocialFactory
{
	
	/// <summary>
	/// Subclasses set this field, and currentUser exposes it read-only.
	/// </summary>
	protected SocialUser mCurrentUser;
	
	/// <summary>
	/// The friends property returns this same list instance, so callers can see and change its
	/// contents.
	/// </summary>
	protected List<SocialUser> mFriends = new List<SocialUser>();

	/// <summary>
	/// The index is fixed at construction, and GetSocialByIndex matches backends by it.
	/// </summary>
	public readonly SocialIndex SocialIndex;
	
	protected ISocialFactory(SocialIndex socialIndex)
	{
		SocialIndex = socialIndex;
	}
	
	public abstract event Action<bool> OnInit;
	public abstract event Action<string, string> OnLogin;
	public abstract event Action<string> OnLoginError;
	public abstract event Action<SocialUser> OnGetUserData;
	public abstract event Action<List<SocialUser>> OnGetFriends;


	public abstract event Action<bool> OnPostTextToWall;
	public abstract event Action<bool> OnPostPictureNamedToWall;
	public abstract event Action<bool> OnPostMessageToWall;
	public abstract event Action<bool> OnInviteFriend;
    public abstract event Action<bool> OnPostPictureURLToWall;
    public abstract event Action<bool> OnInviteFriends;
	public abstract event Action<bool> OnInviteAllFriends;
	
	/// <summary>
	/// Subclasses report whether initialisation and login have completed.
	/// </summary>
	public abstract bool IsInit { get; }
	public abstract bool IsLoggedIn { get; }
	
	public abstract void Init();
	public abstract void GetUserData();
	public abstract void GetFriends();
	
	public abstract void Login();
	
	public abstract void Logout();
	
	public abstract void PostTextToWall(string text);
	public abstract void PostPictureNamedToWall(string pathToFile);
    public abstract void PostPictureURLToWall(string urlToFile);
    public abstract void PostMessageToWall(string text, string pathToFile);
	public abstract void InviteFriend(string ID);
    public abstract void InviteFriends(List<string> listID);
    public abstract void InviteAllFriends();

	
	public List<SocialUser> friends { get { return mFriends; } }
	public SocialUser currentUser { get { return mCurrentUser; } }
	/// <summary>
	/// Returns the same value as the SocialIndex field.
	/// </summary>
	public SocialIndex index { get { return SocialIndex; } }
}
