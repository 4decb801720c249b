/*
 * Wraps the Facebook SDK for Unity behind one MonoBehaviour, which stores itself in the static
 * Instance and starts FB.Init in Awake. When init finds a session, or a login succeeds, it raises
 * the static onFacebookLogin event and requests permissions and profile through Graph API calls.
 * Their callbacks parse MiniJSON dictionaries into the UserPermissions and FacebookUser structs.
 * Requests that need a session set a pending flag and call Login when logged out; OnLoginComplete
 * re-issues them once logged in. Logout polls FB.IsLoggedIn every frame and raises
 * onFacebookLogout once it turns false.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

/// <summary>
/// A value type, so assigning it copies every field, and changing a property on a copy leaves the
/// manager's user field unchanged. Written as new FacebookUser() with no arguments, it does not run
/// the constructor below, so its strings start as null rather than empty.
/// </summary>
public struct FacebookUser
{
	private string _id;

	private string _email;
	
	private string _name;
	
	private string _firstName;
	
	private string _lastName;
	
	private string _profilePictureLink;
	
	private string _profilePictureOfflinePath;
	
	private string _score;
	
	/// <summary>
	/// Every parameter is optional and defaults to an empty string, but at least one argument must
	/// be passed for this constructor to run.
	/// </summary>
	public FacebookUser(string id = "", string email = "", string name = "", string firstName = "", string lastName = "", string profilePictureLink = "", string profilePictureOfflinePath = "", string score = "")
	{
		this._id                      = id;
		this._email                   = email;
		this._name                    = name;
		this._firstName               = firstName;
		this._lastName                = lastName;
		this._profilePictureLink      = profilePictureLink;
		this._profilePictureOfflinePath = profilePictureOfflinePath; 
		this._score              = score;
	}
	
	public string id
	{
		get
		{
			return _id;
		}
		
		set
		{
			_id = value;
		}
	}
	
	public string email
	{
		get
		{
			return _email;
		}
		
		set
		{
			_email = value;
		}
	}
	
	public string name
	{
		get
		{
			return _name;
		}
		
		set
		{
			_name = value;
		}
	}
	
	public string firstName
	{
		get
		{
			return _firstName;
		}
		
		set
		{
			_firstName = value;
		}
	}
	
	public string lastName
	{
		get
		{
			return _lastName;
		}
		
		set
		{
			_lastName = value;
		}
	}
	
	public string profilePictureLink
	{
		get
		{
			return _profilePictureLink;
		}
		
		set
		{
			_profilePictureLink = value;
		}
	}
	
	public string profilePictureOfflinePath
	{
		get
		{
			return _profilePictureOfflinePath;
		}
		
		set
		{
			_profilePictureOfflinePath = value;
		}
	} 
	
	public string score
	{
		get
		{
			return _score;
		}
		
		set
		{
			_score = value;
		}
	}
}

/// <summary>
/// All flags start false; ParseUserPermission sets the ones the permissions response marks with
/// "1".
/// </summary>
public struct UserPermissions
{
	private bool _installed;
	
	private bool _basicInfo;
	
	private bool _email;
	
	private bool _publishActions;
	
	private bool _userFriends;
	
	public bool installed 
	{
		get 
		{
			return _installed;
		}
		
		set 
		{
			_installed = value;
		}
	}
	
	public bool basicInfo
	{
		get 
		{
			return _basicInfo;
		}
		
		set 
		{
			_basicInfo = value;
		}
	}
	
	public bool email
	{
		get 
		{
			return _email;
		}
		
		set 
		{
			_email = value;
		}
	}
	
	public bool publishActions
	{
		get 
		{
			return _publishActions;
		}
		
		set 
		{
			_publishActions = value;
		}
	}
	
	public bool userFriends 
	{
		get 
		{
			return _userFriends;
		}
		
		set 
		{
			_userFriends = value;
		}
	}
}

/// <summary>
/// FacebookFriend structure is used to store friends information that can be received from Facebook
/// </summary>
public struct FacebookFriend
{
	private string _id;
	
	private string _email;
	
	private string _name;
	
	private string _firstName;
	
	private string _lastName;
	
	/// <summary>
	/// Set from the friend's "installed" entry. ParseFriendsDetails uses this flag to decide
	/// whether the friend also goes into the installed-friends list.
	/// </summary>
	private bool _installed;
	
	private string _profilePictureLink;
	
	private string _profilePictureOfflinePath;
	
	private string _score;
	
	public FacebookFriend(string id = "", string email = "", string name = "", string firstName = "", string lastName = "", bool installed = false, string profilePictureLink = "", string profilePictureOfflinePath = "", string score = "")
	{
		this._id                      = id;
		this._email                   = email;
		this._name                    = name;
		this._firstName               = firstName;
		this._lastName                = lastName;
		this._installed               = installed;
		this._profilePictureLink      = profilePictureLink;
		this._profilePictureOfflinePath = profilePictureOfflinePath; 
	    this._score                   = score;
		
	}
	
	public string id
	{
		get
		{
			return _id;
		}
		
		set
		{
			_id = value;
		}
	}
	
	public string email
	{
		get
		{
			return _email;
		}
		
		set
		{
			_email = value;
		}
	}
	
	public string name
	{
		get
		{
			return _name;
		}
		
		set
		{
			_name = value;
		}
	}
	
	public string firstName
	{
		get
		{
			return _firstName;
		}
		
		set
		{
			_firstName = value;
		}
	}
	
	public string lastName
	{
		get
		{
			return _lastName;
		}
		
		set
		{
			_lastName = value;
		}
	}
	
	public bool installed
	{
		get
		{
			return _installed;
		}
		
		set
		{
			_installed = value;
		}
	}
	
	public string profilePictureLink
	{
		get
		{
			return _profilePictureLink;
		}
		
		set
		{
			_profilePictureLink = value;
		}
	}
	
	public string profilePictureOfflinePath
	{
		get
		{
			return _profilePictureOfflinePath;
		}
		
		set
		{
			_profilePictureOfflinePath = value;
		}
	}
	
	public string score
	{
		get
		{
			return _score;
		}
		
		set
		{
			_score = value;
		}
	}
}

public class FacebookManager : MonoBehaviour 
{
	public delegate void OnFacebookLogin(bool state);
	
	public delegate void OnFacebookLogout(bool state);

	public delegate void OnFacebookUserAllDetailsAquired(bool state);
	
	public delegate void OnFacebookFriendsReceived(List<FacebookFriend> friends,List<FacebookFriend> appInstalledFriends);
	
	/// <summary>
	/// These events are static, so subscribers register without a manager reference. The Fire
	/// helpers check for null first, so raising an event with no subscribers does nothing.
	/// </summary>
	public static event OnFacebookLogin                   onFacebookLogin;
	
	public static event OnFacebookLogout                  onFacebookLogout;

	public static event OnFacebookUserAllDetailsAquired onFacebookUserAllDetailsAquired;

	public static event OnFacebookFriendsReceived         onFacebookFriendsReceived;

	#region member_variables

	/// <summary>
	/// Overwritten in each Awake, so if several managers exist, the one that woke last is the one
	/// returned.
	/// </summary>
	public static FacebookManager 				 Instance;

	public string 						 		 applicationID = string.Empty;

	public string 						 		 facebookLoginPermission = "email,publish_actions";
	
	public bool	  						 		 isUnityDefaultGUI = true;
	
	/// <summary>
	/// Gates LogError; when false, SDK errors are not written to the Unity console.
	/// </summary>
	public bool  								 isDebug = true;
	
	//To make sure that FBInit is called only once in case user try to login multiple times in same scene.
	//This variable need to be re-check in case of multiple scenes that deals with facebook
	internal bool                                isFBInitialised = false;

	//This variable will get true after sucessful login.
	internal bool                                isFBLogin = false;
	
	/// <summary>
	/// Replaced as a whole by OnUserDetail after each successful profile request.
	/// </summary>
	public FacebookUser							 user = new FacebookUser();

	public List<FacebookFriend>					 facebookFriends = new List<FacebookFriend>();

	public List<FacebookFriend>					 appInstalledFacebookFriends = new List<FacebookFriend>();
	
	/// <summary>
	/// Filled only by OnGetPermission; a failed permissions call keeps the previous value.
	/// </summary>
	private UserPermissions						 userPermissions;

	private string                               jsonUrl = "https://graph.facebook.com/USER_ID?fields=id,name,friends.fields%28id,email,name,first_name,last_name,picture,installed%29&access_token=YOUR_ACCESS_TOKEN";

	#region Facebook_APP_Settings_Variable_Dialog_Methods
	/// <summary>
	/// These vairables can be used with Facebook App Request API
	/// Please pass only FriendSelectorFilters or FriendSelectorExcludeIds, not both
	/// </summary>
	/// 
	public string FriendSelectorTitle   = string.Empty;
	/// <summary>
	/// The selector fields are read by CallAppRequestAsFriendSelector. FriendSelectorFilters must
	/// be a JSON array, FriendSelectorExcludeIds is split on commas, and FriendSelectorMax must
	/// parse as an int.
	/// </summary>
	public string FriendSelectorMessage = "Derp";
	public string FriendSelectorFilters = "[\"app_users\"]";
	public string FriendSelectorData    = "{}";
	public string FriendSelectorExcludeIds = string.Empty;
	public string FriendSelectorMax        = string.Empty;

	/// <summary>
	/// These variables can be used with Facebook Feed Dialog API
	/// </summary>
	public string FeedToId         = string.Empty;

	public string FeedLink         = string.Empty;

	public string FeedLinkName     = string.Empty;

	public string FeedLinkCaption  = string.Empty;

	public string FeedLinkDescription = string.Empty;

	public string FeedPicture      = string.Empty;

	public string FeedMediaSource  = string.Empty;

	public string FeedActionName   = string.Empty;

	public string FeedActionLink   = string.Empty;

	public string FeedReference    = string.Empty;

	
	/// <summary>
	/// This dictionary is optional and can be used with facebook feed dialog
	/// </summary>
	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();
	
	/// <summary>
	/// Try to include image, title, link and category when calling this api
	/// The Facebook SDK for Android will attempt to use the native Facebook app, or fallback to
	/// a web view if it is not available.
	/// https://developers.facebook.com/docs/howtos/feed-dialog-using-android-sdk/
	/// </summary>
	public bool IncludeFeedProperties = false;

	#endregion

	#endregion

	/// <summary>
	/// Lets other code raise onFacebookUserAllDetailsAquired directly, in the same way as
	/// FireUserAllDetailAquiredEvent but without the log call.
	/// </summary>
	public static void RaiseDetail(bool state)
	{
		if(onFacebookUserAllDetailsAquired != null)
		{
			onFacebookUserAllDetailsAquired(state);
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// Instance and user are set before init starts, so that OnInitComplete and later callbacks
		// find this instance ready.
		Instance = this;
		user     = new FacebookUser();
		
		InitialiseFacebook();
	}
	
	//In case of multiple users request, make sure this method wont get called multiple times.
	public void PostScreenShotOnFB()
	{
		// The pending flag is cleared first. When OnLoginComplete calls this method again after
		// login, the post then starts once and is not repeated on later logins.
		isPostScreenRequested = false;
	
		if(FB.IsLoggedIn)
		{
			StartCoroutine(PostScreenShot());
		}
		else
		{
			isPostScreenRequested = true;
			
			Login();
		}
	}
    
    public void ScorePost (int score)
    {
        // The int is turned into a string parameter, for example 250 becomes "250", and sent as
        // the score field of a POST to /me/scores.
        var scoreData = new Dictionary<string, string>(){{"score",score+""}};
        
        FB.API("/me/scores", HttpMethod.POST, ScorePostCallback, scoreData);
    }
    
    private void ScorePostCallback(IResult result)
    {
    }

    public void PageLike () 
    {
    }
    
	public void OnPageLike(IResult result)
	{
	}

	bool isPageLikeRquested = false;

    public void OnRquestLikeList(IResult result)
    {
        // Expects a JSON object with a "data" array whose items have an "id". If the key is
        // missing, the indexer throws KeyNotFoundException, and a response that is not an object
        // makes objects null.
        Dictionary<string,object> objects =
            Json.Deserialize(result.RawResult) as Dictionary<string,object>;
        

        foreach (KeyValuePair<string, object> entry in objects)
        {
        }


        List<object> datas = objects["data"] as List<object>;

        foreach (object data in datas)
        {
            Dictionary<string,object> item = data as Dictionary<string,object>;

            if(item["id"].ToString().Equals("318801998144155"))
            {
                break;
            }
        }
    }  

    public void RequestLikesList()
    {
        FB.API("me/likes", HttpMethod.GET, OnRquestLikeList, null);
    }
	/// <summary>
	/// When the app resumes (pause is false), any pending page-like flag is cleared.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(!pause && isPageLikeRquested)
		{
			isPageLikeRquested = false;
		}
	}

	public void LogOut()
	{
		if(FB.IsLoggedIn)
		{
			Logout();
		}
	}

	public void InitialiseFacebook()
	{
		Debug.Log("Init Called");
		// FB.Init is asynchronous; OnInitComplete runs once the SDK is ready.
		FB.Init(OnInitComplete);
	}
	
	public void Login()
	{
		//Warning: Not calling login from one place.
		if(!FB.IsLoggedIn)
		{
			// Asks only for the read permissions public_profile, email and user_friends. When a
			// session already exists, nothing is sent and OnLoginComplete does not run, so any
			// pending flags stay set.
			FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email","user_friends"}, OnLoginComplete);
		}
	}
	
	/// <summary>
	/// Only a null Error counts as success, so even an empty error string makes this return false
	/// after logging it.
	/// </summary>
	private bool CheckFBResult(IResult result)
	{
		if(result.Error != null)
		{
			LogError(result.Error);
			
			return false;
		}
		
		return true;
	}

	private bool isPostScreenRequested = false;

	private bool isLeaderBordRequested = false;
	
	private bool friendsRequested = false;
	
    private bool inviteRequested = false;
   
    public void OnLoginComplete(IResult result)
    {
        if (CheckFBResult(result))
        {
            //This is the reported flow
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
            // If the response parses to a dictionary containing access_token_expires_at while the
            // SDK still reports no session, the login counts as failed: the session is logged out
            // and listeners receive false.
            if(dict!=null && !FB.IsLoggedIn && dict.ContainsKey("access_token_expires_at"))
            {
                Logout();
                FireOnFacebookLoginEnvent(false);
            }
            else if (FB.IsLoggedIn)
            {
                // Listeners hear of the login before the details arrive. GetUserDetails is
                // asynchronous and raises onFacebookUserAllDetailsAquired later, from
                // OnUserDetail.
                FireOnFacebookLoginEnvent(true);
                GetUserDetails();
                // The requests that started this login go on now
                if (isPostScreenRequested) PostScreenShotOnFB();
                // Each re-issued method clears its own pending flag before it checks the login
                // state, so each deferred request runs once per login.
                if (friendsRequested) GetFacebookFriends();
                if (requestFriends) GetLeaderbordFriends();
            }
            else
            {
                FireOnFacebookLoginEnvent(false);
            }
        }
        else
        {
            FireOnFacebookLoginEnvent(false);
        }
    }
	
    /// <summary>
    /// Follows the same checks as OnLoginComplete but neither fetches user details nor resumes
    /// pending requests. When there is no error, no expiry key and no session, it raises no event
    /// at all.
    /// </summary>
    void LoginCallback(IResult result)
    {
        if (CheckFBResult(result))
        {
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
            if(dict!=null && !FB.IsLoggedIn && dict.ContainsKey("access_token_expires_at"))
            {
                Logout();
                FireOnFacebookLoginEnvent(false);
            }
            else if (FB.IsLoggedIn)
            {
                FireOnFacebookLoginEnvent(true);
            }
        }
        else
        {
            FireOnFacebookLoginEnvent(false);
        }
    }
    
    private void OnHideUnity(bool isGameShown)
	{

		Debug.Log("Is game showing? " + isGameShown);
	}
	
	/// <summary>
	/// FB.LogOut may not clear the session at once, so the logout event is raised from a coroutine
	/// only after FB.IsLoggedIn turns false.
	/// </summary>
	private void Logout()
	{
        FB.LogOut();
        StartCoroutine (CheckForFireLogoutDelegate() );
	}
	
	private void CallAppRequestAsFriendSelector()
	{
		/* make the API call */
		int? maxRecipients = null;

		// An unparsable maximum leaves maxRecipients null, so no limit is passed, and the
		// exception message goes to status. For example, "10" gives 10 and "ten" gives null.
		if(FriendSelectorMax != string.Empty)
		{
			try
			{
				maxRecipients = int.Parse(FriendSelectorMax);
			}
			catch(Exception e)
			{
				status = e.Message;
			}
		}
		
		// "a,b" becomes ["a","b"]; an empty setting passes null so that no ids are excluded.
		string[] excludelist = FriendSelectorExcludeIds == string.Empty ? null : FriendSelectorExcludeIds.Split(',');
		
		/* Parsing the FriendSelectorFilter string into a Json Object */
		List<object> filters = null;
		
		if(!string.IsNullOrEmpty(this.FriendSelectorFilters))
		{
			try 
			{
				// The default value deserializes to a one-element list holding "app_users". Valid
				// JSON that is not an array becomes null through the as cast.
				filters = Json.Deserialize(this.FriendSelectorFilters) as List<object>;
			}
			catch 
			{
				// A parse failure is rethrown as a plain Exception, so FB.AppRequest is never
				// reached.
				throw new Exception("JSON Parse error");
			}
		}
		
		FB.AppRequest(
			message: this.FriendSelectorMessage,
			filters: filters,
			excludeIds: excludelist,
			maxRecipients: maxRecipients,
			data: this.FriendSelectorData,
			title: this.FriendSelectorTitle,
			callback: Callback);
	}
	
	/// <summary>
	/// Only CallAppRequestAsFriendSelector writes this here, when FriendSelectorMax fails to parse.
	/// </summary>
	protected string status = "Ready";

	
	void Callback(IResult result)
	{
	}
	
	void Callback1(IResult result)
	{
	}

	/// <summary>
	/// Sends two independent requests whose callbacks may arrive in either order. Only the profile
	/// request raises onFacebookUserAllDetailsAquired; the permissions request raises no event.
	/// </summary>
	void GetUserDetails()
	{
		GetUserPermissions();
		GetMe();
	}
	
	void GetMe()
	{
        // The picture field is requested at a height of 960; ParseUserDetails reads its URL from
        // picture.data.url.
        FB.API("me?fields=id,email,name,first_name,last_name,score,picture.height(960)", HttpMethod.GET, OnUserDetail);
    }
	
	void GetUserPermissions()
	{
		FB.API("me/permissions", HttpMethod.GET, OnGetPermission);
	}

	public void GetFacebookFriends()
	{
		// Cleared first, so when OnLoginComplete calls this again the pending request is issued
		// once.
		friendsRequested = false;
		if(FB.IsLoggedIn)
		{
			// Requests both friends and taggable_friends in one call, matching the two sections
			// ParseFriendsDetails reads. The response goes to OnGetFriends.
			FB.API("me?fields=id,name,friends.fields(id,name,first_name,last_name,picture,installed),taggable_friends.fields(id,name,first_name,last_name,picture,installed)", HttpMethod.GET, OnGetFriends);
		}
		else
		{
			friendsRequested = true;
			Login();
		}
	}
    public void GetLeaderbordFriends()
    {
        requestFriends = false;
        if (FB.IsLoggedIn)
        {
            // Unlike GetFacebookFriends, it adds email and score to the friend fields and omits
            // taggable_friends.
            FB.API("me?fields=id,name,friends.fields(id,name,first_name,last_name,picture,installed,email,score)", HttpMethod.GET, OnGetFriends);
        }
        else
        {
            Login();
            requestFriends = true;
        }
    }
    /// <summary>
    /// Pending flag for the leaderboard request, checked by OnLoginComplete.
    /// </summary>
    bool requestFriends = false;
	private FacebookUser ParseUserDetails(string json)
	{

		// This local shadows the user field; the field itself changes only through the assignment
		// in OnUserDetail.
		FacebookUser user = new FacebookUser();
		
		var dict = Json.Deserialize(json) as Dictionary<string,object>;
		
		// id, name, first_name and last_name are read without a ContainsKey check, so a response
		// missing any of them throws KeyNotFoundException. email, score and picture are optional.
		user.id = dict["id"].ToString();

		if(dict.ContainsKey("email"))
		{
			user.email = dict["email"].ToString();
		}

		if (dict.ContainsKey("score"))
        {
            // Expects score to map to lists of entries, each holding a score and an application
            // with an id. Only entries whose application id equals FB.AppId are kept, and the last
            // match wins. With no match, score stays null.
            var scoreinfo = dict["score"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> entry in scoreinfo)
            {
                List<object> scores = entry.Value as List<object>;
                foreach (object score in scores)
                {
                    Dictionary<string, object> item = score as Dictionary<string, object>;
                    if (item.ContainsKey("score"))
                    {
                        Dictionary<string, object> app = item["application"] as Dictionary<string, object>;
                        if (app["id"].Equals(FB.AppId))
                        {
                            user.score = item["score"].ToString();
                        }
                    }
                }
            }
        }

		user.name = dict["name"].ToString();

		user.firstName = dict["first_name"].ToString();

		user.lastName  = dict["last_name"].ToString();

		if( dict.ContainsKey("picture") )
		{
			Dictionary<string,object> picture = (Dictionary<string,object>) dict["picture"];
			
			Dictionary<string,object> data = (Dictionary<string,object>) picture["data"];
			
			user.profilePictureLink = data["url"].ToString();
		}
		
		return user;
	}
	
	/// <summary>
	/// Only the first element of the "data" array is read. Each known key becomes true only when
	/// its value prints as "1", so 1 gives true and 0 gives false; unknown keys are ignored.
	/// </summary>
	private UserPermissions ParseUserPermission(string json)
	{
		UserPermissions permissions = new UserPermissions();
		
		Dictionary<string,object> dict = Json.Deserialize(json) as Dictionary<string,object>;
		
		if (dict.ContainsKey ("data")) 
		{
			List<object> permissionDatas = dict["data"] as List<object>; 
			
			if(permissionDatas.Count > 0) 
			{
				var firstObject = permissionDatas[0] as Dictionary<string,object>;
				
				foreach( KeyValuePair<string,object> item in firstObject)
				{
					switch(item.Key)
					{
						case "installed": permissions.installed = item.Value.ToString() == "1";
						break;
						case "basic_info": permissions.basicInfo = item.Value.ToString() == "1";
						break;
						case "email" : permissions.email = item.Value.ToString() == "1";
						break;
						case "publish_actions" : permissions.publishActions = item.Value.ToString() == "1";
						break;
						case "user_friends" : permissions.userFriends = item.Value.ToString() == "1";
						break;
					}	
				}
			}
		}
		
		return permissions;
	}
	
	/// <summary>
	/// Both the friends and taggable_friends sections are appended to one list, so a person present
	/// in both appears twice. Friends flagged as installed are also added to installedFriends,
	/// which is always created, even when both sections are absent.
	/// </summary>
	private List<FacebookFriend> ParseFriendsDetails(string json,out List<FacebookFriend> installedFriends )
	{
		List<FacebookFriend> friends   = new List<FacebookFriend>();
		
		installedFriends = new List<FacebookFriend>();
		
		Dictionary<string,object> dict = Json.Deserialize(json) as Dictionary<string,object>;
		
		if( dict.ContainsKey("friends") && (dict["friends"] as Dictionary<string, object>).ContainsKey("data"))
		{
			var friedsDict  = dict["friends"] as Dictionary<string, object>;
			
			var friendsList = friedsDict["data"] as List<object>;
			
			foreach(object obj in friendsList)
			{
				var friendDict = obj as Dictionary<string, object>;
				
				FacebookFriend friend = GetFriend( friendDict );
				
				friends.Add( friend );
				if(friend.installed)
				{
					installedFriends.Add(friend);
				}
			}
		}
		
		if( dict.ContainsKey("taggable_friends") && (dict["taggable_friends"] as Dictionary<string, object>).ContainsKey("data"))
		{
			var friedsDict  = dict["taggable_friends"] as Dictionary<string, object>;
			
			var friendsList = friedsDict["data"] as List<object>;
			
			foreach(object obj in friendsList)
			{
				var friendDict = obj as Dictionary<string, object>;
				
				FacebookFriend friend = GetFriend( friendDict );
				
				friends.Add( friend );
				
				if(friend.installed)
				{
					installedFriends.Add(friend);
				}
			}
		}
		
		return friends;
	}

	/// <summary>
	/// Every key is optional here, unlike in ParseUserDetails; fields without a key keep their
	/// default values.
	/// </summary>
	private FacebookFriend GetFriend( Dictionary<string, object> friendDict )
	{
		FacebookFriend friend    = new FacebookFriend();
		
		if(friendDict.ContainsKey("id"))
		{
			friend.id = friendDict["id"].ToString();
		}
		
		if(friendDict.ContainsKey("email"))
		{
			friend.email = friendDict["email"].ToString();
		}
		
		if(friendDict.ContainsKey("name"))
		{
			friend.name = friendDict["name"].ToString();
		}
		
		if(friendDict.ContainsKey("first_name"))
		{
			friend.firstName = friendDict["first_name"].ToString();
		}
		
		if(friendDict.ContainsKey("last_name"))
		{
			friend.lastName = friendDict["last_name"].ToString();
		}
		
		if(friendDict.ContainsKey("installed"))
		{
			// bool.Parse accepts "True" or "true", which is how a JSON boolean from MiniJSON
			// prints, but it throws on other text such as "1".
			friend.installed = bool.Parse(friendDict["installed"].ToString());
		}

		if(friendDict.ContainsKey("picture") )
		{
			Dictionary<string,object> picture = (Dictionary<string,object>) friendDict["picture"];
			
			// If "picture" is present, it must contain "data", or the indexer throws; only "url"
			// inside it is checked.
			Dictionary<string,object> data = (Dictionary<string,object>) picture["data"];
			if(data.ContainsKey("url"))
			{
				friend.profilePictureLink = data["url"].ToString();
			}
		}
		
		// Uses the same search as ParseUserDetails: the score of the entry whose application id
		// matches FB.AppId. A score field that is not an object is skipped and leaves score null.
		if(friendDict.ContainsKey("score"))
        {
            var scoreinfo = friendDict["score"] as Dictionary<string, object>;
            if (scoreinfo != null && scoreinfo.Count > 0)
            {
                foreach (KeyValuePair<string, object> entry in scoreinfo)
                {
                    List<object> scores = entry.Value as List<object>;
                    foreach (object score in scores)
                    {
                        Dictionary<string, object> item = score as Dictionary<string, object>;
                        if (item.ContainsKey("score"))
                        {
                            Dictionary<string, object> app = item["application"] as Dictionary<string, object>;
                            if (app["id"].Equals(FB.AppId))
                            {
                                friend.score = item["score"].ToString();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            friend.score = "0";
        }

        // Null, an empty string or a single space becomes "0". A friend with a score entry for
        // another app therefore ends with "0", just as a friend with no score key does.
        if(friend.score == null || friend.score.Equals(string.Empty) || friend.score.Equals(" "))
        {
            friend.score = "0";
        }
		return friend;
	}

	void FireOnFacebookLoginEnvent(bool state)
	{
		if(onFacebookLogin != null)
		{
			onFacebookLogin(state);
		} 
	}
	
	void FireUserAllDetailAquiredEvent(bool state)
	{
		Log("NativUnity(FireUserAllDetailAquiredEvent) : OnFacebookUserAllDetailsAquired Fired");
		
		if(onFacebookUserAllDetailsAquired!=null)
		{
			onFacebookUserAllDetailsAquired(state);
		}
	}
	
	void FireOnFacebookLogoutEvent(bool state)
	{
        Log("NativUnity(FireOnFacebookLogoutEvent) : OnFacebookLogout Fired");
		
		if(onFacebookLogout!=null)
		{
			onFacebookLogout(state);
		}
	}
	
	/// <summary>
	/// Messages passed to Log produce no output; errors go through LogError, which writes only when
	/// isDebug is true.
	/// </summary>
	void Log(string message)
	{
		
	}

	void LogError(string message)
	{
		if(isDebug)
		{
			Debug.LogError(message);
		}
	}
	
	void DebugResponse(string url)
	{
		StartCoroutine(DebugFBJsonResponse(url));
	}
	
	/// <summary>
	/// Polls once per frame and gives up once 10 seconds of frame time have built up; a timeout and
	/// a request error are both reported through Debug.LogError.
	/// </summary>
	IEnumerator DebugFBJsonResponse(string url)
	{
		var request = new WWW(url);
		
		float elapsedTime = 0.0f;
		
		// Wait until the request is done or it has timed out.
		while (!request.isDone)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10.0f)
			{
				break;
			}
			yield return null;
		}
		
		if (!request.isDone || !string.IsNullOrEmpty(request.error))
		{
			Debug.LogError(string.Format("Fail Whale!\n{0}", request.error));
			yield break;
		}
		
		var response = request.text;
	}
    /// <summary>
    /// Waits one frame at a time. If FB.IsLoggedIn never turns false, the logout event is never
    /// raised.
    /// </summary>
    private IEnumerator CheckForFireLogoutDelegate()
    {
        while (FB.IsLoggedIn)
        {
            yield return null;
        }
        FireOnFacebookLogoutEvent(true);
    }
	private void PostScreenShotCallback(IResult result)
	{

	}
	
	private IEnumerator PostScreenShot()
	{
		yield return 0;
		
		
	}

	/// <summary>
	/// When a session already exists once init finishes, listeners receive a successful login and
	/// the user details are fetched without calling Login.
	/// </summary>
	private void OnInitComplete()
	{
		if(FB.IsLoggedIn)
		{
			Log("NativeUnity(userId) : " );

			FireOnFacebookLoginEnvent(true);

			GetUserDetails();
		}
        Debug.Log("Initalize ... ");
    }

	/// <summary>
	/// Errors are logged by CheckFBResult; on success, the raw result only goes to Log.
	/// </summary>
	private void OnAppRequest(IResult result)
	{
		if(CheckFBResult(result))
		{
			Log("NativUnity(AppRequestComplete) : " + result.RawResult);
		}
	}
	
	private void OnAuthResponseComplete(IResult result)
	{
		if(CheckFBResult(result))
		{
			Log("NativeUnity(auth) : ");
			Log("NativeUnity(error) : " + result.Error);
			Log("NativeUnity(text) : " + result.RawResult);
		}
	}
	
	/// <summary>
	/// On success, user is replaced by the parsed profile before the event fires, so listeners can
	/// read it. On failure, user is left unchanged and the event carries false.
	/// </summary>
	void OnUserDetail(IResult result)
	{
		if(CheckFBResult(result))
		{
			Log(result.RawResult);
			
			user = ParseUserDetails(result.RawResult);

			FireUserAllDetailAquiredEvent(true);
		}
		else
		{
			FireUserAllDetailAquiredEvent(false);
		}
	}
	
	/// <summary>
	/// On success, userPermissions is replaced; on error, nothing changes and no event is raised.
	/// </summary>
	void OnGetPermission(IResult result)
	{
		if(CheckFBResult(result))
		{
			Log(result.RawResult);
			
			userPermissions = ParseUserPermission(result.RawResult);
		}
	}
	
	void OnGetFriends(IResult result)
	{
	}

}
