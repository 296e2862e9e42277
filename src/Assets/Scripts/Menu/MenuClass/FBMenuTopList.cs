/*
 * Draws a four-slot friends strip with connect, invite and share buttons. BuildFriendLine runs
 * from Start and again on each DataController.OnSyncFinished while enabled, but it acts only when
 * data is synced with the internet and the user is logged in. It collects friends who played
 * Base.curRound, then the player if they passed it, then invitable users, then fake friends, until
 * four are listed, and places a score row or an invite row for each. friendsResponse and topList
 * form a second path: they parse a friend list response, post it to topList.php, and lay out rows
 * from the comma-separated reply, padding with random invite rows picked by RefreshNums.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public class FBMenuTopList : MonoBehaviour
{
	public bool listOn;

	public GameObject friendTopRow;
	public GameObject friendTopRowInvite;

	private User thisUser;
	private FBFriendTopRow rowscript;
	private List<User> _usersToLevDetails = new List<User>();
	private List<User> _usersToInvite = new List<User>();
	private List<User> _usersToSendLives = new List<User>();
	private List<int> Nums = new List<int>();
	private ButtonClass Buttons = new ButtonClass();


	private void OnEnable()
	{
		DataController.instance.OnSyncFinished += BuildFriendLine;
	}

	private void OnDisable()
	{
		DataController.instance.OnSyncFinished -= BuildFriendLine;
	}

	void Start()
	{
		// Connect asks for permissions again when already logged in, and starts login otherwise.
		Buttons.Button(Base.getChildObjectByName(gameObject, "b_connect"), delegate
		{
			if(Facebook.Unity.FB.IsLoggedIn)
			{
				Base.sendMessageToObject("InterfaceController", "CallFBReAskPermissions");
			}
			else
			{
				Base.sendMessageToObject("InterfaceController", "CallFBLogin");
			}
		}, true, false, TouchButtonTrigger.EndedByCollider);

		Buttons.Button(Base.getChildObjectByName(gameObject, "b_invite"), delegate
		{
			Base.sendMessageToObject("InterfaceController", "OpenInviteFriends");
		}, true, false, TouchButtonTrigger.EndedByCollider);

		Buttons.Button(Base.getChildObjectByName(gameObject, "b_share"), delegate
		{
			// Sharing works only in the MenuComplete phase.
			if(Base.GamePhase == Phases.MenuComplete)
				Base.sendMessageToObject("InterfaceController", "ShareResults");
		}, true, false, TouchButtonTrigger.EndedByCollider);

		// Start builds the strip at once if sync has already finished; otherwise the
		// OnSyncFinished subscription builds it later.
		if (DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData 
			&& Facebook.Unity.FB.IsLoggedIn)
		{
			BuildFriendLine();
		}
	}

	public void BuildFriendLine()
	{
		if (DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData 
			&& Facebook.Unity.FB.IsLoggedIn)
		{
			List<User> users = DataController.instance.socialNetworkController.GetInAppUserByRound(Base.curRound);

			if (users != null && users.Count > 0)
			{
				for (int i = 0; i < users.Count; i++)
				{
					_usersToLevDetails.Add(users[i]);
				}
			}

			// The player is added only when fewer than four users are listed and they passed this
			// round, so thisUser stays null otherwise.
			if (_usersToLevDetails.Count < 4 && 
				DataController.instance.socialNetworkController.IsThisPlayerPassedRound(Base.curRound))
			{
				thisUser = DataController.instance.socialNetworkController.GetPlayerData();
				_usersToLevDetails.Add(thisUser);
			}

			if (_usersToLevDetails.Count > 0)
			{
				// The sorted list replaces the field, so slot order follows BubbleSortByRound for
				// Base.curRound.
				_usersToLevDetails = DataController.instance.socialNetworkController
					.BubbleSortByRound(_usersToLevDetails, Base.curRound);
			}

			// Padding example: with one friend and the player, 2 invitable users are requested; a
			// null result counts as none, and fake friends fill whatever is still missing.
			if (_usersToLevDetails.Count < 4)
			{
				List<User> result = new List<User>(DataController.instance.socialNetworkController
					.GetRandomInvitableUsers(4 - _usersToLevDetails.Count) ?? new List<User>());
				
				for (int i = 0; i < result.Count; i++)
				{
					_usersToLevDetails.Add(result[i]);
				}
			}

			if (_usersToLevDetails.Count < 4)
			{
				List<User> result = DataController.instance.socialNetworkController
					.GetRandomFakeFriends(4 - _usersToLevDetails.Count);

				for (int i = 0; i < result.Count; i++)
				{
					_usersToLevDetails.Add(result[i]);
				}
			}

			string strDebugMessage = string.Empty;
			strDebugMessage += "Debug friends list:\n";
			strDebugMessage += "_usersToLevDetails.Count = " + _usersToLevDetails.Count + "\n";
			for (int i = 0; i < _usersToLevDetails.Count; i++)
			{
				strDebugMessage += "_usersToLevDetails[ " + i + " ]:\n";
				strDebugMessage += _usersToLevDetails[i].ToString() + "\n";
			}
			Debug.Log(strDebugMessage);
			
			// Slots start 3 scaled units left of centre and 0.3 below it, and each placed row
			// moves the next one 2 units right, giving x offsets of -3, -1, +1 and +3.
			float startPlace_x = gameObject.transform.position.x - 3.0f * gameObject.transform.lossyScale.x;
			float startPlace_y = gameObject.transform.position.y - 0.3f * gameObject.transform.lossyScale.y;
			float z = gameObject.transform.position.z - 0.1f;

			// Four indices are always visited; an index past the end of the list throws, the catch
			// logs a warning, and that slot is left empty.
			for (int i = 0; i < 4; i++)
			{
				try
				{
					// Friends who played the round, and the player, get a score row; every other
					// entry, invitable or fake, gets an invite row.
					if (users.Contains(_usersToLevDetails[i]) || _usersToLevDetails[i] == thisUser)
					{
						Vector3 place = new Vector3(startPlace_x, startPlace_y, z);
						GameObject row = Instantiate(friendTopRow, place, base.transform.rotation);
						FBFriendTopRow topRowScript = row.GetComponent<FBFriendTopRow>();

						if (_usersToLevDetails[i] != thisUser)
						{
							topRowScript.isFriendInstalledAPP = true;
						}

						topRowScript.userInfo = _usersToLevDetails[i];
						topRowScript.numRow = i;
						// The score shown is the entry whose level equals Base.curRound; if
						// several match, the last one wins, and if none match, the row keeps its
						// default score.
						for (int j = 0; j < _usersToLevDetails[i].scoreList.Count; j++)
						{
							if (_usersToLevDetails[i].scoreList[j].level == Base.curRound)
							{
								topRowScript.score = _usersToLevDetails[i].scoreList[j].score;
							}
						}

						if (_usersToLevDetails[i] == thisUser)
						{
							topRowScript.SetAsMe();
						}

						row.transform.localScale = gameObject.transform.lossyScale;
						row.transform.parent = gameObject.transform;
						startPlace_x += 2.0f*gameObject.transform.lossyScale.x;
					}
					else
					{
						Vector3 place = new Vector3(startPlace_x, startPlace_y, z);
						GameObject rowInvite = Instantiate(friendTopRowInvite, place, transform.rotation);
						FBFriendTopRowInvite rowInviteScript = rowInvite.GetComponent<FBFriendTopRowInvite>();
						rowInviteScript.userInfo = _usersToLevDetails[i];

						if (_usersToLevDetails[i] == thisUser)
						{
							rowInviteScript.SetAsMe();
						}

						rowInvite.transform.localScale = gameObject.transform.lossyScale;
						rowInvite.transform.parent = gameObject.transform;
						startPlace_x += 2.0f * gameObject.transform.lossyScale.x;
					}
				}
				catch
				{
					Debug.LogWarning("Cannot instantiate<1>");
				}
			}
		}
	}
	
	void friendsResponse(Facebook.Unity.IResult result)
	{
		// Expects the raw JSON to hold a "data" array of objects with "id" and "name"; these are
		// appended to Base.friendId and Base.friendName, and the ids are joined with commas for
		// topList.
		var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		List<object> listFriends = (List<object>)dict["data"];
		string friends = string.Empty;

		if(listFriends.Count > 0)
		{
			for(int i = 0; i < listFriends.Count; i++)
			{
				Dictionary<string, object> listdict = (Dictionary<string, object>)listFriends[i];

				Base.friendId.Add((string)listdict["id"]);
				Base.friendName.Add((string)listdict["name"]);

				if(friends == string.Empty) friends = (string)listdict["id"];
				else friends = friends + "," + (string)listdict["id"];
			}

			try
			{
				StartCoroutine(topList(friends));
			}
			catch{}
		}
	}

	/// <summary>
	/// Returns the stored name of the last matching id, "me" for the current user's own id, and an
	/// empty string for an unknown id.
	/// </summary>
	string getName(string id)
	{
		string name = string.Empty;
		
		for(int i = 0; i < Base.friendId.Count; i++)
		{
			if (Base.friendId[i] == id)
			{
				name = Base.friendName[i];
			}
		}
		if(id == Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()) name = "me";
		
		return name;
	}

	IEnumerator topList(string friends)
	{
		WWWForm form = new WWWForm();
		form.AddField("Round", Base.curRound.ToString());
		// The player's own id is appended so the server reply can include them too.
		form.AddField("Friends", friends + "," + Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString());

		WWW connect = new WWW(DataController.instance.PHPFolderOnServer + "topList.php", form);
		
		yield return connect;

		string resp = connect.text;
		// The reply is read as all ids followed by all scores: "a,b,10,20" gives a count of 4, so
		// a pairs with 10 and b with 20.
		string[] topfriends = resp.Split(',');

		int count = topfriends.Length;

		float startPlace_x = gameObject.transform.position.x - 3.0f * gameObject.transform.lossyScale.x;
		float startPlace_y = gameObject.transform.position.y - 0.3f * gameObject.transform.lossyScale.y;
		float z = gameObject.transform.position.z - 0.1f;
		
		for(int i = 0; i < count/2; i++)
		{
			string id = topfriends[i];
			string score = topfriends[i + (count/2)];
			string name = getName(id);
			
			// Only non-zero scores enter the top lists, but topfriendBox gets an entry for every
			// id, with 1 marking the current user.
			if(score != "0")
			{
				Base.topfriendId.Add(id);
				Base.topfriendName.Add(name);
				Base.topfriendScore.Add(score);
			}
			
			if(id == Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()) Base.topfriendBox.Add(1);
			else Base.topfriendBox.Add(0);
		}

		// One score row is placed per returned id, using the same x steps as BuildFriendLine.
		for(int i = 0; i < count/2; i++)
		{
			Vector3 place = new Vector3(startPlace_x, startPlace_y, z);
			GameObject row = Instantiate(friendTopRow, place, base.transform.rotation);
			rowscript = row.GetComponent<FBFriendTopRow>();
			
			rowscript.numRow = i;
			
			row.transform.localScale = gameObject.transform.lossyScale;
			row.transform.parent = gameObject.transform;
			startPlace_x += 2.0f*gameObject.transform.lossyScale.x;
		}

		// The remaining slots up to four get invite rows for random entries of
		// Base.InviteFriendId, whose indices RefreshNums appends to Nums.
		int countrow = 4 - (count/2);
		List<string> ids = Base.InviteFriendId;

		if(RefreshNums(countrow, 0, ids.Count))
		{
			for (int i = 0; i < countrow; i++)
			{
				int num = Nums[i];
				if(ids.Count > 0)
				{
					Vector3 place = new Vector3(startPlace_x, startPlace_y, z);
					GameObject row = Instantiate(friendTopRowInvite, place, transform.rotation);
					FBFriendTopRowInvite rowInviteScript = row.GetComponent<FBFriendTopRowInvite>();
					rowInviteScript.numRow = GetInviteFriendIndex(ids[num]);

					row.transform.localScale = gameObject.transform.lossyScale;
					row.transform.parent = gameObject.transform;

					startPlace_x += 2.0f * gameObject.transform.lossyScale.x;
				}
			}
		}
		
		// Nums is shared and RefreshNums only appends to it, so it is cleared after each use.
		Nums.Clear();
	}
	
	/// <summary>
	/// When the range holds at least countrow values, it draws distinct indices in [RangeMin,
	/// RangeMax) by retrying until each new one is unused; otherwise it draws countrow values that
	/// may repeat. A countrow of 0 or less adds nothing, and the result is true in every case.
	/// </summary>
	bool RefreshNums(int countrow, int RangeMin, int RangeMax)
	{
		if(RangeMax >= countrow && countrow > 0)
		{
			for(int k = 0; k < countrow; k++)
			{
				for(int i = UnityEngine.Random.Range(RangeMin, RangeMax); Nums.Count <= k; i = UnityEngine.Random.Range(RangeMin, RangeMax))
				{
					if(!Nums.Contains(i))
					{
						Nums.Add(i);
					}
				}
			}
		}
		else if(RangeMax < countrow && countrow > 0)
		{
			for(int i = 0; i < countrow; i++)
			{
				Nums.Add(UnityEngine.Random.Range(RangeMin, RangeMax));
			}
		}
		
		return true;
	}

	/// <summary>
	/// Returns the position of iduser in Base.InviteFriendId, or 0 when the id is absent, so a
	/// missing id maps to the first entry.
	/// </summary>
	int GetInviteFriendIndex(string iduser)
	{
		for(int i = 0; i < Base.InviteFriendId.Count; i++)
		{
			if(Base.InviteFriendId[i] == iduser) return i;
		}
		return 0;
	}
}
