using System.Linq;
using UnityEngine;
using VK.Core;
using com.calroRix.VkUnityPlugin;

// The game's door to the VK JS API: "name=value" pairs go to the page through JSCore, and the answer comes back to the callback.
public class VKRequests : MonoBehaviour
{
	// True when the page reports the VK JS API ready, through JSCore.Response("OnVKInit", ...), or
	// when the player is signed in with VK through the plug-in.
	static bool pageReady;
	public static bool Initted { get { return pageReady || VkApi.VkApiInstance.IsUserLoggedIn; } set { pageReady = value; } }

	void OnVKInit(string s)
	{
		Initted = true;
	}

	public void SendRequest(string method, ResponseCallback callback, params string[] parameters)
	{
		JSCore.Api(method, string.Join(";", parameters.Select(p => p.IndexOf('=') < 0 ? p : p.Substring(0, p.IndexOf('=')) + ":" + p.Substring(p.IndexOf('=') + 1))), callback);
	}
}
