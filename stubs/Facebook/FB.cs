// Stand-in for the Facebook SDK for Unity (Facebook.Unity): plain replacement, not the real SDK.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
	}

	class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }

		public Result(Dictionary<string, object> data, string error = null)
		{
			Error = error;
			ResultDictionary = data;
			RawResult = data == null ? null : JsonSerializer.Serialize(data);
		}

		public override string ToString()
		{
			return Error ?? RawResult;
		}
	}

	// The sign-in service: a small in-memory user store; login signs in as its first user.
	public static class FB
	{
		public class StoreUser
		{
			public string Id, Name;
			public bool PlaysApp;
			public string[] Friends;
		}

		public static readonly List<StoreUser> Users = new List<StoreUser>
		{
			new StoreUser { Id = "2001", Name = "John Smith", PlaysApp = true, Friends = new[] { "2002", "2003", "2004" } },
			new StoreUser { Id = "2002", Name = "Emma Brown", PlaysApp = true, Friends = new[] { "2001", "2003" } },
			new StoreUser { Id = "2003", Name = "Liam Jones", PlaysApp = false, Friends = new[] { "2001", "2002" } },
			new StoreUser { Id = "2004", Name = "Olivia Davis", PlaysApp = true, Friends = new[] { "2001" } }
		};
		// ShareLink and AppRequest calls, as "share <url> <title> <description>" and "request <to,...> <message>".
		public static readonly List<string> Sent = new List<string>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// Initialisation finishes inside this call and runs onInitComplete at once, while
		/// onHideUnity and authResponse are ignored; the SDK finishes asynchronously.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>
		/// No login dialog is shown and permissions are ignored: once initialised, this always
		/// signs in as Users[0], where the SDK lets the player choose or cancel.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result r;
			if (!IsInitialized)
			{
				r = new Result(null, "not initialised");
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken { UserId = Users[0].Id, TokenString = "fb-token-" + Users[0].Id };
				r = new Result(new Dictionary<string, object>
				{
					{ "user_id", Users[0].Id },
					{ "access_token", AccessToken.CurrentAccessToken.TokenString }
				}) { AccessToken = AccessToken.CurrentAccessToken };
			}
			Reply(callback, r);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// No share dialog appears and photoURL is ignored: the link is only recorded in Sent.
		/// </summary>
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Reply(callback, new Result(null, "not signed in"));
				return;
			}
			Sent.Add("share " + contentURL + " " + contentTitle + " " + contentDescription);
			string id = Users[0].Id + "_" + Sent.Count;
			Reply(callback, new Result(new Dictionary<string, object> { { "postId", id } }));
		}

		/// <summary>
		/// No request dialog appears, and filters, maxRecipients, data and title are ignored.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Reply(callback, new Result(null, "not signed in"));
				return;
			}
			// With no recipients given, the dialog picks the friends who do not play yet.
			var list = (to ?? Find(AccessToken.CurrentAccessToken.UserId).Friends.Where(f => !Find(f).PlaysApp)).Except(excludeIds ?? Enumerable.Empty<string>()).ToList();
			Sent.Add("request " + string.Join(",", list) + " " + message);
			string id = "req" + Sent.Count;
			Reply(callback, new Result(new Dictionary<string, object> { { "request", id }, { "to", string.Join(",", list) } }));
		}

		// Graph queries: "/me", "/<id>", "/me/friends", "/me/picture", "/?ids=a,b", "/picture?ids=a,b", with fields=...
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// No HTTP request is made, unlike the SDK's Graph call: the answer is built from
			// Users, and HttpMethod and formData are ignored.
			if (!IsLoggedIn)
			{
				Reply(callback, new Result(null, "not signed in"));
				return;
			}
			int q = query.IndexOf('?');
			var args = new Dictionary<string, string>();
			if (q >= 0)
			{
				foreach (var pair in query.Substring(q + 1).Split('&'))
				{
					int e = pair.IndexOf('=');
					if (e > 0)
					{
						args[pair.Substring(0, e)] = Uri.UnescapeDataString(pair.Substring(e + 1));
					}
				}
			}
			var path = (q < 0 ? query : query.Substring(0, q)).Split('/', StringSplitOptions.RemoveEmptyEntries);
			string ids;
			Dictionary<string, object> answer;
			if (args.TryGetValue("ids", out ids))
			{
				answer = new Dictionary<string, object>();
				foreach (var user in ids.Split(',').Select(Find).Where(u => u != null))
				{
					answer[user.Id] = Node(user, path.FirstOrDefault(), args);
				}
			}
			else
			{
				var user = path.Length == 0 ? null : Find(path[0] == "me" ? AccessToken.CurrentAccessToken.UserId : path[0]);
				answer = user == null ? null : Node(user, path.ElementAtOrDefault(1), args);
			}
			Reply(callback, answer == null ? new Result(null, "no answer for " + query) : new Result(answer));
		}

		static Dictionary<string, object> Node(StoreUser user, string edge, Dictionary<string, string> args)
		{
			string fields;
			args.TryGetValue("fields", out fields);
			switch (edge)
			{
				case null:
					return Fields(user, fields);
				case "friends":
					var data = user.Friends.Select(Find).Where(f => f.PlaysApp).Select(f => (object)Fields(f, fields)).ToList();
					return new Dictionary<string, object> { { "data", data } };
				case "picture":
					return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", Picture(user) } } } };
			}
			return null;
		}

		static Dictionary<string, object> Fields(StoreUser user, string fields)
		{
			var d = new Dictionary<string, object>();
			foreach (var f in (fields ?? "id,name").Split(','))
			{
				if (f == "id" || f == "name" || f == "first_name" || f == "last_name")
				{
					d[f] = f == "id" ? user.Id : f == "name" ? user.Name : user.Name.Split(' ')[f == "first_name" ? 0 : 1];
				}
				else if (f == "picture")
				{
					d[f] = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", Picture(user) } } } };
				}
			}
			d["id"] = user.Id;
			return d;
		}

		static string Picture(StoreUser user)
		{
			return "https://fb.example/picture/" + user.Id + ".jpg";
		}

		static StoreUser Find(string id)
		{
			return Users.FirstOrDefault(u => u.Id == id);
		}

		/// <summary>
		/// The callback runs synchronously inside the calling method, whereas the SDK delivers
		/// results later.
		/// </summary>
		static void Reply<T>(FacebookDelegate<T> callback, Result r) where T : class, IResult
		{
			if (callback != null)
			{
				callback(r as T);
			}
		}
	}
}
