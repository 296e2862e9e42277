/*
 * Models one social-network user with an id, name, avatar texture, invite and gift flags and a
 * score list. Setting the id rebuilds the Graph API picture URL. Avatar downloads run as
 * coroutines started on DataController.instance, and the texture is cached in avatarUser. Invites
 * and life gifts go through FB.AppRequest, and a request counts as successful only when its raw
 * result text contains none of the cancel or error words. UserSerialized copies a User's fields
 * into a struct for serialization.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Facebook.Unity;
using System.Linq;
using Facebook.MiniJSON;
[System.Serializable]
public class User
{
		[HideInInspector]
		private string _idUser;
		[SerializeField]
		public string nameUser;
		[SerializeField]
		Texture2D avatarUser;
		[SerializeField]
		public bool Box;
		[SerializeField]
		public bool friendInvite;
		[HideInInspector]
		public string urlAvatarFB =string.Empty;
		[SerializeField]
		public List<Score> scoreList =new List<Score>();
		/// <summary>
		/// Assigning through the idUser property rebuilds urlAvatarFB from the id. A non-null url
		/// then overrides it, and a null listScore_ keeps the empty default list.
		/// </summary>
		public User (string idUser_,string nameUser_ = null, bool box = false,bool friendInvite_ = false,string url = null,List<Score> listScore_= null)
		{
				idUser = idUser_;
				nameUser = nameUser_;
				Box = box;
				friendInvite = friendInvite_;
				if (url != null)
						urlAvatarFB = url;
				if (listScore_ != null)
						scoreList=listScore_;
		}
		[SerializeField]
		public string idUser {
				get{return _idUser;}
				set {
						_idUser = value;
						urlAvatarFB = "https://graph.facebook.com/" + _idUser + "/picture";
						urlAvatarFB +="?access_token=";
				}
		}
		public void LoadAvatar ()
		{
				DataController.instance.StartCoroutine (GetAvatar ());
		}
		IEnumerator GetAvatar ()
	{
				// Nothing is requested unless the user is logged in, the id is set and no texture
				// is cached yet. On a download error avatarUser stays null, so a later call tries
				// again.
				if (FB.IsLoggedIn && _idUser != null && avatarUser == null) {
						// Graph URLs get the current access token appended after "?access_token=".
						// Any other URL, such as one given to the constructor, is used unchanged.
						WWW www = new WWW (urlAvatarFB.Contains ("//graph.facebook.com/") ? urlAvatarFB + AccessToken.CurrentAccessToken.TokenString : urlAvatarFB);
						yield return www;
						if (string.IsNullOrEmpty (www.error)) {
								avatarUser = www.texture;
				}

		}
		}
	/// <summary>
	/// The callback runs only after a successful download. If the guard fails or the request
	/// errors, it is never invoked.
	/// </summary>
	IEnumerator GetAvatarWWW (Action<Texture2D> avatar)
	{
		if (FB.IsLoggedIn && _idUser != null && avatarUser == null) {
			WWW www = new WWW (urlAvatarFB.Contains ("//graph.facebook.com/") ? urlAvatarFB + AccessToken.CurrentAccessToken.TokenString : urlAvatarFB);
			yield return www;
			if (string.IsNullOrEmpty (www.error)) {
				avatarUser = www.texture;	
				avatar (avatarUser);
				yield break;
				
			}
			yield break;
		}
	
		}
		public void SetAvatar (Action<Texture2D> avatar)
		{
				// A cached texture is handed back at once. Otherwise the download runs, and on
				// success the callback gets the texture before this user is passed to
				// UpdateUserData.
				if (avatarUser != null) {
						avatar (avatarUser);
				} else {
						DataController.instance.StartCoroutine (GetAvatarWWW ((Texture2D avatarWWW) => {
								avatar (avatarWWW);
								DataController.instance.socialNetworkController.UpdateUserData (this);
						}));
				}
		}

		

	public virtual void SendInvite (string message)
		{
			// While Box is false the user has not yet been invited. A successful invite sets it to
			// true, so later calls for the same user do nothing.
			if (idUser != null && Box == false) {
				List<string> inviteUsers = new List<string> ();
				inviteUsers.Add (idUser);
				FB.AppRequest (message, inviteUsers, null, null, null, string.Empty, Base.nameGame, (result) => {
					
					// Any of these four substrings anywhere in RawResult counts as failure.
					if (!result.RawResult.Contains ("cancelled") && !result.RawResult.Contains ("error_code") && !result.RawResult.Contains ("canceled") && !result.RawResult.Contains ("error")) {
						Box = true;
						DataController.instance.socialNetworkController.UpdateUserData (this);
					}
				});	
			}
		}
		/// <summary>
		/// resp(false) also fires at once when the id is null or Box is already true.
		/// </summary>
		public virtual void SendInvite (string message, Action<bool> resp)
		{
				if (idUser != null && Box == false) {
						List<string> inviteUsers = new List<string> ();
						inviteUsers.Add (idUser);
						FB.AppRequest (message, inviteUsers, null, null, null, string.Empty, Base.nameGame, (result) => {
								if (!result.RawResult.Contains ("cancelled") && !result.RawResult.Contains ("error_code") && !result.RawResult.Contains ("canceled") && !result.RawResult.Contains ("error")) {
										Box = true;
										DataController.instance.socialNetworkController.UpdateUserData (this);
										resp (true);
								} else {
										resp (false);
								}	
						});	
				}else{
						resp(false);
				}
		}
		/// <summary>
		/// Unlike SendInvite, this does not check or change Box.
		/// </summary>
		public virtual void SendLife (Action method = null)
	{
		string message = "I give you life for beat a rounds";
		List<string> recipients = new List<string> ();
		recipients.Add (idUser);
		string[] inviteUsers = recipients.ToArray ();
		FB.AppRequest (message, inviteUsers, null, null, null, string.Empty, Base.nameGame, SendLifeCallback);
		

	
		void SendLifeCallback (IAppRequestResult result)
		{
					
						// Keys inside "response" are flattened into csResult next to the top-level
						// keys, with values turned into strings.
						Dictionary<string, object> data = Json.Deserialize (result.RawResult) as Dictionary<string, object>;
						Dictionary<string, string> csResult = new Dictionary<string, string> ();
						foreach (string s in data.Keys) {
								if (s == "response") {
										Dictionary<string, object> d2 = (data [s] as Dictionary<string, object>);
										foreach (string s2 in d2.Keys) {
												csResult.Add (s2, Convert.ToString (d2 [s2]));
										}
										
								} else {
										csResult.Add (Convert.ToString (s), Convert.ToString (data [s]));
								}
						}
					
						// method runs only when no cancel or error word appears and a callback was
						// supplied.
						if (!result.RawResult.Contains ("cancelled") && !result.RawResult.Contains ("error_code") && !result.RawResult.Contains ("canceled") && !result.RawResult.Contains ("error") && method != null) {
				method ();
						}
				}
		

}
		/// <summary>
		/// Prints one field per line and leaves out the avatar and the scores.
		/// </summary>
		public override string ToString ()
		{
				string users=string.Empty;
				users += "idUser: " + idUser + "\n";
				users += "urlAvatarFB: " + urlAvatarFB + "\n";
				users += "nameUser: " + nameUser + "\n";
				users += "Box: " + Box + "\n";
				users += "friendInvite: " + friendInvite + "\n";
				return users;
		}
}
[System.Serializable]
public struct UserSerialized
{	[SerializeField]
		string _name;
		[SerializeField]
		public string _ID;
		[SerializeField]
		string _urlAvatar;
		[SerializeField]
		bool _box;
		[SerializeField]
		bool _friendInvite;
		[SerializeField]
		List<Score> _scores;
		/// <summary>
		/// _scores ends up referring to the user's own List, so both objects share the same scores.
		/// </summary>
		public UserSerialized (User _user)
		{
				_scores=new List<Score>();
				_ID = _user.idUser;
				_name = _user.nameUser;
				_urlAvatar = _user.urlAvatarFB;
				_box = _user.Box;
				_friendInvite = _user.friendInvite;
				_scores = _user.scoreList;
		}

}
