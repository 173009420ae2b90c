using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace VK.Core
{
	// Bridge to the VK JS API on the web page. A call goes out through Application.ExternalCall("VKApi", method,
	// "name:value;...", callbackName); the page answers through Response(callbackName, json).
	public static class JSCore
	{
		static readonly Dictionary<string, ResponseCallback> pending = new Dictionary<string, ResponseCallback>();
		static int next;

		public static void Api(string method, string parameters, string callbackName)
		{
			Application.ExternalCall("VKApi", method, parameters, callbackName);
		}

		// For callers that hold the delegate itself: it is kept under a generated name until the answer comes.
		public static void Api(string method, string parameters, ResponseCallback callback)
		{
			string name = "VKCallback" + ++next;
			pending[name] = callback;
			Api(method, parameters, name);
		}

		// A kept delegate answers first; otherwise every live MonoBehaviour with a method of that name taking a string gets it.
		public static void Response(string callbackName, string json)
		{
			ResponseCallback callback;
			if (pending.TryGetValue(callbackName, out callback))
			{
				pending.Remove(callbackName);
				callback(json);
				return;
			}
			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				var method = behaviour.GetType().GetMethod(callbackName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
				if (method != null)
				{
					method.Invoke(behaviour, new object[] { json });
				}
			}
		}
	}
}
