/*
 * Drives the game's Facebook features and spawns its overlay menus from prefabs, each placed at
 * the main camera's height with a fixed depth. Start finds the GameController, starts a one-second
 * timer that raises OnEverySecond, and initialises the Facebook SDK on the "Load" scene. The login
 * and init callbacks record granted permissions, queue game phases, start a data sync and raise
 * OnFBLogin. Each time the "Menu" scene loads, the map state is refreshed, permissions are
 * re-read, the mail count is fetched and the invitable-friends cache is filled if it is empty.
 * Graph API responses are written into parallel lists on Base, which the spawned menus read. Those
 * lists must stay index-aligned, so each request clears them first and each response appends one
 * entry per row to every list.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity; 
using Facebook.MiniJSON; 

#pragma warning disable 618

/// <summary>
/// A MonoBehaviour that needs a scene object named "GameController" and a main camera, because
/// nearly every method reads Camera.main.transform.
/// </summary>
public class InterfaceController : MonoBehaviour
{
	public string FBidLife;
	public string FBidKey;
	/// <summary>
	/// ShareResults passes FBfeedLink and FBfeedPicture to the System.Uri constructor, so both must
	/// hold absolute URIs; an empty or relative value makes that constructor throw.
	/// </summary>
	public string FBfeedLink;
	public string FBfeedPicture;
	public string FBactionLink;
	/// <summary>
	/// Menu prefabs. Each is instantiated at x 0, the camera's current y, and a z between -2 and -5
	/// chosen per menu, and the new object is not parented to anything.
	/// </summary>
	public GameObject connectingMenu;
	public GameObject disconnectMenu;
	public GameObject connectMenu;
	public GameObject inviteMenu;
	public GameObject askMenu;
	public GameObject sendMenu;
	public GameObject mailMenu;
	public GameObject toplistOffMenu;
	public GameObject toplistOnDetailsMenu;
	public GameObject toplistOnCompleteMenu;
	public GameObject topfriendlevel;
	public GameObject energyMenu;
	public GameObject energyAddedMenu;
	public GameObject storeMenu;
	public GameObject settingsMenu;
	public GameObject levelDetailsMenu;
	public GameObject pauseMenu;
	public GameObject completeMenu;
	public GameObject failedMenu;
	public GameObject exitMenu;
	public GameObject outofmovesMenu;
	/// <summary>
	/// OpenBooster1 to OpenBooster8 read indexes 0 to 7, so this array needs at least eight
	/// entries.
	/// </summary>
	public GameObject[] boosterMenu;
	public GameObject catwin;
	public GameObject portrait_me;
	public GameObject inviteMenuOff;
	public GameObject sendMenuOff;
	public GameObject rateusMenu;
	public GameObject mailMenuOff;
	public GameObject locationMenu;
	public GameObject askKeyMenu;
	public GameObject earnedCoinsMenu;
	public GameObject BuyCoinsMenu;
	/// <summary>
	/// OpenChestBooster reads this array with a 1-based number, so number n uses entry n-1.
	/// </summary>
	public GameObject[] chestBoosterMenu;
	/// <summary>
	/// OpenBoosterLev1 to OpenBoosterLev3 read indexes 0 to 2.
	/// </summary>
	public GameObject[] boosterLevMenu;
	public GameObject permissionFriendsMenu;
	public GameObject MenuDoubleRewardObj;
	public GameObject MenuNoVideoAdsAvalible;
    /// <summary>
    /// Assigned in Start through GameObject.Find. TopListLevels reads its rounds length to cap
    /// friend levels.
    /// </summary>
    private GameController gamecontroller;
	/// <summary>
	/// Re-entry guards for the friend menus. Most openers set a flag and clear it in the same call.
	/// OpenAskKeyFriends is the exception: it sets delayMenuAsk and leaves it set until
	/// AskKeyfriendsResponse clears it, so repeat calls are ignored while its request is pending.
	/// </summary>
	private bool delayMenuInvite;
	private bool delayMenuAsk;
	private bool delayMenuSendLives;
	private bool delayMenuMail;
	/// <summary>
	/// Holds the earned-coins menu spawned by SendInviteReguests. It is reset to null at the start
	/// of every send, so it only refers to a menu from the latest invite result.
	/// </summary>
	private GameObject earnedmenu;

	/// <summary>
	/// The events are static, so a subscriber receives them from any instance of this controller.
	/// SetOrientScreen raises both rotate events, and the repeating timer raises OnEverySecond.
	/// </summary>
	public delegate void RotateAction();
	public static event RotateAction OnRotate;

	public delegate void RotateActionSecond();
	public static event RotateActionSecond OnRotateSecond;

	public delegate void EverySecond();
	public static event EverySecond OnEverySecond;

	/// <summary>
	/// Raised after a successful login in LoginCallback, and again from OnInitComplete when an
	/// existing session is found online.
	/// </summary>
	public delegate void FBLogin();
	public static event FBLogin OnFBLogin;

	/// <summary>
	/// Picks portrait or landscape from the current screen aspect, then subscribes to scene loads.
	/// OnDisable removes the handler so a disabled or destroyed controller stops receiving scene
	/// events.
	/// </summary>
	void OnEnable()
	{    
		if (Screen.height > Screen.width)
		{
			Screen.orientation = ScreenOrientation.Portrait;
		}
		else
		{
			Screen.orientation = ScreenOrientation.Landscape;
		}
		SceneManager.sceneLoaded += OnLevelFinishedLoading; 
	}
	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;

	}
    /// <summary>
    /// SetOrientScreen runs first so rotate listeners lay out immediately. The one-second timer is
    /// started by method name, with its first tick at time zero. The SDK is initialised only on the
    /// "Load" scene.
    /// </summary>
    void Start()
    { 
		SetOrientScreen();
        gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();
		InvokeRepeating("TimerEverySecond", 0.0f, 1.0f); 

		if (SceneManager.GetActiveScene().name == "Load")
		{
			CallFBInit();
		}
    }
	/// <summary>
	/// The null check covers the case where nothing has subscribed yet.
	/// </summary>
	void TimerEverySecond()
	{
		if(OnEverySecond!=null)
		{
			OnEverySecond();
		}
	}
	/// <summary>
	/// Whenever Base.ScreenRotationEvent() reports true, the rotate events are raised half a second
	/// later instead of on this frame.
	/// </summary>
	void Update()
	{
		if (Base.ScreenRotationEvent())
		{
			Invoke("SetOrientScreen", 0.5f);
		}
	}
	/// <summary>
	/// If "Menu" loads while the phase is still Loading, the phase is forced to WaitUser and an
	/// analytics event is logged. Every Menu load then refreshes the map and asks for permissions.
	/// Mail is checked here only if permissions were already recorded; otherwise the permissions
	/// response checks it. The invite cache is fetched only while InviteFriendId is empty.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{ 
        if (scene.name == "Menu" && Base.GamePhase == Phases.Loading)
		{
			Base.GamePhase = Phases.WaitUser;
			AnalyticsController.BugAnalytics("Antivirus block normal login process");
		}
		if (scene.name == "Menu")
		{
            Base.map().CheckStateRoundsMap();

			SendRequestAboutMyPermissions();
			if (Base.isPermissionSet)
			{
				CheckMail();
			}
			if (Base.InviteFriendId.Count == 0)
			{
				CacheInviteFriends();
			}
		}
	}

	/// <summary>
	/// Both paths end in OnInitComplete. A fresh init reaches it through the SDK callback. An
	/// already initialised SDK logs an app activation and then calls it directly.
	/// </summary>
	void CallFBInit()
	{
		if (!FB.IsInitialized){FB.Init(OnInitComplete, OnHideUnity);}
		else
		{
			FB.ActivateApp();
			OnInitComplete();
		}
	}
	/// <summary>
	/// Left empty. FB.Init requires a hide-Unity callback, and this one takes no action.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
	}
	/// <summary>
	/// For a logged-in session, connectivity is checked through a GameController coroutine. When
	/// online, OnFBLogin is raised and a sync-end listener is registered that refreshes the map if
	/// the player is still logged in on Menu. The "HideConnect" message below is sent straight away
	/// and does not wait for that check.
	/// </summary>
	void OnInitComplete()
	{
		if (FB.IsInitialized && FB.IsLoggedIn)
		{ 
				GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool IsAppHaveConnectToInternet)
				{
					if (IsAppHaveConnectToInternet)
					{
						OnFBLogin();
						DataController.instance.ListenToSyncEnd(delegate ()
						{
							if (FB.IsInitialized && FB.IsLoggedIn)
							{
								if (SceneManager.GetActiveScene().name == "Menu")
								{
									Base.map().CheckStateRoundsMap();
								}
							}
						});
					}
				}));                 
		}
		if (FB.IsInitialized && FB.IsLoggedIn)
		{
			if (SceneManager.GetActiveScene().name == "Load")
			{  
				Base.sendMessageToObject("HudLoad", "HideConnect");  
			}
		}
	}
	/// <summary>
	/// Waits pauseTime seconds of scaled game time, then loads the "Menu" scene.
	/// </summary>
	IEnumerator LoadMenuWithPause(float pauseTime)
	{
		yield return new WaitForSeconds(pauseTime);
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Does nothing if already logged in. Otherwise it asks for three read permissions and spawns
	/// the connecting overlay. LoginCallback later finds that overlay by the "m_connecting" tag, so
	/// the connectingMenu prefab must carry that tag.
	/// </summary>
	void CallFBLogin()
	{
		if (!FB.IsLoggedIn)
		{
		List<string> perms = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(perms, LoginCallback); 
		Vector3 posCon = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);  
		Instantiate(connectingMenu, posCon, Quaternion.identity);    
		}
	} 
	/// <summary>
	/// Same as CallFBLogin but without the logged-in check, so the permission dialog can be shown
	/// again to a user who declined some permissions.
	/// </summary>
	void CallFBReAskPermissions()
	{ 
		List<string> perms = new List<string>(){"public_profile", "email", "user_friends"};
		FB.LogInWithReadPermissions(perms, LoginCallback); 
		Vector3 posCon = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);  
		Instantiate(connectingMenu, posCon, Quaternion.identity);    
	}
    /// <summary>
    /// Always removes the connecting overlay first. An SDK error or a login that did not authorise
    /// shows the disconnect menu. On success, permission flags are set from the token, a full sync
    /// starts and OnFBLogin is raised. The connect-confirmation menu appears only once the sync has
    /// finished.
    /// </summary>
    private void LoginCallback(ILoginResult result)
    {
        GameObject connecting = GameObject.FindWithTag("m_connecting");
        Destroy(connecting);
        if (result.Error != null)// error
        {
            Vector3 posDis = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
            Instantiate(disconnectMenu, posDis, Quaternion.identity);
        }
        else
        {
            if (!FB.IsLoggedIn) // non auth
            {
                Vector3 posDis = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
                Instantiate(disconnectMenu, posDis, Quaternion.identity);
            }
            else
            {
                // This scan can only turn the friends and email flags on. It never clears them;
                // RequestAboutMyPermissionsResponse is what sets them back to false.
                foreach (string perm in AccessToken.CurrentAccessToken.Permissions)// check permissions
                {
                    if (perm == "user_friends")
                    {
                        Base.isPermissionFriends = true;
                    }
                    if (perm == "email")
                    {
                        Base.isPermissionEmail = true;
                    }
                }
                Base.isPermissionSet = true;
                // On the Load scene, a user who granted friends access gets the invite screen
                // queued as a pending phase.
                if (SceneManager.GetActiveScene().name == "Load" && Base.isPermissionFriends)
                {
                    Base.TasksPhasesQueue.Enqueue(Phases.OpenInviteOn);
                }
                GameController.instance.FullSync();
                UnityEngine.Debug.Log("ID: " + AccessToken.CurrentAccessToken.UserId);
                // The position is taken now, so the confirmation menu uses the camera height from
                // login time even though it spawns after the sync ends.
                Vector3 posCon = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
                if (SceneManager.GetActiveScene().name == "Menu")
                {
                    Base.map().CheckStateRoundsMap();
                }
                SendRequestAboutMyPermissions();
                if (OnFBLogin != null)
                {
                    OnFBLogin();
                }
                DataController.instance.ListenToSyncEnd(delegate ()
                {
                    Instantiate(connectMenu, posCon, Quaternion.identity);
                });
                // ScoresFBSynchro has an empty body, so this call currently has no effect.
                ScoresFBSynchro();
            }
        }
    }
    /// <summary>
    /// Logs out and shows the disconnect menu at z -3, one step nearer the camera's z range than
    /// the login path's -4.
    /// </summary>
    void CallFBLogout()
	{
		FB.LogOut();
		Vector3 posDis = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f); 
		Instantiate(disconnectMenu, posDis, Quaternion.identity); 
	}

    /// <summary>
    /// Runs only when logged in, on the Menu scene, and with a working internet connection. The
    /// response arrives in RequestAboutMyPermissionsResponse.
    /// </summary>
    void SendRequestAboutMyPermissions()
    {
        if (FB.IsLoggedIn)
        {
            if(SceneManager.GetActiveScene().name == "Menu")
            {
                GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool response)
                {
                    if (response)
                    {
                        FB.API("me/permissions", HttpMethod.GET, RequestAboutMyPermissionsResponse);
                    }
                }));                
            }           
        }
    }
    /// <summary>
    /// Expects JSON with a "data" array of objects, each holding "permission" and "status". Only
    /// "granted" sets a flag to true; any other status sets it to false; permissions missing from
    /// the list keep their previous value. Example: user_friends declined and email granted gives
    /// isPermissionFriends false and isPermissionEmail true.
    /// </summary>
    void RequestAboutMyPermissionsResponse(IResult result)
    {
        Dictionary<string, object> dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        List<object> data = (List<object>)dictionary["data"];

        if (data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                Dictionary<string, object> perm = (Dictionary<string, object>)data[i];
                Dictionary<string, string> listpermissions = new Dictionary<string, string>();
                listpermissions["permission"] = (string)perm["permission"];
                listpermissions["status"] = (string)perm["status"];

                if (listpermissions["permission"] == "user_friends")
                {
                    if (listpermissions["status"] == "granted")
                    {
                        Base.isPermissionFriends = true;
                    }
                    else
                    {
                        Base.isPermissionFriends = false;
                    }
                }
                if (listpermissions["permission"] == "email")
                {
                    if (listpermissions["status"] == "granted")
                    {
                        Base.isPermissionEmail = true;
                    }
                    else
                    {
                        Base.isPermissionEmail = false;
                    }
                }
            }
        }
        // Set even when the list is empty, which marks the permission check as done. On Menu this
        // also triggers the mail count, because OnLevelFinishedLoading skips mail until this flag
        // is set.
        Base.isPermissionSet = true;
        if (SceneManager.GetActiveScene().name == "Load" && Base.isPermissionFriends)
        {
            Base.TasksPhasesQueue.Enqueue(Phases.OpenInviteOn);
        }
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            CheckMail();
        }
    }
    /// <summary>
    /// Every condition is tested inside the connectivity callback, so the request is skipped when
    /// offline, when logged out, when email permission is missing, or when the player's data is
    /// already marked as set.
    /// </summary>
    void SendRequestAboutMe()
    {
        GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool response)
        {
            if (FB.IsLoggedIn && !Base.isDataAboutMeSet && Base.isPermissionEmail && response)
            {
                FB.API("/me", HttpMethod.GET, RequestAboutMe);
            }
        }));        
    }
    /// <summary>
    /// Reads only "name" into Base.namePlayer. Any exception, such as an unparsable body or a
    /// missing key, is swallowed and leaves namePlayer unchanged.
    /// </summary>
    void RequestAboutMe(IResult result)
    {
        try
        {
            var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            Base.namePlayer = dictionary["name"].ToString();
        }
        catch
        {

        }
    }
	/// <summary>
	/// The four invite lists are cleared only after login and connectivity are confirmed, just
	/// before the request. The response then appends into empty lists, which keeps their indexes
	/// aligned.
	/// </summary>
	void CacheInviteFriends()
	{
        GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool response)
        {
            if (FB.IsLoggedIn && response) // auth
            {
                Base.InviteFriendId.Clear();
                Base.InviteFriendName.Clear();
                Base.InviteFriendPhoto.Clear();
                Base.InviteFriendBox.Clear();
                FB.API("/me/invitable_friends", HttpMethod.GET, CacheInviteFriendsResponse);
            }
        })); 
	}
    /// <summary>
    /// Takes at most the first 50 entries; for example, 73 invitable friends yields 50. For each
    /// friend, the id, the name and the nested picture.data.url are appended at the same index,
    /// with InviteFriendBox starting at 0.
    /// </summary>
    void CacheInviteFriendsResponse(IResult result)
    { 
		var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		List<object> data = (List<object>) dictionary["data"];
        if(data.Count > 0)
        {
            int limit = data.Count;
            limit = limit > 50 ? 50 : limit;
            for (int i = 0; i < limit; i++)
            {
                Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
                Dictionary<string, string> listFriends = new Dictionary<string, string>();
                listFriends["id"] = (string)friend["id"];
                listFriends["name"] = (string)friend["name"];

                Dictionary<string, object> picture = (Dictionary<string, object>)friend["picture"];
                Dictionary<string, object> dataobj = (Dictionary<string, object>)picture["data"];
                Dictionary<string, string> pic = new Dictionary<string, string>();
                pic["url"] = (string)dataobj["url"];

                Base.InviteFriendId.Add((string)friend["id"]);
                Base.InviteFriendName.Add((string)friend["name"]);
                Base.InviteFriendPhoto.Add((string)dataobj["url"]);
                Base.InviteFriendBox.Add(0);
            }
        }
    }


    /// <summary>
    /// The menu is allowed only in the WaitUser, LevelDetails and MenuComplete phases. Without
    /// friends permission the permission prompt appears instead. A logged-out user sees the off
    /// menu only in WaitUser; in any other phase nothing opens.
    /// </summary>
    void OpenInviteFriendsNEW()
        {
            if (FB.IsLoggedIn)
            {
                if ((Base.GamePhase == Phases.WaitUser || Base.GamePhase == Phases.LevelDetails || Base.GamePhase == Phases.MenuComplete) && !delayMenuInvite)
                {
                    if (Base.isPermissionFriends)
                    {
                        delayMenuInvite = true;   
			            Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -5.0f);
                        Instantiate(inviteMenu, posInv, Quaternion.identity);
                        delayMenuInvite=false; 
                    }
                    else
                    {
                        OpenPermissionFriendsOff();                        
                    }
            }
        }
        if(!FB.IsLoggedIn && Base.GamePhase == Phases.WaitUser)
			{
				OpenInviteFriendsOff();
			}
        }//OpenInviteFriendsNEW

        /// <summary>
        /// Like OpenInviteFriendsNEW, but it also requires the sync stage to be
        /// InternetAndLocalData. If any condition fails in WaitUser, the off menu appears even for
        /// a logged-in user whose sync has not finished.
        /// </summary>
        void OpenInviteFriends()
		{ 
			if ( DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData && FB.IsLoggedIn && !delayMenuInvite && (Base.GamePhase == Phases.WaitUser || Base.GamePhase == Phases.LevelDetails || Base.GamePhase == Phases.MenuComplete))
			{
				if (Base.isPermissionFriends)
				{ 
						Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -5.0f);
						Instantiate(inviteMenu, posInv, Quaternion.identity);
						delayMenuInvite = false;
				}
				else
				{
					OpenPermissionFriendsOff();                        
				}
			}
			else
			{
				if(Base.GamePhase == Phases.WaitUser)
				{
					OpenInviteFriendsOff();
	 			}
			}
 		}

		/// <summary>
		/// Appends up to 50 friends to Base.friendId, friendName, friendPhoto, friendBox and
		/// friendInvite, then sends the converted names, joined by ";", to CheckInvites. Three
		/// friends produce "n1;n2;n3". Because friendName[i] is read back by the loop index, these
		/// lists must be empty before this runs. Without friends permission, or with an empty list,
		/// the invite menu opens directly.
		/// </summary>
		void InviteFriendsResponse(IResult result)
	    { 
		        if (Base.isPermissionFriends)
		        {
					List<string> listname = new List<string>();
					string friends = string.Empty;
			        var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			        List<object> data = (List<object>) dictionary["data"];
			        if (data.Count > 0)
			        { 
						int limit = data.Count;
						limit = limit > 50 ? 50 : limit;
				        for (int i = 0; i < limit; i++)
				        { 
					        Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
					        Dictionary<string, string> listFriends = new Dictionary<string, string>(); 
					        listFriends["id"] = (string)friend["id"];
					        listFriends["name"] = (string)friend["name"];
							listname.Add(Base.GetUnicodeString(listFriends["name"]));

					        Dictionary<string, object> picture = (Dictionary<string, object>)friend["picture"];
					        Dictionary<string, object> dataobj = (Dictionary<string, object>)picture["data"];
					        Dictionary<string, string> pic = new Dictionary<string, string>();
					        pic["url"] = (string)dataobj["url"];

					        Base.friendId.Add((string)friend["id"]);
					        Base.friendName.Add((string)friend["name"]);
					        Base.friendPhoto.Add((string)dataobj["url"]);
					        Base.friendBox.Add(0);
					        // Each friend starts with an invite flag of 1 until CheckInvites
					        // overwrites it from the server reply.
					        Base.friendInvite.Add(1);

					        if (friends == string.Empty)
					        {
								friends = Base.GetUnicodeString(Base.friendName[i]);
					        }
					        else
					        {
								friends += ";" + Base.GetUnicodeString(Base.friendName[i]);
					        }
				        }

				        StartCoroutine( CheckInvites(friends) );

			        }
			        else
			        {
				        Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -5.0f);
				        Instantiate(inviteMenu, posInv, Quaternion.identity);
				        delayMenuInvite = false;
			        }
		        }
		        else
		        {
			        Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -5.0f);
			        Instantiate(inviteMenu, posInv, Quaternion.identity);
			        delayMenuInvite = false;
		        }
	        }
	        /// <summary>
	        /// Posts the user id and the ";"-joined names. The reply must list "name:flag" entries
	        /// in the same order, because each flag is written by position. For example, "x:0;y:1"
	        /// sets friendInvite[0] to 0 and friendInvite[1] to 1.
	        /// </summary>
	        IEnumerator CheckInvites(string friends)
	        {
		        WWWForm form = new WWWForm();
		        form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
		        form.AddField("FRIENDS", friends);
		        WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "CheckInvites.php", form);
		        yield return connect;

				// A parse failure, such as a missing ':', a non-integer flag, or more entries than
				// friends, stops the loop. Flags already written keep their new values and the
				// rest stay at 1.
				try
				{
			        string message = Base.respDeserialize(connect);
			        string[] users = message.Split(';');
			        for (int i = 0; i < users.Length; i++)
			        {
				        string[] nameAndFlag = users[i].Split(':');
				        Base.friendInvite[i] = int.Parse(nameAndFlag[1]); 
			        }

				}
				catch
				{

				};  
		        // The invite menu opens whether the server call succeeded or failed.
		        Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -5.0f);
		        Instantiate(inviteMenu, posInv, Quaternion.identity);
		        delayMenuInvite = false;
	        }
	        /// <summary>
	        /// Collects every friend whose friendBox is 1. Ticked friends with friendInvite 0 each
	        /// count for one coin. For example, three ticked friends with flags 0, 1 and 0 earn 2.
	        /// If nobody is ticked, no request is sent and no menu appears.
	        /// </summary>
	        void SendInviteReguests()
		     {     
			        string friends = string.Empty; 
			        string message= "Join to " + Base.nameGame + " adventures with me";
					int count = Base.friendName.Count;
					List<string> recipients = new List<string>();
					int countcoins = 0;
			        earnedmenu = null;


					for (int i = 0; i < count; i++) 
						{ 
							if (Base.friendBox[i] == 1) 
							{ 
								recipients.Add(Base.friendId[i]);
						        if (friends == string.Empty)
						        {
									friends = Base.GetUnicodeString(Base.friendName[i]);
						        }
						        else
						        {
									friends += ";" + Base.GetUnicodeString(Base.friendName[i]);
						        } 
						        if (Base.friendInvite[i] == 0)
						        {
							        countcoins++;
						        }
							} 
						} 
				if(recipients.Count!=0)
				{
					string[] recipientIds = recipients.ToArray();
         			FB.AppRequest(message, recipientIds, null, null,null, string.Empty, Base.nameGame, delegate (IAppRequestResult result) 
						{
                            // The raw result is matched by substring, so any body containing
                            // "cancelled", "canceled" or "error" shows the earned-coins menu with
                            // zero. Any other result saves the invites on the server, and the
                            // coins menu appears only if at least one coin was earned.
                            if (result.RawResult.Contains("cancelled") || result.RawResult.Contains("error_code") || result.RawResult.Contains("canceled") || result.RawResult.Contains("error"))
							{  
                                earnedmenu = OpenMenu(Base.interfaceController().earnedCoinsMenu);
                                earnedmenu.GetComponent<MenuEarnedCoins>().SetCoins(0);
							}
							else
							{
								StartCoroutine( SaveInvites(friends) ); 
									if (countcoins > 0)
									{
										earnedmenu = OpenMenu(Base.interfaceController().earnedCoinsMenu);
										earnedmenu.GetComponent<MenuEarnedCoins>().SetCoins(countcoins);
                                    }                           
                            } 
         				});
					}
				     }
				     /// <summary>
				     /// Resets the coin display on cancel. earnedmenu must already hold a spawned
				     /// menu, because GetComponent is called on it.
				     /// </summary>
				     void inviteReguestsCallback(IAppRequestResult result)
				     {
					    if (result.RawResult.Contains("cancelled") || result.RawResult.Contains("error_code") || result.RawResult.Contains("canceled"))
					    {
                            earnedmenu.GetComponent<MenuEarnedCoins>().SetCoins(0);
					    }
				     }
				     /// <summary>
				     /// Posts the invited names to the server; the reply is not read.
				     /// </summary>
				     IEnumerator SaveInvites(string friends)
				     {
					     WWWForm form = new WWWForm();
					     form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
					     form.AddField("FRIENDS", friends);
					     WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "SaveInvites.php", form);
					     yield return connect;
				    }
			        /// <summary>
			        /// Uses the same sync, login and guard conditions as the other friend menus.
			        /// Unlike OpenMail and OpenSendLives, every failed check here leads to the
			        /// friends-permission prompt rather than an off menu.
			        /// </summary>
			        void OpenAskFriends()
		            {
                    if ( DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData && FB.IsLoggedIn && !delayMenuAsk)
			        {
				        if (Base.isPermissionFriends)
				        {
					        Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
					        Instantiate(askMenu, posInv, Quaternion.identity);
					        delayMenuAsk = false;
				        }
				        else
				        {
					        OpenPermissionFriendsOff();                        
				        }
			        }
			        else
			        {
				        OpenPermissionFriendsOff();
			        }
                    }
		            /// <summary>
		            /// Appends up to 50 friends. friendPhoto gets an empty string per friend so the
		            /// lists stay the same length. The ask menu opens even when friends permission
		            /// is missing.
		            /// </summary>
		            void AskfriendsResponse(IResult result)
		            {
			            if (Base.isPermissionFriends)
			            {
				            var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				            List<object> data = (List<object>) dictionary["data"];
				            if (data.Count > 0)
				            {
                                int limit = data.Count;
                                limit = limit > 50 ? 50 : limit;
                                for (int i = 0; i < limit; i++)
					            { 
						            Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
						            Dictionary<string, string> listFriends = new Dictionary<string, string>();
						            listFriends["id"] = (string)friend["id"];
						            listFriends["name"] = (string)friend["name"];

						            Base.friendId.Add((string)friend["id"]);
						            Base.friendName.Add((string)friend["name"]);
						            Base.friendPhoto.Add(string.Empty);
						            Base.friendBox.Add(0);
					            }
				            }
			            }
			            Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
			            Instantiate(askMenu, posInv, Quaternion.identity);
			            delayMenuAsk = false;
		            }
        /// <summary>
        /// Sets the guard and clears the four friend lists before querying /me/friends. A second
        /// call before AskKeyfriendsResponse arrives is ignored because delayMenuAsk is still true.
        /// </summary>
        void OpenAskKeyFriends()
        {
            GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool response)
            {
                if (FB.IsLoggedIn && !delayMenuAsk && response)
                {
                    delayMenuAsk= true;
                    Base.friendId.Clear();
                    Base.friendName.Clear();
                    Base.friendPhoto.Clear();
                    Base.friendBox.Clear();
                    FB.API("/me/friends", HttpMethod.GET, AskKeyfriendsResponse);
                }
            }));
        }
        /// <summary>
        /// Fills the friend lists the same way AskfriendsResponse does, then opens the ask-key menu
        /// and releases the guard set in OpenAskKeyFriends.
        /// </summary>
        void AskKeyfriendsResponse(IResult result)
        {
            if (Base.isPermissionFriends)
            {
                var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                List<object> data = (List<object>)dictionary["data"];
                if (data.Count > 0)
                {
                    int limit = data.Count;
                    limit = limit > 50 ? 50 : limit;
                    for (int i = 0; i < limit; i++)
                    {
                        Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
                        Dictionary<string, string> listFriends = new Dictionary<string, string>();
                        listFriends["id"] = (string)friend["id"];
                        listFriends["name"] = (string)friend["name"];

                        Base.friendId.Add((string)friend["id"]);
                        Base.friendName.Add((string)friend["name"]);
                        Base.friendPhoto.Add(string.Empty);
                        Base.friendBox.Add(0);
                    }
                }
            }
            Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
            Instantiate(askKeyMenu, posInv, Quaternion.identity);
            delayMenuAsk = false;
        }
        void SendAskReguests()
                     {     
				        string message= "I need more lives for beat a rounds, help"; 
						int count = Base.friendName.Count;
						List<string> recipients = new List<string>();
				        for (int i = 0; i < count; i++)
				        {
					        if (Base.friendBox[i] == 1)
					        {
						        recipients.Add(Base.friendId[i]);
					        }
				        }
				        if (recipients.Count != 0)
				        {
					        string[] recipientIds = recipients.ToArray();
         			        FB.AppRequest(message, recipientIds, null, null, null, string.Empty, Base.nameGame, delegate (IAppRequestResult result) 
					        {
								AskCallback(result);
							}); 
				        }
		        }
        void SendAskKeyReguests()
        {
            string message = "I need key for open location, help";
            int count = Base.friendName.Count;
            List<string> recipients = new List<string>();
            for (int i = 0; i < count; i++)
            {
                if (Base.friendBox[i] == 1)
                {
                    recipients.Add(Base.friendId[i]);
                }
            }
            if (recipients.Count != 0)
            {
                string[] recipientIds = recipients.ToArray();
                FB.AppRequest(message, recipientIds, null, null, null, string.Empty, Base.nameGame, delegate (IAppRequestResult result)
                {
                    AskCallback(result);
                });
            }
        }
        void AskCallback(IResult result)
		{
		}
        /// <summary>
        /// Clears the friend and message lists, starts the /me/apprequests query and spawns the
        /// mail menu right away, before the reply. MailResponse then refreshes the spawned menu by
        /// looking it up under the name "fb_m_mail(Clone)", so the mailMenu prefab must be named
        /// "fb_m_mail".
        /// </summary>
        void OpenMail()
		{  
            if (DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData && FB.IsLoggedIn && !delayMenuMail) 
		    {
			    if (Base.isPermissionFriends)
			    {
				    delayMenuMail = true;
				    Base.friendId.Clear();
				    Base.friendName.Clear(); 
				    Base.messageId.Clear();
				    Base.messageType.Clear();
				    Base.messageBox.Clear();
				    string req = "/me/apprequests";
				    FB.API(req, HttpMethod.GET, MailResponse);
				    Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
				    Instantiate(mailMenu, posInv, Quaternion.identity);
				    delayMenuMail = false;
			    }
			    else
			    {
				    OpenPermissionFriendsOff();                        
			    }
			}
			else
			{
				OpenMailOff();
			}
 		}
		/// <summary>
		/// Skips any request whose text matches none of the four phrases. For each kept request, it
		/// appends the sender's id and name, a box of 0, the request id and a type code to five
		/// parallel lists. There is no 50-entry cap here. The if-chain tests the phrases in a fixed
		/// order, so a text containing two phrases gets the first matching type.
		/// </summary>
		void MailResponse(IResult result)
	    { 
			if (Base.isPermissionFriends)
			{
				var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				List<object> data = (List<object>)dictionary["data"];
				if (data.Count > 0)
				{
					for (int i = 0; i < data.Count; i++)
					{
						Dictionary<string, object> row = (Dictionary<string, object>)data[i];
						Dictionary<string, string> fromrow = new Dictionary<string, string>();
						fromrow["id"] = (string)row["id"];
						fromrow["message"] = (string)row["message"];
						if (!System.Text.RegularExpressions.Regex.IsMatch(fromrow["message"], "I need more lives|I give you life|I need key|I give you key")) continue;

						Dictionary<string, object> sender = (Dictionary<string, object>)row["from"];
						Dictionary<string, string> friend = new Dictionary<string, string>();
						friend["id"] = (string)sender["id"];
						friend["name"] = (string)sender["name"];

						Base.friendId.Add((string)sender["id"]);
						Base.friendName.Add((string)sender["name"]);
						Base.messageBox.Add(0);
						Base.messageId.Add((string)row["id"]);

						if (fromrow["message"].Contains("I need more lives")) { Base.messageType.Add(0); }
						else if (fromrow["message"].Contains("I give you life")) { Base.messageType.Add(1); }
						else if (fromrow["message"].Contains("I need key")) { Base.messageType.Add(2); }
						else if (fromrow["message"].Contains("I give you key")) { Base.messageType.Add(3); }
					}
				}
			}
			Base.sendMessageToObject("fb_m_mail(Clone)", "GetListMessages");
	    }
        /// <summary>
        /// When logged out, the mail badge is set to 0. When logged in, the unread count is fetched
        /// only if the connectivity check succeeds.
        /// </summary>
        void CheckMail()
        {		 
			try
			{
                    if (FB.IsLoggedIn) //if auth
                    {
                    GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool IsAppHaveConnectToInternet)
                    {
                        if (IsAppHaveConnectToInternet)
                        {
                            FB.API("/me/apprequests", HttpMethod.GET, checkMailResponse);
                        }
                    }));                        
                    }
                    else
                    {
                        Base.hudMap("top_right").SetCountMail(0);
                    }
			}
			catch
			{
				UnityEngine.Debug.Log("Can't check mail");
			}
        }
        /// <summary>
        /// Shows the count of every pending request, without the phrase filter that MailResponse
        /// applies, so the badge can be higher than the number of rows in the mail menu.
        /// </summary>
        void checkMailResponse(IResult result)
        {
            if (Base.isPermissionFriends)
            {
                var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                List<object> data = (List<object>)dictionary["data"];   
                Base.hudMap("top_right").SetCountMail(data.Count);
            }
        }
		/// <summary>
		/// The first pass handles lives. Each ticked type-0 request adds its sender to the
		/// recipients of a life, and each ticked type-1 request adds one energy. For example, two
		/// ticked gifts and one ticked ask give +2 energy and a single app request.
		/// </summary>
		void SendMessagesReguests()
		{
            List<string> recipients = new List<string>();
            int livescount = 0;
            for (int i = 0; i < Base.messageId.Count; i++)
			{
				if (Base.messageType[i] == 0)
				{
					if (Base.messageBox[i] == 1)
					{
						recipients.Add(Base.friendId[i]);
					}
				}
				else if (Base.messageType[i] == 1)
				{
					if (Base.messageBox[i] == 1)
					{
                        livescount++;
					}
				}
			}
			if (livescount > 0)
			{
                DataController.instance.EnergyController.energy += livescount;                
			}
			if (recipients.Count > 0)
			{
                    GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool response)
                    {
                        if (response)
                        {
                            string message = "I give you life for beat a rounds";
                            string[] recipientIds = recipients.ToArray();
                            FB.AppRequest(message, recipientIds, null, null, null, string.Empty, Base.nameGame, delegate (IAppRequestResult result)
                            {
                            });
                        }
                    }));
			}
			// The second pass handles keys. Ticked type-2 senders receive a key, and ticked type-3
			// sender ids are joined with commas. Every request in messageId, ticked or not, is
			// also deleted through a Graph DELETE on "/" plus its id.
			string keySenderIds=string.Empty;
            recipients.Clear();
			for (int i = 0; i < Base.messageId.Count; i++)
			{
				if (Base.messageType[i] == 2)
				{
					if (Base.messageBox[i] == 1)
					{
						recipients.Add(Base.friendId[i]);
					}
				}
				else if (Base.messageType[i] == 3)
				{
					if (Base.messageBox[i] == 1)
					{
						if (keySenderIds == string.Empty)
						{
							keySenderIds = Base.friendId[i].ToString();
						}
						else
						{
							keySenderIds += "," + Base.friendId[i].ToString();
						}
					}
				}
				string deleteRequest = "/" + Base.messageId[i];
				FB.API(deleteRequest, HttpMethod.DELETE, messagesDeleteCallback);
			}
			if (keySenderIds != string.Empty)
			{
				string[] keySenders = keySenderIds.Split(',');
                // A key sender is applied only if their id is not already in the location's key
                // string and _key1 is "0". That one sender is then written to all three key slots.
                // With senders "s1,s2" and keys "0,0,0", s1 fills every slot and s2 is skipped
                // because _key1 is no longer "0".
                DataController.instance.LocationsController.GetLastUnopenedLocation(delegate (LocationVar LastLocation)
                {
					bool IsKeyAdded = false;
                    if (LastLocation != null)
                    {
						string keys = LastLocation._key1 + "," + LastLocation._key2 + "," + LastLocation._key3;
						for (int i = 0; i < keySenders.Length; i++)
						{
							if (!keys.Contains(keySenders[i]))
							{
								if (LastLocation._key1 == "0")
								{
									LastLocation._key1 = keySenders[i];
									LastLocation._key2 = keySenders[i];
									LastLocation._key3 = keySenders[i];
									IsKeyAdded = true;
								}
							}
						}

					}
					// When a key was added, the location is saved and its map object plays the
					// open animation. The sub-phase is then reset and OpenFirstLevelLocation is
					// pushed onto the phase stack.
					if (IsKeyAdded)
                    {
						DataController.instance.LocationsController.AddOrModify(LastLocation);
						Location SelectedLocation = Base.gameController().GetLocation(LastLocation._numOfLocation);
						SelectedLocation.mapObject.GetComponent<MapLocation>().SetLocationOpenedAnimated();
						Base.SubGamePhase = SubPhases.None;
						Base.PhasesStack.Push(Phases.OpenFirstLevelLocation);
					}
                });
			}
			if (recipients.Count > 0)
			{ 
                    GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate (bool response)
                    {
                        if (response)
                        {
                            string message = "I give you key for open a location";
                            string[] recipientIds = recipients.ToArray();
                            FB.AppRequest(message, recipientIds, null, null, null, string.Empty, Base.nameGame, delegate (IAppRequestResult result)
                            {
                            });
                        }
                    })); 
			}
            // The badge is cleared at once, because every listed request has just been sent for
            // deletion.
            Base.hudMap("top_right").SetCountMail(0);
		}
        void SetEnergyCountCallback(DataResult sdata)
        {
            Base.sendMessageToObject("HudMapEnergy", "InitEnergy");
        }
		void messagesDeleteCallback(IResult result)
		{
		}
		void sendMessagesReguestsCallback(IResult result)
		{
		}

		/// <summary>
		/// Shares a feed post captioned "Level " plus the current round, so round 12 gives "Level
		/// 12". Both URIs are built from the inspector fields on every call.
		/// </summary>
		public void ShareResults()
		{
			FB.FeedShare(string.Empty, new System.Uri(FBfeedLink), Base.nameGame, "Level " + Base.curRound, string.Empty, new System.Uri(FBfeedPicture), string.Empty, feedCallback);
		}
		private void feedCallback(IResult result)
		{
		}
		/// <summary>
		/// Sends a life to each ticked top-list friend and skips the entry that matches the
		/// player's own user id.
		/// </summary>
		void SendTopListLivesReguests()
		{
			List<string> recipients = new List<string>();
	        for (int i = 0; i < Base.topfriendId.Count; i++)
	        {
				if (Base.topfriendBox[i] == 1 && Base.topfriendId[i]!= AccessToken.CurrentAccessToken.UserId.ToString())
		        {
					recipients.Add(Base.topfriendId[i]);
		        }
	        }
			if (recipients.Count > 0)
			{
				string message = "I give you life for beat a rounds";
				string[] recipientIds = recipients.ToArray();
				FB.AppRequest(message, recipientIds, null, null, null, string.Empty, Base.nameGame, delegate (IAppRequestResult result)
				{
				});
			} 
		}
		void SendTopListLivesReguestsCallback(IResult result)
		{ 
		}
        void GetTopLevelsPortraits()
        {
            BuildAvatarsOnMap();
        }
        /// <summary>
        /// Gets a user-id-to-Score map from the social network controller and deletes the existing
        /// portraits. It then spawns one portrait per friend at a fixed off-map point (50, 50, 0),
        /// tagged with the friend's id and best level. ToPlacePortraitsFriends is called once all
        /// portraits are listed. A scene object named "Map" is required.
        /// </summary>
        void BuildAvatarsOnMap()
        {
            Dictionary<string, Score> maxroundOfFriend = DataController.instance.socialNetworkController.GetMaxRoundOfFriend();
            // The keys are copied into a list so that index i reads the key and its Score from the
            // same entry.
            List<string> keys = new List<string>(maxroundOfFriend.Keys);

            Map map = GameObject.Find("Map").GetComponent<Map>();
            map.DeletePortraits();
            for (int i = 0; i < maxroundOfFriend.Count; i++)
            {
                Vector3 posFriend = new Vector3(50, 50, 0);
                GameObject portrait = Instantiate(topfriendlevel, posFriend, transform.rotation);
                portrait.GetComponent<FBFriendTopLevelPortrait>().idUser = keys[i];
                map.portraits.Add(new Portrait(portrait, maxroundOfFriend[keys[i]].level, false));
            }
            map.ToPlacePortraitsFriends();
        }
		/// <summary>
		/// Joins up to 50 friend ids with commas. TopListLevels starts even when data is empty, in
		/// which case it posts an empty id string.
		/// </summary>
		void TopLevelfriendsResponse(IResult result)
	    { 
		        var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		        List<object> data = (List<object>) dictionary["data"];
				string friends = string.Empty;

                if (data.Count > 0)
		        {
					int limit = data.Count;
					limit = limit > 50 ? 50 : limit;
					for (int i = 0; i < limit; i++)
				    { 
					    Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
						if (friends == string.Empty)
						{
							friends = (string)friend["id"];
						}
						else
						{
							friends += "," + (string)friend["id"];
						}
				    } 
		        }
                StartCoroutine(TopListLevels(friends));
        }
	    /// <summary>
	    /// The server reply is one comma list: ids in the first half and levels in the second.
	    /// "a,b,3,0" gives a at level 3, while b is dropped for level 0. With an odd count, such as
	    /// 5, only two pairs are read and the last value is ignored.
	    /// </summary>
	    IEnumerator TopListLevels(string friends)
	    {
		    Base.topfriendLevelId.Clear();
		    Base.topfriendLevel.Clear();
		    WWWForm form = new WWWForm();
		    form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
		    form.AddField("FRIENDS", friends);
		    WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "GetMaxRoundOfFriends.php", form);
		    yield return connect;	


		    string resp = Base.respDeserialize(connect);
		    string[] topfriends = resp.Split(',');
		    int count = topfriends.Length;
		    for (int i = 0; i < count/2; i++)
		    {
			    string uid = topfriends[i];
			    string lev = topfriends[i+count/2];
			    if (int.Parse(lev)>0)
			    {
				    Base.topfriendLevelId.Add(uid);
				    Base.topfriendLevel.Add(lev);
			    }
		    }
			Map map = GameObject.Find("Map").GetComponent<Map>();
			map.DeletePortraits();
			int level = 0;
            for (int i = 0; i < Base.topfriendLevelId.Count; i++)
		    {
                level = int.Parse(Base.topfriendLevel[i]);
                // Converts a friend's level into a map position. Level 1 stays 1, a level whose
                // next round would pass the round count is capped at that count, and any other
                // level moves up one. With 100 rounds: 3 becomes 4, 99 becomes 100, 100 stays 100.
                level = level + 1 > gamecontroller.rounds.Length ? gamecontroller.rounds.Length : level == 1 ? 1 : level + 1;
                // A friend left on round 1 is moved to round 2 when the player already has a score
                // above zero on round 1.
                if (level == 1 && DataController.instance.ScoresController.GetScore(1) > 0) { level++; }

                bool mine = false;
			    if (Base.topfriendLevelId[i]==AccessToken.CurrentAccessToken.UserId)
			    {mine = true;}

			    // The player's own entry gets no portrait. Unlike BuildAvatarsOnMap, these
			    // portraits do not get an idUser.
			    if (!mine)
			    {
				    Vector3 posFriend = new Vector3(50, 50, 0);
				    GameObject portrait = Instantiate(topfriendlevel, posFriend, transform.rotation);
				    map.portraits.Add( new Portrait(portrait, level, mine));
			    }
		    }
			map.ToPlacePortraitsFriends();
	    }
	    /// <summary>
	    /// Requires login, a completed InternetAndLocalData sync and a free guard. Without friends
	    /// permission the permission prompt appears; if any other check fails, the off menu
	    /// appears.
	    /// </summary>
	    void OpenSendLives()
	    {
            if (FB.IsLoggedIn && DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData && !delayMenuSendLives)
		    {
			    if (Base.isPermissionFriends)
			    {
				    delayMenuSendLives = true;
				    Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
				    Instantiate(sendMenu, posInv, Quaternion.identity);
				    delayMenuSendLives = false;
			    }
			    else
			    {
				    OpenPermissionFriendsOff();                        
			    }
			}
			else
			{
				OpenSendLivesOff();
			}
	    }
	    /// <summary>
	    /// Appends up to 50 friends, with an empty photo entry each to keep the lists aligned, then
	    /// opens the send menu whether or not friends permission is present.
	    /// </summary>
	    void SendLivesResponse(IResult result)
	    { 
			if (Base.isPermissionFriends)
			{
		        var dictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		        List<object> data = (List<object>) dictionary["data"];
				if (data.Count > 0)
		        {  
					int limit = data.Count;
					limit = limit > 50 ? 50 : limit;
					for (int i = 0; i < limit; i++)
				    { 
					    Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
					    Dictionary<string, string> listFriends = new Dictionary<string, string>();
					    listFriends["id"] = (string)friend["id"];
				        listFriends["name"] = (string)friend["name"];

					    Base.friendId.Add((string)friend["id"]);
					    Base.friendName.Add((string)friend["name"]);
					    Base.friendPhoto.Add(string.Empty);
					    Base.friendBox.Add(0);
				    }
		        }
			}
		        Vector3 posInv = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		        Instantiate(sendMenu, posInv, Quaternion.identity);
		        delayMenuSendLives = false;
	        }
		void SendLivesReguests()
		     {     
				    string message= "I give you life for beat a rounds"; 
					int count = Base.friendName.Count;
					List<string> recipients = new List<string>();
			        for (int i = 0; i < count; i++)
			        {
				        if (Base.friendBox[i] == 1)
				        {
					        recipients.Add(Base.friendId[i]);
				        }
			        }
			        if (recipients.Count != 0)
			        {
				        string[] recipientIds = recipients.ToArray();
         			    FB.AppRequest(message, recipientIds, null, null, null, string.Empty, Base.nameGame, delegate (IAppRequestResult result) 
				        {
				        });
			        }
		        }

		void sendLivesCallback(IResult result)
		{
		}

        #region User Score Synchro
        /// <summary>
        /// Has an empty body, although LoginCallback calls it after every successful login.
        /// </summary>
        public void ScoresFBSynchro()
        {
        }
        #endregion

        #region Get Troubleshooting Parameters
        private void GetAdditionalParameters()
        {
        }
        #endregion

        #region OnRotate event
        /// <summary>
        /// Raises OnRotate and then OnRotateSecond, each only if it has subscribers. Start calls
        /// this directly, and Update calls it half a second after a rotation event.
        /// </summary>
        private void SetOrientScreen()
        {
			if (OnRotate != null)
			{
				OnRotate();
			}
			if(OnRotateSecond!=null)
			{
				OnRotateSecond();
			}
        }
        /// <summary>
        /// Raises only the second rotate event, for listeners that must not receive OnRotate again.
        /// </summary>
        private void OnRotateSecondEvent()
        {
            if (OnRotateSecond != null)
            {
                OnRotateSecond();
            }
        }
        #endregion
 
	    #region Open Menu
	    /// <summary>
	    /// Each opener below instantiates its prefab at x 0 and the main camera's y. The z values
	    /// differ per menu and decide which overlays sit nearer the camera.
	    /// </summary>
	    void OpenEnergyPlus()
	    {
		    Vector3 posEnerg = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(energyMenu, posEnerg, Quaternion.identity); 
	    }
	    void OpenEnergyAdded()
	    {
		    Vector3 posEnerg = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(energyAddedMenu, posEnerg, Quaternion.identity); 
	    }
	    void OpenStore()
	    {
		    Vector3 posStore = new Vector3(0.0f, Camera.main.transform.position.y, -5.0f);
		    Instantiate(storeMenu, posStore, Quaternion.identity); 
	    }
	    void OpenSettings()
	    {
		    Vector3 posSet = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(settingsMenu, posSet, Quaternion.identity); 
	    }
	    void OpenAskLifes()
	    {
		    Vector3 posAskLife = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(askMenu, posAskLife, Quaternion.identity); 
	    }
	    /// <summary>
	    /// Spawns the level-details menu only when no object tagged "menu_level_details" exists, so
	    /// repeated calls cannot stack copies.
	    /// </summary>
	    void OpenLevelDetails()
	    {
		    GameObject ldmenu = GameObject.FindGameObjectWithTag("menu_level_details");
		    if (ldmenu == null)
		    {
			    Vector3 posLevelDet = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
			    Instantiate(levelDetailsMenu, posLevelDet, Quaternion.identity); 
		    }
	    }
	    void OpenPause()
	    {
		    Vector3 posPause = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(pauseMenu, posPause, Quaternion.identity); 
	    }
	    void OpenComplete()
	    {
		    Vector3 posCompl = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(completeMenu, posCompl, Quaternion.identity); 
	    }
	    void OpenFailed()
	    {
		    Vector3 posFail = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(failedMenu, posFail, Quaternion.identity); 
	    }
	    void OpenExit()
	    {
		    Vector3 posExit = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(exitMenu, posExit, Quaternion.identity); 
	    }
	    void OpenOutOfMoves()
	    {
		    Vector3 posOOM = new Vector3(0.0f, Camera.main.transform.position.y, -3.0f);
		    Instantiate(outofmovesMenu, posOOM, Quaternion.identity); 
	    }
	    /// <summary>
	    /// Booster menus 1 to 8 map to boosterMenu indexes 0 to 7.
	    /// </summary>
	    void OpenBooster1()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[0], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster2()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[1], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster3()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[2], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster4()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[3], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster5()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[4], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster6()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[5], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster7()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[6], posBooster, Quaternion.identity); 
	    }
	    void OpenBooster8()
	    {
		    Vector3 posBooster = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
		    Instantiate(boosterMenu[7], posBooster, Quaternion.identity); 
	    }
	    void OpenCatWin()
	    {
		    Vector3 posCatWin = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
		    Instantiate(catwin, posCatWin, Quaternion.identity); 
	    }
		void OpenInviteFriendsOff()
	    {
		    Vector3 posInvOff = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
		    Instantiate(inviteMenuOff, posInvOff, Quaternion.identity); 
	    }
		void OpenSendLivesOff()
		{
			Vector3 posInvOff = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
			Instantiate(sendMenuOff, posInvOff, Quaternion.identity); 
		}
		void OpenMailOff()
		{
			Vector3 posInvOff = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
			Instantiate(mailMenuOff, posInvOff, Quaternion.identity); 
		}
        void OpenMenuDoubleCoins()
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
            Instantiate(MenuDoubleRewardObj, posMenu, Quaternion.identity);
        }
        void OpenMenuNoVideoAdsAvalible()
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
            Instantiate(MenuNoVideoAdsAvalible, posMenu, Quaternion.identity);
        }
		void OpenPermissionFriendsOff()
		{
			Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
			Instantiate(permissionFriendsMenu, posMenu, Quaternion.identity);
		}
		void OpenRateUs()
		{
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
			Instantiate(rateusMenu, posMenu, Quaternion.identity);
		}
	  	void OpenLocation()
		{
			Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
			Instantiate(locationMenu, posMenu, Quaternion.identity);
		}
        /// <summary>
        /// Returns the spawned instance so the caller can configure it. SendInviteReguests, for
        /// example, sets the coin amount on the earned-coins menu it gets back.
        /// </summary>
        public GameObject OpenMenu(GameObject prefab)
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
            return Instantiate(prefab, posMenu, Quaternion.identity);
        }
		/// <summary>
		/// Keeps the prefab's own z instead of a fixed depth, so the prefab itself decides its
		/// layering.
		/// </summary>
		public GameObject OpenMenuAtHisPositionZ(GameObject prefab)
		{
			Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, prefab.transform.position.z);
			return Instantiate(prefab, posMenu, Quaternion.identity);
		}
        /// <summary>
        /// number is 1-based: 1 opens chestBoosterMenu[0]. A value of 0, or one above the array
        /// length, is out of range.
        /// </summary>
        public void OpenChestBooster(int number)
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -2.0f);
            Instantiate(chestBoosterMenu[number - 1], posMenu, Quaternion.identity);
        }
        void OpenBoosterLev1()
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
            Instantiate(boosterLevMenu[0], posMenu, Quaternion.identity);
        }
        void OpenBoosterLev2()
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
            Instantiate(boosterLevMenu[1], posMenu, Quaternion.identity);
        }
        void OpenBoosterLev3()
        {
            Vector3 posMenu = new Vector3(0.0f, Camera.main.transform.position.y, -4.0f);
            Instantiate(boosterLevMenu[2], posMenu, Quaternion.identity);
        }
 		#endregion

		#region Engagements
		private void CreateEngagements()
		{
		}
		#endregion 

		#region Web Environment
		private void createWebEnvironment() 
		{
		}
		#endregion
}
