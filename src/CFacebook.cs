/*
 * Wraps the Facebook Unity SDK for init, login, listing invitable friends, sending app requests
 * and posting to the feed, and reports each outcome to subscribers through C# events. Each public
 * method starts an asynchronous SDK call and hands it a private callback. That callback reads the
 * FBResult and raises the matching event with a success flag or parsed data. The only state kept
 * here is the init flag; login state and user ID are read from FB on every access.
 * GetInvitableFriends and AskFacebook only log a warning when not logged in, and raise no event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using UnityEngine;
using MiniJSON;
using Facebook;
using Debug = UnityEngine.Debug;


/// <summary>
/// CFacebook : CInteractionBase
/// </summary>
public class CFacebook : CInteractionBase
{
    /// <summary>
    /// Set to true only in OnInitComplete and never reset, so it reads false until the SDK reports
    /// init done.
    /// </summary>
    private bool isInitialized = false;
    private static Dictionary<string, int> shortenedIds;

    /// <summary>
    /// Only ever raised with true, from OnInitComplete; no path here raises it with false.
    /// </summary>
    public event Action<bool> InitializeEvent;
    public event Action<bool> LoginEvent;
    public event Action<List<CInvitableFriend>> GetInvitableFriendsEvent;
    public event Action<bool> InviteFriendsEvent;
    public event Action<bool> AskFacebookEvent;

    public void Initialize()
    {
        // FB.Init returns at once; OnInitComplete runs later, and the SDK calls OnHideUnity when
        // it reports whether the game is shown.
        FB.Init(this.OnInitComplete, this.OnHideUnity);
    }

    private void OnInitComplete()
    {
        Debug.Log("Facebook: Init completed: Is user logged in? " + FB.IsLoggedIn);
        this.isInitialized = true;

        if (this.InitializeEvent != null)
        {
            this.InitializeEvent(true);
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Facebook (OnHideUnity): Is game showing? " + isGameShown);
    }

    public bool IsInitialized()
    {
        return this.isInitialized;
    }

    public bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public void Login()
    {
        // Asks only for the user_friends permission, which the invitable friends query in
        // GetInvitableFriends relies on.
        FB.Login("user_friends", this.LoginCallback);
    }

    /// <summary>
    /// Error text means failure; no error while FB.IsLoggedIn is still false is treated as the
    /// player cancelling; only the remaining case raises LoginEvent with true.
    /// </summary>
    public void LoginCallback(FBResult result)
    {
        if (!String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook: Login returned error: " + result.Error);

            if (this.LoginEvent != null) 
            {
                this.LoginEvent(false);
            }
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Facebook: Login cancelled by Player");
            
            if (this.LoginEvent != null) 
            {
                this.LoginEvent(false);
            }
        }
        else
        {
            Debug.Log("Facebook: Login was successful!");

            if (this.LoginEvent != null)
            {
                this.LoginEvent(true);
            }
        }
    }

    public string UserID
    {
        get { return FB.UserId; }
    }

    public void GetInvitableFriends()
    {
        // When not logged in, no request is made and GetInvitableFriendsEvent is not raised, so a
        // subscriber waiting on it gets no reply.
        if (FB.IsLoggedIn)
        {
            // Request client friends that are invitable.
            string query = "me/invitable_friends";

            FB.API(query, HttpMethod.GET, this.GetInvitablesCallback);
        }
        else
        {
            Debug.LogWarning("Facebook (GetInvitableFriends): Not logged in, unable to send requests!");
        }
    }

    /// <summary>
    /// Raises the event with a list on success, which can be empty, and with null on error, so
    /// subscribers must tell null apart from an empty list.
    /// </summary>
    private void GetInvitablesCallback(FBResult result)
    {
        if (String.IsNullOrEmpty(result.Error))
        {
            // Times the parsing only, for the log line after the loop.
            Stopwatch stopwatch = Stopwatch.StartNew();

            //then parse friends list
            var decodedDictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;

            // The casts assume a JSON object whose data value is an array of objects; other shapes
            // make a cast throw, and then no event is raised.
            var data = (List<object>)decodedDictionary["data"]; //<id(string), name(string), picture(dict->data->url(string))>

            List<CInvitableFriend> newInvitableFriendsList = new List<CInvitableFriend>();

            foreach (object entryObj in data)
            {
                var entry = (Dictionary<string, object>)entryObj;

                // Entries lacking id or name are skipped without a log line.
                if (entry.ContainsKey("id") && entry.ContainsKey("name"))
                {
                    //data must at least have ID and name to be added
                    string id = entry.GetString("id");
                    string name = entry.GetString("name");

                    //picture is optional, only get it if there is an entry
                    string imageUrl = null;
                    // Defaults kept when picture or picture.data is absent: no URL and treated as
                    // a silhouette.
                    bool isSilhouette = true;

                    if (entry.ContainsKey("picture"))
                    {
                        var picture = (Dictionary<string, object>)entry["picture"];

                        if (picture.ContainsKey("data"))
                        {
                            var pictureData = (Dictionary<string, object>)picture["data"];

                            imageUrl = pictureData.GetString("url");

                            object silhouetteObj;

                            if (pictureData.TryGetValue("is_silhouette", out silhouetteObj))
                            {
                                // MiniJSON gives JSON true/false as bool, so a value of false here
                                // marks a real photo.
                                isSilhouette = Convert.ToBoolean(silhouetteObj);
                            }
                        }
                    }

                    //create invitable friend
                    CInvitableFriend invitableFriend = new CInvitableFriend(id, name, imageUrl, isSilhouette);

                    //add to new list
                    newInvitableFriendsList.Add(invitableFriend);
                }
            }

            Debug.Log("Get Invitables parsing time (millis): " + stopwatch.ElapsedMilliseconds);

            if (this.GetInvitableFriendsEvent != null)
            {
                this.GetInvitableFriendsEvent(newInvitableFriendsList);
            }
        }
        else
        {
            Debug.LogError("Facebook (GetInvitablesCallback): Getting invitable friends threw error: " + result.Error);

            if (this.GetInvitableFriendsEvent != null)
            {
                this.GetInvitableFriendsEvent(null);
            }
        }
    }
    
    public void InviteFriends(List<string> inviteTokensList)
    {
        //https://developers.facebook.com/docs/games/requests/#usage
        //There currently appears to be an issue with request dialog returned arrays.
        //A limit of 50 character in each testID sent in the _to_ parameter still seems accurate. However, in
        //addition to that restriction, sending more than 19 IDs of about 20 characters will cause an array
        //with more than one entry to be returned.
        //Limiting the number of intended recipients to 19 will prevent this bug from occurring.
		string message = "Guess the name quiz from picture icons.";
		string title = "Invite to Iconic";
		
		// The tokens are passed on unchanged as the request's recipients.
		string[] recipientIDs = inviteTokensList.ToArray();
		
		FB.AppRequest(message, recipientIDs, null, null, null, title, "", this.InviteFriendsCallback);
	}

    private void InviteFriendsCallback(FBResult result)
    {
        // A dialog closed without sending has no error but no "request" in its text, so it counts
        // as failure; e.g. a body with a request key and recipient list counts as success.
        if (String.IsNullOrEmpty(result.Error) && result.Text.Contains("request"))
        {
            Debug.Log("Facebook: Invite friends dialog sent request and returned: " + result.Text);

            if (this.InviteFriendsEvent != null)
            {
                this.InviteFriendsEvent(true);
            }
        }
        else
        {
            if (!String.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Facebook: Invite friends dialog returned error: " + result.Error);
            }
            else
            {
                Debug.Log("Facebook: Invite friends dialog returned without sending request: " + result.Text);
            }

            if (this.InviteFriendsEvent != null)
            {
                this.InviteFriendsEvent(false);
            }
        }
    }
    
    public void AskFacebook(CLevel level, string letters, string keys)
    {
        if (FB.IsLoggedIn)
        {
            StringBuilder message = new StringBuilder("Help me guess what’s the name of this ");

            // Matched in lower case, so "Music" and "MUSIC" both give "band. "; any other type
            // appends no noun.
            switch (level.Type.ToLower())
            {
                case "music":
                    message.Append("band").Append(". ");

                    break;
                case "movie":
                    message.Append("movie").Append(". ");

                    break;
                case "people":
                    message.Append("person").Append(". ");

                    break;
            }

            message.Append("Use some of these letters: ");
            // Only keys goes into the text, as the letters the player may use.
            message.Append(keys).Append(". ");
            message.Append("You can play Iconic for free on your iPhone or Android Phone as well: http://bit.ly/IconicQuiz");

            Debug.Log("Posting string: " + message.ToString());
			
			// Feed image is chosen by level ID, e.g. ID 12 gives a file named 12_FB.png under the
			// fb_images path.
			string picturePath = "http://cdn.quiz-app.example/iconic/fb_images/" + level.ID + "_FB.png";

            // Passes the link, link name, message and picture; the other positional slots are
            // empty or null, and the result arrives in AskFacebookCallback.
            FB.Feed(string.Empty, "http://quiz-app.example", "What's in this pic?", string.Empty, message.ToString(), picturePath, string.Empty, string.Empty, string.Empty, string.Empty, null, this.AskFacebookCallback);
        }
        else
        {
            Debug.LogWarning("Facebook (Ask Facebook): Not logged in, unable to send requests!");    
        }
    }

    private void AskFacebookCallback(FBResult result)
    {
        // Unlike InviteFriendsCallback, the result text is not inspected: any result without error
        // text counts as success.
        if (String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook: Share dialog returned: " + result.Text);

            if (this.AskFacebookEvent != null)
            {
                this.AskFacebookEvent(true);
            }
        }
        else
        {
            Debug.Log("Facebook: Share dialog returned error: " + result.Error);

            if (this.AskFacebookEvent != null)
            {
                this.AskFacebookEvent(false);
            }
        }

        // Recorded after both outcomes, once per callback.
        GA.API.Design.NewEvent("AskedFacebook:" + _GameLogic._Player._Progress.ToString());
    }
}
