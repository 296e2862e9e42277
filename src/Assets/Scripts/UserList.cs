/*
 * Keeps the player's Facebook profile and two friend sets, in-app friends and invitable friends.
 * Each set is a dictionary keyed by user id, with a serialized list mirror that UpdateUserData
 * keeps in step. When the component is enabled, SyncWithSocialNetwork is attached to
 * DataController.OnSync; if logged in and online, it starts three independent chains that fetch
 * profile or friends, per-user level scores from the game server and avatars. Each chain sets its
 * own flag in DataController.instance.WhoIsSynchronized when it finishes. Other code reads friends
 * by id or index, draws random subsets, ranks them by round and sends Facebook app requests to
 * users whose Box is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;

#region UserList Class
[Serializable]
public class UserList : MonoBehaviour
{
    [SerializeField]
    private SocialNetwork _socialNetworkToUse;

    [HideInInspector]
    public User thisUser;

    /// <summary>
    /// Serialized copy of thisUser, rebuilt each time thisUser is replaced in FillInfoAboutMe or
    /// UpdateUserData.
    /// </summary>
    [SerializeField]
    private UserSerialized _thisUser;

    /// <summary>
    /// True while SyncWithSocialNetwork is attached to DataController.OnSync; checked so that
    /// repeated enables add the handler only once.
    /// </summary>
    [SerializeField]
    private bool IsSubscribeToAnySocialNetwork;

    /// <summary>
    /// In-app friends keyed by Facebook user id; lookups, random draws and score loading work on
    /// this dictionary.
    /// </summary>
    [HideInInspector]
    private Dictionary<string, User> _FriendsInAppDict = new Dictionary<string, User>();

    [HideInInspector]
    private Dictionary<string, User> _FriendsInvitableDict = new Dictionary<string, User>();

    /// <summary>
    /// UserSerialized mirror of _FriendsInAppDict; UpdateUserData replaces the matching entry so
    /// the two stay in step, and the invitable pair below works the same way.
    /// </summary>
    [SerializeField]
    private List<UserSerialized> _FriendsInAppList = new List<UserSerialized>();

    [SerializeField]
    private List<UserSerialized> _FriendsInviteableList = new List<UserSerialized>();

    /// <summary>
    /// Filled through serialization; GetFakeFriendsList returns this same list, so changes made by
    /// callers affect it directly.
    /// </summary>
    [SerializeField]
    private List<User> _fakeFriends = new List<User>();

    [SerializeField]
    [Range(0, 5)]
    private float _secBetwenAvatarLoad = 3f;

    #region AwakeOnDestroyEnableDisable
    /// <summary>
    /// Only Facebook has a handler; any other enum value just logs a warning.
    /// </summary>
    private void OnEnable()
    {
        switch (_socialNetworkToUse)
        {
            case SocialNetwork.Facebook:
                {
                    SubscribeToFBlogin();
                    break;
                }
            default:
                {
                    Debug.LogWarning("<SocialNetworkController>:\n" + " Can't sync with social network, because this social network(" + _socialNetworkToUse.ToString() + ") is not provided");
                    break;
                }
        }
    }
    /// <summary>
    /// Mirrors OnEnable so that a disabled component stops reacting to DataController.OnSync.
    /// </summary>
    private void OnDisable()
    {
        switch (_socialNetworkToUse)
        {
            case SocialNetwork.Facebook:
                {
                    UnsubscribeToFBlogin();
                    break;
                }
            default:
                {
                    Debug.LogWarning("<SocialNetworkController>:\n" + " Can't sync with social network, because this social network(" + _socialNetworkToUse.ToString() + ") is not provided");
                    break;
                }
        }
    }
    #endregion

    #region Subscribe/Unsubscribe_To_FB_Login
    private void SubscribeToFBlogin()
    {
        if (!IsSubscribeToAnySocialNetwork)
        {
            DataController.OnSync += SyncWithSocialNetwork;
            IsSubscribeToAnySocialNetwork = true;
        }
    }
    /// <summary>
    /// Clearing the flag lets the next OnEnable subscribe again.
    /// </summary>
    private void UnsubscribeToFBlogin()
    {
        if (IsSubscribeToAnySocialNetwork)
        {
            DataController.OnSync -= SyncWithSocialNetwork;
            IsSubscribeToAnySocialNetwork = false;
        }
    }
    #endregion

    #region FillMyData

    /// <summary>
    /// thisUser with ID and Name from FB
    /// </summary>
    private void FillInfoAboutMe(Action<bool> isSync)
    {
        // The id comes from the current access token and the name from the Graph /me reply; any
        // exception while parsing or building the user, such as a missing name key, reports false
        // instead of escaping the callback.
        FB.API("/me", Facebook.Unity.HttpMethod.GET, result =>
        {
            try
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

                thisUser = new User(AccessToken.CurrentAccessToken.UserId, dict["name"].ToString(), false, false);

                _thisUser = new UserSerialized(thisUser);

                isSync.Invoke(true);
            }
            catch
            {
                isSync.Invoke(false);
            }
        });
    }


    /// <summary>
    /// Returns thisUser as it is, which stays null until FillInfoAboutMe has succeeded.
    /// </summary>
    public User GetPlayerData()
    {
        if (thisUser != null)
        {
            return thisUser;
        }
        else
        {
            return null;
        }
    }
    public bool IsThisPlayerPassedRound(int round)
    {
        // Needs the player to be loaded first: with thisUser null, reading scoreList throws.
        User user = GetPlayerData();

        for (int i = 0; i < user.scoreList.Count; i++)
        {
            // Entries are matched by their level field, not by position, and a score of zero does
            // not count as passed.
            if (user.scoreList[i].level == round && user.scoreList[i].score != 0)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region FillFBAppFriends

    public bool IsAnyFriendCashed()
    {
        // Looks at the serialized mirrors rather than the dictionaries.
        return _FriendsInviteableList.Count > 0 || _FriendsInAppList.Count > 0;
    }
    private void FillMainList(Action<bool> isFilled)
    {
        // isFilled receives true whether or not friends came back; if the reply has no data array,
        // the cast throws and isFilled is not called at all.
        FB.API("/me/friends", Facebook.Unity.HttpMethod.GET, result =>
        {
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            List<object> dataInDict = (List<object>)dict["data"];

            if (dataInDict.Count != 0)
            {
                int limit = dataInDict.Count;
                // Only the first 50 entries are used, e.g. 120 friends gives limit 50 and 12 gives
                // 12.
                limit = limit > 50 ? 50 : limit;
                for (int i = 0; i < limit; i++)
                {
                    var dictItemFriends = (Dictionary<string, object>)dataInDict[i];
                    Dictionary<string, string> detailsFriends = new Dictionary<string, string>();
                    detailsFriends["id"] = (string)dictItemFriends["id"];
                    detailsFriends["name"] = (string)dictItemFriends["name"];

                    string userId = (string)dictItemFriends["id"];

                    User userToAdd = new User(userId, detailsFriends["name"], false, false);

                    if (!_FriendsInAppList.Contains(new UserSerialized(userToAdd)))
                    {
                        _FriendsInAppList.Add(new UserSerialized(userToAdd));
                    }


                    // The id check keeps a friend already stored by an earlier sync from being
                    // added twice.
                    if (!_FriendsInAppDict.ContainsKey(userId))
                    {
                        
                        _FriendsInAppDict.Add(userId, userToAdd);
                    }
                }

                isFilled.Invoke(true);
            }
            else
            {
                isFilled.Invoke(true);
            }

        });
    }

    public int CountInAppFriends()
    {
        return _FriendsInAppDict.Count;
    }
    /// <summary>
    /// The index is a position in the dictionary's key enumeration, and values past the end are
    /// clamped to the last key: 7 with 5 friends returns the fifth id. An empty dictionary gives
    /// index -1, and the list indexer throws.
    /// </summary>
    public string GetIDInAppFriend(int numInDict)
    {
        List<string> tempList = new List<string>(_FriendsInAppDict.Keys);
        return tempList[(numInDict < tempList.Count ? numInDict : tempList.Count - 1)];
    }
    public User GetInAppUserByID(string ID)
    {
        if (_FriendsInAppDict.ContainsKey(ID))
        {
            return _FriendsInAppDict[ID];
        }
        return null;
    }

    /// <summary>
    /// for each loaded level this function return max known level completed and total scores for this level
    /// </summary>
    public Dictionary<string, Score> GetMaxRoundOfFriend()
    {
        // Maps each in-app friend id to that friend's highest-level score from GetMaxRoundScore.
        Dictionary<string, Score> returnValue = new Dictionary<string, Score>();
        List<string> IDList = new List<string>(_FriendsInAppDict.Keys);
        for (int i = 0; i < _FriendsInAppDict.Count; i++)
        {
            returnValue.Add(IDList[i], GetMaxRoundScore(_FriendsInAppDict[IDList[i]]));
        }

        return returnValue;
    }
    public Score GetMaxRoundScore(User user)
    {
        // Starts from a fresh Score, so an empty scoreList returns that default object. Otherwise
        // each entry whose level exceeds the current pick replaces it, and on equal levels the
        // earlier entry stays.
        Score returnValue = new Score();
        for (int i = 0; i < user.scoreList.Count; i++)
        {
            if (returnValue == null)
            {
                returnValue = user.scoreList[i];
            }
            else
            {
                if (returnValue.level < user.scoreList[i].level)
                {
                    returnValue = user.scoreList[i];
                }
            }
        }

        return returnValue;
    }
    public List<User> GetInAppUserByRound(int round)
    {
        List<User> returnValue = new List<User>();
        List<string> IDList = new List<string>(_FriendsInAppDict.Keys);
        for (int i = 0; i < IDList.Count; i++)
        {
            // Reads position round - 1 of each scoreList, so round 3 checks scoreList[2]; friends
            // with fewer than round entries are skipped, and only a positive score there adds the
            // friend.
            if (_FriendsInAppDict[IDList[i]].scoreList.Count >= round)
            {
                if (_FriendsInAppDict[IDList[i]].scoreList[round - 1].score > 0)
                {
                    returnValue.Add(_FriendsInAppDict[IDList[i]]);
                }
            }
        }

        return returnValue;
    }

    public void SendLives(List<User> listToSend)
    {
        if (listToSend.Count > 0)
        {
            string title = "I give you life for beat a rounds";

            List<string> recipients = new List<string>();
            for (int i = 0; i < listToSend.Count; i++)
            {
                // Only users with Box set become recipients; if none are set, no request is made,
                // and the empty callback ignores the Facebook result.
                if (listToSend[i].Box)
                {
                    recipients.Add(listToSend[i].idUser);
                }
            }
            if (recipients.Count != 0)
            {
                string[] recipientIds = recipients.ToArray();
                FB.AppRequest(
                    message: title,
                    to: recipientIds,
                    filters: null,
                    excludeIds: null,
                    maxRecipients: null,
                    data: string.Empty,
                    title: Base.nameGame,
                    callback: result => { }
      );
            }
        }

    }

    public void AskLives(List<User> listToSend)
    {
        // Same recipient selection as SendLives, with a message asking for lives instead of giving
        // them.
        if (listToSend.Count > 0)
        {
            string title = "I need more lives for beat a rounds, help";

            List<string> recipients = new List<string>();
            for (int i = 0; i < listToSend.Count; i++)
            {
                if (listToSend[i].Box)
                {
                    recipients.Add(listToSend[i].idUser);
                }
            }
            if (recipients.Count != 0)
            {
                string[] recipientIds = recipients.ToArray();
                FB.AppRequest(
                    message: title,
                    to: recipientIds,
                    filters: null,
                    excludeIds: null,
                    maxRecipients: null,
                    data: string.Empty,
                    title: Base.nameGame,
                    callback: result => { }
      );
            }

        }
    }


    public void SendKeys(List<User> listToSend)
    {
        string title = "I need key for open location, help";

        // There is no early size check here, but an empty list still yields no recipients and so
        // no request.
        int countBoxElements = listToSend.Count;
        List<string> recipients = new List<string>();
        for (int i = 0; i < countBoxElements; i++)
        {
            if (listToSend[i].Box)
            {
                recipients.Add(listToSend[i].idUser);
            }
        }
        if (recipients.Count != 0)
        {
            string[] recipientIds = recipients.ToArray();
            FB.AppRequest(
                message: title,
                to: recipientIds,
                filters: null,
                excludeIds: null,
                maxRecipients: null,
                data: string.Empty,
                title: Base.nameGame,
                callback: result => { }
  );
        }

    }
    public List<User> GetRandomInAppUsers(int howMuch)
    {
        // Clamps howMuch to the range 0 to friend count, e.g. 8 requested from 5 friends gives 5
        // and -2 gives 0, so every iteration below still has an unpicked user to find.
        howMuch = howMuch > _FriendsInAppDict.Count ? _FriendsInAppDict.Count : howMuch;
        howMuch = howMuch < 0 ? 0 : howMuch;
        int counterCopy = howMuch;
        List<User> listToReturn = new List<User>();
        List<string> rootList = new List<string>(_FriendsInAppDict.Keys);
        for (int i = 0; i < howMuch; i++)
        {
            // Draws keys at random and redraws until it hits a user not yet picked, so the result
            // has no duplicates; redraws become more frequent as the result fills up.
            int random = UnityEngine.Random.Range(0, rootList.Count);

            while (true)
            {
                if (!listToReturn.Contains(_FriendsInAppDict[rootList[random]]))
                {
                    listToReturn.Add(_FriendsInAppDict[rootList[random]]);
                    break;
                }
                random = UnityEngine.Random.Range(0, rootList.Count);
            }

            if (counterCopy > rootList.Count)
            {
                rootList.Remove(rootList[random]);
                counterCopy--;
            }
        }

        return listToReturn;
    }
    public List<User> GetRandomInAppUsers()
    {
        List<User> listToReturn = new List<User>();
        List<string> rootList = new List<string>(_FriendsInAppDict.Keys);
        // Each pass takes a random remaining key and removes it, so every in-app friend appears
        // exactly once, in random order.
        while (rootList.Count != 0)
        {
            int random = UnityEngine.Random.Range(0, rootList.Count);
            listToReturn.Add(_FriendsInAppDict[rootList[random]]);
            rootList.Remove(rootList[random]);
        }

        return listToReturn;
    }
    #endregion

    #region FriendsInvitable
    private void FillInviteableFriends()
    {
        // Request friends that can be invited to this game
        FB.API("/me/invitable_friends", Facebook.Unity.HttpMethod.GET, result =>
        {
            List<string> NameList = new List<string>();
            string friendsList = string.Empty;
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            List<object> dataInDict = (List<object>)dict["data"];

            if (dataInDict.Count != 0)
            {
                int limit = dataInDict.Count;
                limit = limit > 50 ? 50 : limit;
                for (int i = 0; i < limit; i++)
                {
                    var dictItemFriends = (Dictionary<string, object>)dataInDict[i];
                    Dictionary<string, string> detailsFriends = new Dictionary<string, string>();
                    detailsFriends["id"] = (string)dictItemFriends["id"];
                    detailsFriends["name"] = (string)dictItemFriends["name"];
                    NameList.Add(Base.GetUnicodeString(detailsFriends["name"]));

                    var dictPicture = (Dictionary<string, object>)dictItemFriends["picture"];
                    var dictData = (Dictionary<string, object>)dictPicture["data"];
                    Dictionary<string, string> url = new Dictionary<string, string>();
                    url["url"] = (string)dictData["url"];

                    string userId = (string)dictItemFriends["id"];

                    if (!_FriendsInvitableDict.ContainsKey(userId))
                    {


                        User userToAdd = new User(userId, detailsFriends["name"], false, false, url["url"]);
                        _FriendsInvitableDict.Add(userId, userToAdd);

                        _FriendsInviteableList.Add(new UserSerialized(userToAdd));
                    }

                    // Builds "name1;name2;..." in reply order, using the stored user's name when
                    // the id was already known, and posts it to CheckInvites.
                    friendsList += (friendsList == string.Empty ? Base.GetUnicodeString(_FriendsInvitableDict[userId].nameUser) : ";" + Base.GetUnicodeString(_FriendsInvitableDict[userId].nameUser));
                }
                // Avatars are requested for every stored invitable friend, not only this batch.
                // The shared counter sets the SocialNetworkInvitableFriends flag once every avatar
                // callback has arrived, e.g. on the fifth of five.
                List<string> tempListToSetAvatar = new List<string>(_FriendsInvitableDict.Keys);
                int counter = 0;


                for (int i = 0; i < tempListToSetAvatar.Count; i++)
                {


                    _FriendsInvitableDict[tempListToSetAvatar[i]].SetAvatar(avatar =>
                    {
                        counter++;
                        if (counter == tempListToSetAvatar.Count)
                        {

                            DataController.instance.WhoIsSynchronized.Set("SocialNetworkInvitableFriends", true);
                        }
                    });
                }

                // Started right after the avatar requests, without waiting for them.
                StartCoroutine(CheckInvites(friendsList));
            }
            else
            {
                // With an empty data array the flag is set at once, since no avatar callbacks will
                // come.
                DataController.instance.WhoIsSynchronized.Set("SocialNetworkInvitableFriends", true);
            }

        });
    }
    private IEnumerator CheckInvites(string friends)
    {
        // Posts the player id and the ';'-joined names. The reply is read as ';'-separated
        // "x:flag" parts, and the i-th part sets friendInvite on the i-th dictionary key:
        // "a:1;b:0" marks the first key invited and the second not.
        WWWForm form = new WWWForm();
        form.AddField("IDU", AccessToken.CurrentAccessToken.UserId);
        form.AddField("FRIENDS", friends);

        WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "CheckInvites.php", form);

        yield return connect;
        if (string.IsNullOrEmpty(connect.error))
        {
            // Any failure, such as a part without ':' or more parts than keys, silently ends the
            // loop and keeps the flags already set.
            try
            {
                string response = Base.respDeserialize(connect);
                string[] tempList = friends.Split(new char[] { ';' });

                string[] listTotal = response.Split(new char[] { ';' });

                for (int i = 0; i < listTotal.Length; i++)
                {
                    List<string> tempName = new List<string>(_FriendsInvitableDict.Keys);
                    string[] temp = listTotal[i].Split(new char[] { ':' });
                    _FriendsInvitableDict[tempName[i]].friendInvite = int.Parse(temp[1]) == 1;
                }
            }
            catch { }
        }
    }

    public int CountInvitableFriends()
    {
        return _FriendsInvitableDict.Count;
    }
    public string GetIDInvitableFriend(int numInDict)
    {
        List<string> listTemp = new List<string>(_FriendsInvitableDict.Keys);
        // Same clamping as GetIDInAppFriend, including the throw on an empty dictionary.
        return listTemp[numInDict < listTemp.Count ? numInDict : listTemp.Count - 1];
    }
    public void SetAvatarInvitableFriend(string ID, Action<Texture2D> avatar)
    {
        // An unknown id is ignored and the callback is not invoked.
        if (_FriendsInvitableDict.ContainsKey(ID))
        {
            _FriendsInvitableDict[ID].SetAvatar(avatar);
        }
    }
    public User GetInvitableUser(string ID)
    {
        if (_FriendsInvitableDict.ContainsKey(ID))
        {
            return _FriendsInvitableDict[ID];
        }
        else
        {
            return null;
        }
    }
    public List<User> GetRandomInvitableUsers(int howMuch)
    {
        // Returns null rather than an empty list when there are no invitable friends. Otherwise it
        // clamps and draws without duplicates like GetRandomInAppUsers, with runner counting only
        // successful picks.
        if (_FriendsInvitableDict.Count != 0)
        {
            howMuch = howMuch > _FriendsInvitableDict.Count ? _FriendsInvitableDict.Count : howMuch;
            howMuch = howMuch < 0 ? 0 : howMuch;
            int counterCopy = howMuch;
            List<User> listToReturn = new List<User>();
            List<string> rootList = new List<string>(_FriendsInvitableDict.Keys);
            int runner = 0;
            while (runner < howMuch)
            {
                int random = UnityEngine.Random.Range(0, rootList.Count);
                if (!listToReturn.Contains(_FriendsInvitableDict[rootList[random]]))
                {
                    listToReturn.Add(_FriendsInvitableDict[rootList[random]]);
                    runner++;
                    if (counterCopy > rootList.Count)
                    {
                        rootList.Remove(rootList[random]);
                        counterCopy--;
                    }
                }
            }
            return listToReturn;
        }
        return null;
    }
    public List<User> GetRandomInvitableUsers()
    {
        List<User> listToReturn = new List<User>();
        // Returns an empty list when there are no invitable friends; otherwise every friend once,
        // in random order.
        if (_FriendsInvitableDict.Count != 0)
        {
            List<string> rootList = new List<string>(_FriendsInvitableDict.Keys);
            while (rootList.Count != 0)
            {
                int random = UnityEngine.Random.Range(0, rootList.Count);
                listToReturn.Add(_FriendsInvitableDict[rootList[random]]);
                rootList.Remove(rootList[random]);
            }
        }
        return listToReturn;
    }

    public int GetCountOfInvitedFriends()
    {
        // Counts friends whose friendInvite was set by CheckInvites or by a successful
        // SendInviteRequests.
        int countInvited = 0;
        List<string> tempIDKey = new List<string>(_FriendsInvitableDict.Keys);
        for (int i = 0; i < _FriendsInvitableDict.Count; i++)
        {
            if (_FriendsInvitableDict[tempIDKey[i]].friendInvite)
            {
                countInvited++;
            }
        }
        return countInvited;
    }
    private List<User> GetInvitableFriendsReadyToInvite()
    {
        // Holds the same User objects as the dictionary, so changes made to them later also show
        // there.
        List<User> readyToInvite = new List<User>();
        List<string> tempIDKey = new List<string>(_FriendsInvitableDict.Keys);
        for (int i = 0; i < tempIDKey.Count; i++)
        {
            if (_FriendsInvitableDict[tempIDKey[i]].Box)
            {
                readyToInvite.Add(_FriendsInvitableDict[tempIDKey[i]]);
            }
        }
        return readyToInvite;
    }
    public void SendInviteRequests(Action<int> coins)
    {
        string friends = string.Empty;
        string title = "Join to " + Base.nameGame + " adventures with me";

        List<User> usersSendTo = GetInvitableFriendsReadyToInvite();

        List<string> recipients = new List<string>();
        int countcoins = 0;
        for (int i = 0; i < usersSendTo.Count; i++)
        {
            recipients.Add(usersSendTo[i].idUser);
            friends += (friends == string.Empty ? Base.GetUnicodeString(usersSendTo[i].nameUser) : ";" + Base.GetUnicodeString(usersSendTo[i].nameUser));

            // Only friends not yet marked as invited earn a coin: three checked friends with one
            // already invited give 2.
            if (!usersSendTo[i].friendInvite)
            {
                countcoins++;
            }
        }
        if (recipients.Count != 0)
        {
            string[] recipientIds = recipients.ToArray();
            FB.AppRequest(
                message: title,
                to: recipientIds,
                filters: null,
                excludeIds: null,
                maxRecipients: null,
                data: string.Empty,
                title: Base.nameGame,


                callback: result =>
                {
                    // The raw result is matched by substring; any cancel or error text gives 0
                    // coins and leaves boxes and invite flags unchanged.
                    if (result.RawResult.Contains("cancelled") ||
                        result.RawResult.Contains("error_code") ||
                        result.RawResult.Contains("canceled") ||
                        result.RawResult.Contains("error"))
                    {
                        coins.Invoke(0);
                    }
                    else
                    {
                        // On success the boxes are cleared first, then each recipient is marked
                        // invited and written back through UpdateUserData, and the names go to
                        // SaveInvites.
                        InvitableFriendsUncheckAllBoxes();
                        for (int i = 0; i < usersSendTo.Count; i++)
                        {
                            usersSendTo[i].friendInvite = true;

                            UpdateUserData(usersSendTo[i]);
                        }
                        StartCoroutine(SaveInvites(friends));

                        if (countcoins > 0)
                        {
                            coins.Invoke(countcoins);
                        }
                        else
                        {
                            coins.Invoke(0);
                        }
                    }
                }
            );
        }
        else
        {
            // With nothing checked, no request is sent and coins gets 0 at once, so coins is
            // invoked exactly once on every path.
            coins.Invoke(0);
        }
    }
    private IEnumerator SaveInvites(string friends)
    {
        WWWForm form = new WWWForm();
        form.AddField("IDU", AccessToken.CurrentAccessToken.UserId);
        form.AddField("FRIENDS", friends);

        // The reply is only logged, and a transport error only logs an error message.
        WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "SaveInvites.php", form);
        yield return connect;
        Debug.Log("SaveInvites\n" + connect.text);

        if (string.IsNullOrEmpty(connect.error))
        {
        }
        else
        {
            Debug.LogError("Something Went Wrong");
        }
    }
    public void InvitableFriendsUncheckAllBoxes()
    {
        // Clears Box on every checked invitable friend and pushes each changed user back to its
        // serialized entry through UpdateUserData.
        List<string> rootList = new List<string>(_FriendsInvitableDict.Keys);
        for (int i = 0; i < rootList.Count; i++)
        {
            if (_FriendsInvitableDict[rootList[i]].Box)
            {
                _FriendsInvitableDict[rootList[i]].Box = false;

                UpdateUserData(_FriendsInvitableDict[rootList[i]]);
            }
        }
    }
    #endregion

    #region FakeFriends

    public List<User> GetFakeFriendsList()
    {
        return _fakeFriends;
    }
    public List<User> GetRandomFakeFriends(int howMuch)
    {
        List<User> listToReturn = new List<User>();
        howMuch = howMuch > _fakeFriends.Count ? _fakeFriends.Count : howMuch;
        howMuch = howMuch < 0 ? 0 : howMuch;
        // Works on a copy and removes each drawn user from it before the next draw, so
        // _fakeFriends itself is never changed; howMuch is clamped to 0 through count.
        List<User> listTemp = new List<User>(_fakeFriends);
        for (int i = 0; i < howMuch; i++)
        {
            int random = UnityEngine.Random.Range(0, listTemp.Count);
            listToReturn.Add(listTemp[random]);
            listTemp.Remove(listTemp[random]);
        }
        return listToReturn;
    }
    #endregion

    #region Base_users

    public void UpdateUserData(User newData)
    {
        // A player match is handled first. Otherwise the invitable store is checked before the
        // in-app store, and the method returns after the first serialized entry it replaces, so a
        // user stored in both sets updates only the invitable one. The warning appears whenever no
        // serialized entry matched, even if a dictionary entry was replaced.
        if (thisUser != null && thisUser.idUser == newData.idUser)
        {
            thisUser = newData;
            _thisUser = new UserSerialized(thisUser);
        }
        else
        {

            if (_FriendsInvitableDict.ContainsKey(newData.idUser))
            {
                _FriendsInvitableDict[newData.idUser] = newData;
                for (int i = 0; i < _FriendsInviteableList.Count; i++)
                {
                    if (_FriendsInviteableList[i]._ID == newData.idUser)
                    {
                        _FriendsInviteableList[i] = new UserSerialized(newData);
                        return;
                    }
                }
            }

            if (_FriendsInAppDict.ContainsKey(newData.idUser))
            {
                _FriendsInAppDict[newData.idUser] = newData;
                for (int i = 0; i < _FriendsInAppList.Count; i++)
                {
                    if (_FriendsInAppList[i]._ID == newData.idUser)
                    {
                        _FriendsInAppList[i] = new UserSerialized(newData);
                        return;
                    }
                }
            }

            Debug.LogWarning("Can't find this user in Users database:\n" + newData.ToString());

        }
    }
    #endregion

    #region Get_information_from_facebook
    private void GetUsersInfoFromFacebook()
    {
        // Runs only when logged in and the connectivity check passes; the three chains below start
        // together and may finish in any order.
        if (FB.IsLoggedIn)
        {
            GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(IsAppHaveConnectToInternet =>
            {
                if (IsAppHaveConnectToInternet)
                {
                    // Profile chain: scores, then avatar, then the SocialNetworkMe flag; if /me
                    // fails, this flag is not set here.
                    FillInfoAboutMe(isSync =>
                    {
                        if (isSync)
                        {
                            StartCoroutine(LoadScoresFromServ(thisUser, SyncUser =>
                            {
                                thisUser.SetAvatar(avatar =>
                                {
                                    DataController.instance.WhoIsSynchronized.Set("SocialNetworkMe", true);
                                });
                            }));
                        }
                    });
                    FillMainList(isFilled =>
                    {
                        if (isFilled)
                        {
                            List<string> tempList = new List<string>(_FriendsInAppDict.Keys);
                            if (tempList.Count != 0)
                            {
                                int counter = 0;
                                for (int i = 0; i < tempList.Count; i++)
                                {
                                    // Copy of i for the closure: the for variable is shared by
                                    // every iteration, so capturing it directly would make each
                                    // callback see its final value.
                                    int index = i;
                                    // The avatar is requested whether or not the score load
                                    // succeeded, because the callback ignores its argument; once
                                    // counter reaches the friend count, SocialNetworkFriendsInApp
                                    // is set.
                                    StartCoroutine(LoadScoresFromServ(_FriendsInAppDict[tempList[i]], SyncUser =>
                                    {
                                        _FriendsInAppDict[tempList[index]].SetAvatar(avatar =>
                                        {
                                            counter++;
                                            if (counter == tempList.Count)
                                            {

                                                DataController.instance.WhoIsSynchronized.Set("SocialNetworkFriendsInApp", true);
                                            }
                                        });
                                    }));
                                }
                            }
                            else
                            {
                                // With no in-app friends, the flag is set immediately.
                                DataController.instance.WhoIsSynchronized.Set("SocialNetworkFriendsInApp", true);
                            }

                        }
                    });
                    // Runs alongside the two chains above and sets its own flag.
                    FillInviteableFriends();
                }
            }));
        }
    }

    /// <summary>
    /// Same parsing as the overload below, without a completion callback.
    /// </summary>
    private IEnumerator LoadScoresFromServ(User user)
    {
        WWWForm form = new WWWForm();
        form.AddField("IDU", user.idUser);
        WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "LevelsScores.php", form);

        yield return connect;
        if (string.IsNullOrEmpty(connect.error))
        {
            var tempValue = connect.text.Split(new char[] { ',' });

            for (int i = 0; i < tempValue.Length; i++)
            {
                Score temp = new Score(i + 1, int.Parse(tempValue[i]));
                if (temp.score != 0)
                {
                    user.scoreList.Add(temp);
                }
            }
            UpdateUserData(user);
        }
        else
        {
            Debug.LogError("Server Error.");
        }
    }
    private IEnumerator LoadScoresFromServ(User user, Action<bool> isLoad)
    {
        WWWForm form = new WWWForm();
        form.AddField("IDU", user.idUser);
        WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "LevelsScores.php", form);

        yield return connect;
        if (string.IsNullOrEmpty(connect.error))
        {
            // The reply is comma-separated scores in level order: value i belongs to level i + 1
            // and zeros are skipped, so "120,0,45" adds Score(1,120) and Score(3,45). Entries are
            // appended to the existing scoreList, and a non-numeric value makes int.Parse throw,
            // ending the coroutine before isLoad is called.
            var tempValue = connect.text.Split(new char[] { ',' });

            for (int i = 0; i < tempValue.Length; i++)
            {
                Score temp = new Score(i + 1, int.Parse(tempValue[i]));
                if (temp.score != 0)
                {
                    user.scoreList.Add(temp);
                }
            }
            UpdateUserData(user);
            isLoad.Invoke(true);
        }
        else
        {
            Debug.LogError("Server Error.");
            isLoad.Invoke(false);
        }
    }
    #endregion

    #region DataController_Events
    /// <summary>
    /// Method for delegete, call when FB login for get user_id(FB.ID), user_name(first_name, last_name)
    /// and friends_list(FB.ID, first_name, last_name).
    /// used for start load statistic information from server.
    /// </summary>
    private void SyncWithSocialNetwork()
    {
        // Reached through DataController.OnSync after OnEnable attached it; only the Facebook case
        // starts any loading.
        switch (_socialNetworkToUse)
        {
            case SocialNetwork.Facebook:
                {
                    GetUsersInfoFromFacebook();
                    break;
                }
            default:
                {
                    Debug.LogWarning("<SocialNetworkController>:\n" + " Can't sync with social network, because this social network(" + _socialNetworkToUse.ToString() + ") is not provided");
                    break;
                }
        }

    }
    #endregion

    public List<User> BubbleSortByRound(List<User> listToSort, int roundNum)
    {
        // Sorts in place by descending score at scoreList[roundNum], a direct index rather than a
        // level, and returns the same list. A pass with no swap stops early: 10,30,20 becomes
        // 30,20,10 in one pass, and the next pass ends the loop.
        for (int i = 0; i < listToSort.Count - 1; i++)
        {
            bool swapped = false;
            for (int j = 0; j < listToSort.Count - i - 1; j++)
            {
                try
                {
                    // A pair where either user has no entry at that index throws, is caught, and
                    // keeps its current order.
                    if (listToSort[j].scoreList[roundNum].score < listToSort[j + 1].scoreList[roundNum].score)
                    {
                        User tmp = listToSort[j];
                        listToSort[j] = listToSort[j + 1];
                        listToSort[j + 1] = tmp;
                        swapped = true;
                    }
                }
                catch
                {
                }

            }
            if (!swapped)
            {
                break;
            }
        }
        return listToSort;
    }
}

#endregion
