/*
 * Sends GET and POST requests to the backend at _ServerUrl through Unity's WWW, with request
 * bodies and replies encoded as BSON. Get and Post build the headers, add the stored session
 * unless sessionLess is set, and start WaitForRequest as a coroutine. That coroutine decodes the
 * reply into a Hashtable, stores any "session" string it carries, and passes the reply and its
 * "status" to the callback. A session-bound request therefore needs an earlier reply to have
 * supplied a session; without one, HasSession answers it with an empty table and 401.
 */
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using System;

public class CBackendHelper : MonoBehaviour 
{
	public string _ServerUrl;
	public bool _LogResponse;
	public bool _LogGet;

	/// <summary>
	/// Null until a reply carries a "session" string; each later reply with one overwrites it, and
	/// session-bound requests send it as the Cut-Session header.
	/// </summary>
	private string session = null;

	/// <summary>
	/// Receives the decoded reply and its "status" field, or null and 0 when the transfer itself
	/// failed.
	/// </summary>
	public delegate void OnRequestCompleted(Hashtable ht, int status);

	// get method
	public void Get(string url, OnRequestCompleted onCompleted, bool sessionLess=false)
	{
		Hashtable headers = new Hashtable();
		headers.Add("Accept", "application/bson");
		headers.Add("Sec-Token", "SEC_TOKEN_PLACEHOLDER");

		if(!sessionLess)
		{
			// HasSession has already invoked the callback with 401 here, so returning stops the
			// request without a second callback.
			if(!HasSession(url, onCompleted))
				return;

			headers.Add("Cut-Session", session);
		}

		if(_LogGet)
			Debug.Log(string.Format("GET /{0}", url));

		// send request
		WWW www = new WWW(_ServerUrl + "/" + url, null, headers);
		StartCoroutine(WaitForRequest(www, onCompleted));
	}

	public void Post(string url, object data, OnRequestCompleted onCompleted, bool sessionLess=false)
	{
		// serialize to bson
		using (MemoryStream ms = new MemoryStream())
		{
			// The writer is disposed before ms.ToArray, so everything it wrote is in the stream by
			// then.
			using (BsonWriter writer = new BsonWriter(ms))
			{
				JsonSerializer serializer = new JsonSerializer();
				serializer.Serialize(writer, data);
			}

			// set headers
			Hashtable headers = new Hashtable();
			headers.Add("Accept", "application/bson");
			headers.Add("Post-Data-Storage", "body");
			headers.Add("Content-Type", "application/bson");
			headers.Add("Sec-Token", "POST_SEC_TOKEN_PLACEHOLDER");
			if (!sessionLess)
			{
				// The session check comes after serialization, so data is serialized even when the
				// request is refused.
				if(!HasSession(url, onCompleted))
					return;
				headers.Add("Cut-Session", session);
			}

			byte[] serialized = ms.ToArray();
			Debug.Log("Data " + serialized.Length);

			// send request
			WWW www = new WWW(_ServerUrl + "/" + url, serialized, headers);
			StartCoroutine(WaitForRequest(www, onCompleted));
		}
	}

	/// <summary>
	/// Without a session the request is answered 401 at once and not sent.
	/// </summary>
	private bool HasSession(string url, OnRequestCompleted onCompleted)
	{
		if(session == null)
		{
			Debug.LogError("Session is null! " + url);
			onCompleted(new Hashtable(),401); // UNAUTHORIZED
			return false;
		}
		return true;
	}

	public IEnumerator WaitForRequest(WWW www, OnRequestCompleted onCompleted)
	{
		using(www)
		{
			// Suspends the coroutine until the download ends; error stays null on success.
			yield return www;
			if (www.error == null)
			{
				if(_LogResponse)
					Debug.Log("WWW Ok!: " + www.text);

				Hashtable dict = null;
				using (MemoryStream stream = new MemoryStream(www.bytes))
				{
					using (BsonReader reader = new BsonReader(stream))
					{
						JsonSerializer serializer = new JsonSerializer();
						dict = serializer.Deserialize<Hashtable>(reader);	
					}
				}

				if(_LogResponse)
					CBackendUtils.PrintKeysAndValues(dict);

				// This local shadows the field, and only a non-null value replaces this.session,
				// so a reply without one keeps the previous session.
				string session = dict.GetString("session");
				if(session != null)
					this.session = session;
				else
					Debug.LogWarning("Session is null " + www.url);

				// GetLong gives 0 when the reply has no "status" key.
				int status = (int)dict.GetLong("status");

				// callback
				if(onCompleted != null)
					onCompleted(dict, status);
			}
			else
			{
				Debug.LogError(string.Format("WWW Error:\n{0}URL:{1}",  www.error, www.url));
				if(onCompleted != null)
					onCompleted(null, 0);
			}
		}
	}
		
#region REQUESTS
	
	public void StoreEmail(string email, OnRequestCompleted onCompleted)
	{
		// Sent without a session, so it works before any reply has set one; escaping keeps
		// characters such as & or + inside the email value.
		Get(string.Format("storeEmail?email={0}", WWW.EscapeURL(email)), onCompleted, true);
	}

#endregion
}
