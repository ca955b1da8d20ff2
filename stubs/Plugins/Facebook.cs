// Stand-in for the Facebook SDK: login, invitable friends, app requests and feed posts for the account in data/facebook.json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET,
	}

	public class FBResult
	{
		public FBResult(string text, string error)
		{
			Text = text;
			Error = error;
		}

		public string Text { get; private set; }
		public string Error { get; private set; }
	}

	public static class FB
	{
		private static Random random = new Random();

		public static bool IsLoggedIn { get; private set; }
		public static string UserId { get; private set; }

		/// <summary>
		/// Each start is a new session: nobody is logged in until Login.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsLoggedIn = false;
			UserId = null;
			Console.WriteLine("[Facebook] init");
			onInitComplete();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			JObject account = PluginRunner.ReadData("facebook.json");
			if(account != null && (bool)account["grant_login"])
			{
				IsLoggedIn = true;
				UserId = (string)account["id"];
				Console.WriteLine("[Facebook] login granted for " + UserId + " (" + account["name"] + "), scope " + scope);
				callback(new FBResult(new JObject { { "user_id", UserId } }.ToString(Formatting.None), null));
			}
			else
			{
				Console.WriteLine("[Facebook] login cancelled, scope " + scope);
				callback(new FBResult(new JObject { { "cancelled", true } }.ToString(Formatting.None), null));
			}
		}

		/// <summary>
		/// Answers "me/<edge>" with that edge of the account's data.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			Console.WriteLine("[Facebook] API " + method + " " + query);
			if(!IsLoggedIn)
			{
				callback(NotLoggedIn());
				return;
			}
			JObject account = PluginRunner.ReadData("facebook.json");
			// The stub answers only "me/<edge>" queries, reads them from facebook.json and ignores
			// the method, unlike the SDK, which makes Graph API calls.
			JToken edge = query.StartsWith("me/") && account != null ? account[query.Substring(3)] : null;
			callback(edge != null ? new FBResult(edge.ToString(Formatting.None), null) : new FBResult(string.Empty, "unknown query " + query));
		}

		public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
		{
			Console.WriteLine("[Facebook] app request to " + string.Join(",", to) + ": " + message);
			if(!IsLoggedIn)
			{
				callback(NotLoggedIn());
				return;
			}
			// The stub answers at once with a random request id and ignores filters, excludeIds,
			// maxRecipients, data and title, where the SDK shows a request dialog.
			callback(new FBResult(new JObject { { "request", random.Next().ToString() }, { "to", new JArray(to) } }.ToString(Formatting.None), null));
		}

		public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
		{
			Console.WriteLine("[Facebook] feed post " + linkName + " " + link + " picture " + picture + ": " + linkDescription);
			if(!IsLoggedIn)
			{
				callback(NotLoggedIn());
				return;
			}
			// The stub posts at once with a made-up id, with no feed dialog as the SDK shows.
			callback(new FBResult(new JObject { { "id", UserId + "_" + random.Next() } }.ToString(Formatting.None), null));
		}

		private static FBResult NotLoggedIn()
		{
			return new FBResult(string.Empty, "not logged in");
		}
	}
}
