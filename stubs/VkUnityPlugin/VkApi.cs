// Stand-in for the VK Unity plug-in (com.calroRix.VkUnityPlugin): plain replacement, not the real plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace com.calroRix.VkUnityPlugin
{
	public class VKToken
	{
		public string user_id;
		public string access_token;
	}

	public class VKError
	{
		public string error_msg;
	}

	public class VKRequest
	{
		public string url;
		public Action<VKRequest> CallBackFunction;
		public string response;
		public VKError error;
	}

	public class VKUser
	{
		public long id;
		public string first_name;
		public string last_name;
		public string photo_50;

		public static VKUser Deserialize(object o)
		{
			var d = (IDictionary)o;
			return new VKUser
			{
				id = Convert.ToInt64(d["id"]),
				first_name = d.Contains("first_name") ? (string)d["first_name"] : null,
				last_name = d.Contains("last_name") ? (string)d["last_name"] : null,
				photo_50 = d.Contains("photo_50") ? (string)d["photo_50"] : null
			};
		}
	}

	// The sign-in service: a small in-memory user store; Login signs in as LoginUser.
	public class VkApi
	{
		public class StoreUser
		{
			public long Id;
			public string FirstName, LastName;
			public bool PlaysApp;
			public long[] Friends;
		}

		public static readonly List<StoreUser> Users = new List<StoreUser>
		{
			new StoreUser { Id = 1001, FirstName = "Ivan", LastName = "Petrov", PlaysApp = true, Friends = new long[] { 1002, 1003, 1004 } },
			new StoreUser { Id = 1002, FirstName = "Anna", LastName = "Smirnova", PlaysApp = true, Friends = new long[] { 1001, 1003 } },
			new StoreUser { Id = 1003, FirstName = "Oleg", LastName = "Ivanov", PlaysApp = false, Friends = new long[] { 1001, 1002, 1005 } },
			new StoreUser { Id = 1004, FirstName = "Maria", LastName = "Sokolova", PlaysApp = true, Friends = new long[] { 1001 } },
			new StoreUser { Id = 1005, FirstName = "Pavel", LastName = "Orlov", PlaysApp = true, Friends = new long[] { 1003 } }
		};

		public static readonly VkApi VkApiInstance = new VkApi();
		// The user who signs in at Login (a host setting, as typing one's credentials would be).
		public static long LoginUser { get; set; } = 1001;
		public static VKToken CurrentToken;
		// apps.sendRequest and wall.post calls, as "method?param=value&...".
		public static readonly List<string> Sent = new List<string>();

		public event Action LoggedIn;

		public bool IsUserLoggedIn
		{
			get { return CurrentToken != null; }
		}

		/// <summary>
		/// Issues a made-up token for LoginUser at once, where the plug-in gets a real one from VK;
		/// LoggedIn runs before Login returns.
		/// </summary>
		public void Login()
		{
			var me = Find(LoginUser.ToString());
			CurrentToken = new VKToken { user_id = me.Id.ToString(), access_token = "vk-token-" + me.Id };
			if (LoggedIn != null)
			{
				LoggedIn();
			}
		}

		public void Logout()
		{
			CurrentToken = null;
		}

		/// <summary>
		/// Answers from the in-memory Users list instead of VK's servers and runs CallBackFunction
		/// before Call returns. A request made while signed out, or one Answer cannot serve, gets
		/// only error set.
		/// </summary>
		public void Call(VKRequest request)
		{
			int q = request.url.IndexOf('?');
			string method = q < 0 ? request.url : request.url.Substring(0, q);
			var args = new Dictionary<string, string>();
			if (q >= 0)
			{
				foreach (var pair in request.url.Substring(q + 1).Split('&'))
				{
					int e = pair.IndexOf('=');
					if (e > 0)
					{
						args[pair.Substring(0, e)] = Uri.UnescapeDataString(pair.Substring(e + 1));
					}
				}
			}
			object answer = IsUserLoggedIn ? Answer(method, args, request.url) : null;
			if (answer == null)
			{
				request.error = new VKError { error_msg = IsUserLoggedIn ? "no answer for " + method : "not signed in" };
			}
			else
			{
				request.response = JsonSerializer.Serialize(new Dictionary<string, object> { { "response", answer } });
			}
			if (request.CallBackFunction != null)
			{
				request.CallBackFunction(request);
			}
		}

		static object Answer(string method, Dictionary<string, string> args, string url)
		{
			var me = Find(CurrentToken.user_id);
			string fields;
			args.TryGetValue("fields", out fields);
			switch (method)
			{
				case "users.get":
					string ids;
					var users = args.TryGetValue("user_ids", out ids) ? ids.Split(',').Select(Find).Where(u => u != null) : new[] { me };
					return users.Select(u => Profile(u, fields)).ToList();
				case "friends.get":
					string uid;
					var owner = args.TryGetValue("user_id", out uid) || args.TryGetValue("uid", out uid) ? Find(uid) : me;
					if (owner == null)
					{
						return null;
					}
					var items = owner.Friends.Select(id => string.IsNullOrEmpty(fields) ? (object)id : Profile(Find(id.ToString()), fields)).ToList();
					return new Dictionary<string, object> { { "count", items.Count }, { "items", items } };
				case "friends.getAppUsers":
					return me.Friends.Where(id => Find(id.ToString()).PlaysApp).ToList();
				case "apps.sendRequest":
				case "wall.post":
					string to;
					if (!args.TryGetValue(method == "wall.post" ? "owner_id" : "user_id", out to) || Find(to) == null)
					{
						return null;
					}
					Sent.Add(url);
					return method == "wall.post" ? new Dictionary<string, object> { { "post_id", Sent.Count } } : Sent.Count;
			}
			return null;
		}

		static StoreUser Find(string id)
		{
			return Users.FirstOrDefault(u => u.Id.ToString() == id.Trim());
		}

		static Dictionary<string, object> Profile(StoreUser u, string fields)
		{
			var p = new Dictionary<string, object> { { "id", u.Id }, { "first_name", u.FirstName }, { "last_name", u.LastName } };
			if (fields != null && fields.Split(',').Contains("photo_50"))
			{
				// The photo address is made up from the id, and it is added only when fields names
				// photo_50.
				p["photo_50"] = "https://vk.example/photo/" + u.Id + "_50.jpg";
			}
			return p;
		}
	}
}
