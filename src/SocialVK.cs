/*
 * Connects the game's social-network interface to a native Android plug-in. Requests go out
 * through SocialVKWrapper, and each method returns at once without a result. Answers come back
 * later as string messages to the SocialVKListener that the constructor makes sure exists. The
 * listener forwards each message to the matching callback here. The callbacks parse the JSON,
 * update the shared mCurrentUser and mFriends state, and raise the matching event. Login has to
 * succeed before a user or friends can be expected, and InviteAllFriends sends only the friends
 * from the last GetFriends answer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Registered under SocialIndex.VKontakte; SocialVKListener looks this instance up by that index to
/// send callbacks back to it.
/// </summary>
public class SocialVK : ISocialFactory
{
	/// <summary>
	/// Init passes this value to the plug-in.
	/// </summary>
	public const string APP_ID = "YOUR_VK_APP_ID";
	private bool mIsInit = false;
	/// <summary>
	/// Set by LoginCallback and read through IsLoggedIn.
	/// </summary>
	private bool mIsLogged = false;

	public SocialVK() : base(SocialIndex.VKontakte)
	{
		
		// Native answers need a scene object to arrive on, so one named VKListener is created when
		// none exists; a second SocialVK reuses the first listener.
		SocialVKListener vkListener =  GameObject.FindObjectOfType<SocialVKListener>();
		if(vkListener==null)
		{
			GameObject go = new GameObject("VKListener");
			go.AddComponent<SocialVKListener>();
		}
	}

	#region Delegates

	/// <summary>
	/// Every event is raised only from the callbacks below, after the plug-in answers, never from
	/// the request methods.
	/// </summary>
	public override event Action<bool> OnInit;
	public override event Action<string> OnLoginError;
	public override event Action<string,string> OnLogin;                      
	public override event Action<SocialUser> OnGetUserData;           
	public override event Action<List<SocialUser>> OnGetFriends;          
	public override event Action<bool> OnPostTextToWall;              
	public override event Action<bool> OnPostPictureNamedToWall;      
	public override event Action<bool> OnPostPictureURLToWall;             
	public override event Action<bool> OnPostMessageToWall;             
	public override event Action<bool> OnInviteFriend;                
	public override event Action<bool> OnInviteFriends;               
	public override event Action<bool> OnInviteAllFriends;             
	
	#endregion
	
	#region Native Callbacks
	
	/// <summary>
	/// Expects a JSON object of strings; the indexer throws KeyNotFoundException if userID or
	/// access_token is missing, and the user, flag and event then stay unchanged.
	/// </summary>
	public void LoginCallback(string response)
	{
		Debug.Log("********************** LoginCallback");
		var jsonreader  = new JsonFx.Json.JsonReader(response);
		Dictionary<string, string> dictionary = jsonreader.Deserialize<Dictionary<string, string>>();
		if(dictionary!=null)
		{
			// Replaces any earlier user object, so data from a previous GetUserData is dropped at
			// login.
			mCurrentUser = new SocialUser(){ID = dictionary["userID"]};
			mIsLogged = true;
			if(OnLogin!=null) OnLogin(mCurrentUser.ID, dictionary["access_token"]);
		}
	}
	/// <summary>
	/// Hands the raw response text to listeners without parsing it.
	/// </summary>
	public void ErrorCallback(string response)
	{
		Debug.Log("********************** ErrorCallback " + response);
		if(OnLoginError!=null) OnLoginError(response);
	}
	/// <summary>
	/// Fills the current user in place, or creates one if no login has happened yet, and raises
	/// OnGetUserData even when parsing gives null, in which case the user passed on may be null.
	/// </summary>
	public void GetUserDataCallback(string response)
	{
		var jsonreader  = new JsonFx.Json.JsonReader(response);
		Dictionary<string, string> dictionary = jsonreader.Deserialize<Dictionary<string, string>>();
		
		if(dictionary!=null)
		{
			if(mCurrentUser==null)mCurrentUser = new SocialUser();

			mCurrentUser.Country = dictionary.GetValueOrDefault("country") ?? string.Empty;
			mCurrentUser.Name = dictionary.GetValueOrDefault("first_name") ?? string.Empty;
			mCurrentUser.ID = dictionary.GetValueOrDefault("id") ?? string.Empty;
			mCurrentUser.UrlToPicture = dictionary.GetValueOrDefault("photo_200") ?? string.Empty;

			// A sex value of "2" counts as male; any other value, or a missing key, gives false.
			mCurrentUser.Male = dictionary.GetValueOrDefault("sex")=="2";
			DateTime birthday;
			string date = dictionary.GetValueOrDefault("bdate") ?? string.Empty;

			if(DateTime.TryParse(date, out birthday))
			{
				DateTime now = DateTime.Now;
				// Age is the year difference, less one before this year's birthday; an unparsable
				// or empty date gives 0.
				mCurrentUser.Age = now.Year - birthday.Year;
				// A birthday in June seen in March of a year 24 years later gives 24 first, then
				// 23.
				if(now < birthday.AddYears(mCurrentUser.Age)) mCurrentUser.Age--;
			}
			else
			{
				mCurrentUser.Age = 0;
			}
		}

		if(OnGetUserData!=null) OnGetUserData(mCurrentUser);
	}
	public void GetFriendsCallback(string response)
	{
		var jsonreader  = new JsonFx.Json.JsonReader(response);
		// Expects a JSON array of string-to-string objects, one per friend.
		Dictionary<string, string>[] friends = jsonreader.Deserialize<Dictionary<string, string>[]>();
        
		if(friends!=null)
		{
			// Each answer is the whole list, so it replaces the last one.
			mFriends.Clear();
			foreach(Dictionary<string, string> friend in friends)
			{
				SocialUser user = new SocialUser();
				// TryGetValue sets the field to null when a key is missing, so absent fields stay
				// null here and are not set to empty strings as in GetUserDataCallback.
				friend.TryGetValue("country", out user.Country);
				friend.TryGetValue("first_name", out user.Name);
				friend.TryGetValue("id", out user.ID);
				friend.TryGetValue("photo_200", out user.UrlToPicture);
				string sex = "2";
				// TryGetValue writes null over the "2" when the key is missing, so a friend
				// without sex ends up with Male false.
				friend.TryGetValue("sex", out sex);
				user.Male = sex=="2";

				DateTime birthday;
				string date = string.Empty;
				if(friend.TryGetValue("bdate", out date) && DateTime.TryParse(date, out birthday))
				{
					DateTime now = DateTime.Now;
					user.Age = now.Year - birthday.Year;
					if(now < birthday.AddYears(user.Age)) user.Age--;
				}
				else
				{
					user.Age = 0;
				}
				mFriends.Add(user);
			}
		}
		// The event gets the same list object that the next answer clears and fills again, and it
		// fires with the old list when parsing gives null.
		if(OnGetFriends!=null) OnGetFriends(mFriends);
	}
	/// <summary>
	/// Each posting and invite callback reports true no matter what the response text says.
	/// </summary>
	public void PostTextToWallCallback(string response)
	{
		if(OnPostTextToWall!=null) OnPostTextToWall(true);
	}
	public void PostPictureNamedToWallCallback(string response)
	{
		if(OnPostPictureNamedToWall!=null) OnPostPictureNamedToWall(true);
	}
	public void PostPictureURLToWallCallback(string response)
	{
		if(OnPostPictureURLToWall!=null) OnPostPictureURLToWall(true);
	}
	public void PostMessageToWallCallback(string response)
	{
		if(OnPostMessageToWall!=null) OnPostMessageToWall(true);
	}
	public void InviteFriendCallback(string response)
	{
		if(OnInviteFriend!=null) OnInviteFriend(true);
	}
	public void InviteFriendsCallback(string response)
	{
		if(OnInviteFriends!=null) OnInviteFriends(true);
	}
	public void InviteAllFriendsCallback(string response)
	{
		if(OnInviteAllFriends!=null) OnInviteAllFriends(true);
	}
	#endregion
	
	#region Social Factory
	#region Properties
	public override bool IsInit 
	{
		get { return mIsInit; }
	}
	
	public override bool IsLoggedIn 
	{
		get { return mIsLogged; }
	}
	#endregion
	/// <summary>
	/// The request methods only start a native call, and their results arrive later through the
	/// listener callbacks.
	/// </summary>
	public override void Init(){SocialVKWrapper.Init(APP_ID);}
	public override void GetUserData(){SocialVKWrapper.GetUserData();}
	public override void GetFriends(){SocialVKWrapper.GetFriends();}
	public override void Login(){SocialVKWrapper.Login();}
	public override void Logout(){SocialVKWrapper.Logout();}
	public override void PostTextToWall(string text){SocialVKWrapper.PostTextToWall(text);}
	public override void PostPictureNamedToWall(string pathToFile){SocialVKWrapper.PostPictureNamedToWall(pathToFile);}
	public override void PostPictureURLToWall(string urlToFile){SocialVKWrapper.PostPictureURLToWall(urlToFile);}
	public override void PostMessageToWall(string text, string pathToFile){SocialVKWrapper.PostMessageToWall(text, pathToFile);}
	public override void InviteFriend(string ID)
	{
		Debug.Log("InviteFriend after: " +ID);
		SocialVKWrapper.InviteFriend(ID);
	}
	public override void InviteFriends(List<string> listID)
	{
		// A null listID throws here before the plug-in is called.
		SocialVKWrapper.InviteFriends(listID.ToArray(), listID.Count);
	}
	
	public override void InviteAllFriends()
	{     
		List<string> listID = new List<string>();
		// Collects friend IDs from the last friends response (empty when no friends were loaded) and
		// hands them to the plug-in.
		foreach(SocialUser user in mFriends)
		{
			listID.Add(user.ID);
		}
		SocialVKWrapper.InviteAllFriends(listID.ToArray(), listID.Count);
	}
	#endregion
}
