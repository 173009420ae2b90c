/*
 * Static bridge to a Java class in the Android plug-in. Each method makes a new AndroidJavaClass
 * handle, calls the static Java method of the same name with the given arguments, and disposes the
 * handle at the end of the method through the using declaration. Nothing is returned, because the
 * plug-in answers asynchronously through SocialVKListener. AndroidJavaClass works only in an
 * Android player, so these calls do not reach a plug-in on other platforms.
 */
using UnityEngine;

public class SocialVKWrapper : MonoBehaviour {
	
	public static void Init(string appID)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		// The app id has to reach Java before the other calls, because the plug-in is set up with
		// it.
		jc.CallStatic("Init", appID);
	} 

	public static void GetUserData()
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("GetUserData");
	}

	public static void GetFriends()
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("GetFriends");
	}

	public static void Login()
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("Login");
	}

	public static void Logout()
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("Logout");
	}

	public static void PostTextToWall(string text)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("PostTextToWall", text);
	}
	
	public static void PostPictureNamedToWall(string pathToFile)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("PostPictureNamedToWall", pathToFile);
	}
	
	public static void PostPictureURLToWall(string urlToFile)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("PostPictureURLToWall", urlToFile);
	}
	
	public static void PostMessageToWall(string text, string pathToFile)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		// The arguments go to Java in this order: text first, then file path.
		jc.CallStatic("PostMessageToWall", text, pathToFile);
	}

	public static void InviteFriend(string ID)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		// A single friend id is passed as a Java string.
		jc.CallStatic("InviteFriend", ID);
	}


	public static void InviteFriends(string[] listID, int idCount)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		Debug.Log("Not implemented for this platform");
	}

	public static void InviteAllFriends(string[] listID, int listLength)
	{
		using AndroidJavaClass jc = new AndroidJavaClass("com.VKPlugin.SocialVKPlugin.SocialVKWrapper");
		jc.CallStatic("InviteAllFriends");
	}
}
