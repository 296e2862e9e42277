/*
 * Global static state and helpers for the game: fields for the player, friends, messages,
 * leaderboards, boosters and game phase, plus functions that convert between the camera view and
 * world coordinates, scale objects to the visible area, find scene controllers by object name,
 * read server replies and save XML files. Every camera helper derives from Camera.main's
 * orthographic size and aspect, so results match the screen only after a camera controller has set
 * that size. Scene lookups call GameObject.Find with fixed names each time, so the named objects
 * must exist at call time. Because the class is static, its fields keep their values across scene
 * loads.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;
using UnityEngine;
using Facebook.MiniJSON;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public static class Base
{
	public static int idGame = 2;

	public static string nameGame = "Sweet Candy Mania";

	public static int activateAdsPlace = 0;
    
	/// <summary>
	/// These friend lists are separate collections; this class adds nothing that keeps their
	/// lengths or entries in step.
	/// </summary>
	public static System.Collections.Generic.List<string> friendId = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> friendName = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> friendPhoto = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<int> friendBox = new System.Collections.Generic.List<int> ();
	public static System.Collections.Generic.List<int> friendInvite = new System.Collections.Generic.List<int> ();
    
	public static System.Collections.Generic.List<string> messageId = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<int> messageType = new System.Collections.Generic.List<int> ();
	public static System.Collections.Generic.List<string> messageFromId = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> messageFromName = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<int> messageBox = new System.Collections.Generic.List<int> ();
	public static string namePlayer;

	public static System.Collections.Generic.List<string> topfriendId = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> topfriendName = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> topfriendScore = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<int> topfriendBox = new System.Collections.Generic.List<int> ();
    public static System.Collections.Generic.List<string> topfriendLevelId = new System.Collections.Generic.List<string>();
    public static System.Collections.Generic.List<string> topfriendLevel = new System.Collections.Generic.List<string>();
    
	public static System.Collections.Generic.List<string> InviteFriendId = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> InviteFriendName = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<string> InviteFriendPhoto = new System.Collections.Generic.List<string> ();
	public static System.Collections.Generic.List<int> InviteFriendBox = new System.Collections.Generic.List<int> ();

	public static string SMGurl = "https://games.example/serv/api/gserv";
    

    /// <summary>
    /// Ten fixed slots per booster: indexes 0 to 9 are valid, and any higher index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static int[] booster_count = new int[10];
    public static string[] booster_date = new string[10];

    public static Phases GamePhase;
	public static SubPhases SubGamePhase;

    /// <summary>
    /// 1 means on; playSound reads the sound state from DataController, not from this field.
    /// </summary>
    public static int musicstate = 1;
    public static int soundstate = 1;

	public static int curRound;

	public static bool isDataAboutMeSet;
	public static bool isPermissionSet;
	public static bool isPermissionFriends;
	public static bool isPermissionEmail;
	public static bool isEngagement;
	public static int levScoresBefore;
	public static bool isNewLevelOpen;
	public static bool isWebBanner;

	/// <summary>
	/// Orthographic size is half the visible height in world units, so doubling it gives the full
	/// height: a size of 5.62 gives 11.24.
	/// </summary>
	public static float cameraHeight ()
	{
		return Camera.main.orthographicSize * 2f;
	}

	/// <summary>
	/// Width is the height times the camera aspect (width over height); for size 5 and aspect
	/// 0.5625 the width is 10 × 0.5625 = 5.625.
	/// </summary>
	public static float cameraWidth ()
	{
		if (Screen.height > Screen.width) {
			return Camera.main.orthographicSize * 2f * Camera.main.aspect;
		} else {
			return Camera.main.orthographicSize * Camera.main.aspect * 2f;
		}
	}

	/// <summary>
	/// Maps percentages of the visible area to world coordinates, with 0 at the left or bottom edge
	/// and 100 at the right or top. With the camera at x = 0 and a width of 10, percX 25 gives -5 +
	/// 0.25 × 10 = -2.5.
	/// </summary>
	public static Vector3 objPositionCam (GameObject obj, float percX, float percY)
	{
		float startCamX = Camera.main.transform.position.x - (cameraWidth () / 2f);
		float startCamY = Camera.main.transform.position.y - (cameraHeight () / 2f);
		float endCamX = startCamX + cameraWidth ();
		float endCamY = startCamY + cameraHeight ();
		float posX = startCamX + (percX / 100) * (endCamX - startCamX);
		float posY = startCamY + (percY / 100) * (endCamY - startCamY);

		// The object's own z is kept so its draw depth does not change.
		return new Vector3 (posX, posY, obj.transform.position.z);
	}

	/// <summary>
	/// Turns the screen to match the device's physical orientation and returns true only when it
	/// had to change.
	/// </summary>
	public static bool ScreenRotationEvent ()
	{
		if (Input.deviceOrientation == DeviceOrientation.Portrait && Screen.orientation != ScreenOrientation.Portrait) {
			Screen.orientation = ScreenOrientation.Portrait;
			return true;
		} else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown && Screen.orientation != ScreenOrientation.PortraitUpsideDown) {
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
			return true;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			return true;
		} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
			return true;
		}
		// Face up, face down, unknown, or an orientation the screen already has all leave the
		// screen as it is.
		return false;
	}

	/// <summary>
	/// Mobile platforms use the current screen orientation setting; other platforms compare the
	/// pixel size of the window.
	/// </summary>
	public static GameOrient ScreenOrient ()
	{

		if (isTouchable ()) {
			if ((Screen.orientation == ScreenOrientation.Portrait) || (Screen.orientation == ScreenOrientation.PortraitUpsideDown)) {
				return GameOrient.Portrait;
			} else {
				return GameOrient.Landscape;
			}
		} else {
			// A square window counts as landscape.
			if (Screen.height > Screen.width) {
				return GameOrient.Portrait;
			} else {
				return GameOrient.Landscape;
			}
		}
	}

	/// <summary>
	/// Uniform scale equal to the current view height divided by the height the object was designed
	/// for: original 11.36 with a view height of 11.24 gives about 0.99.
	/// </summary>
	public static void SetObjScaleCameraHeight (GameObject obj, float original_size)
	{
		float currentSize = cameraHeight ();
		float multscale = currentSize / original_size;
		obj.transform.localScale = new Vector3 (multscale, multscale, multscale);
	}

	public static void SetObjScaleCameraWidth (GameObject obj, float original_size)
	{
		float currentSize = cameraWidth ();
		float multscale = currentSize / original_size;
		obj.transform.localScale = new Vector3 (multscale, multscale, multscale);
	}

	/// <summary>
	/// One-axis form of objPositionCam, with the same 0 to 100 range.
	/// </summary>
	public static float objPositionCamX (float percX)
	{
		float startCamX = Camera.main.transform.position.x - (cameraWidth () / 2f);
		float endCamX = startCamX + cameraWidth ();
		float posX = startCamX + (percX / 100) * (endCamX - startCamX);
		return posX;
	}

	public static float objPositionCamY (float percY)
	{
		float startCamY = Camera.main.transform.position.y - (cameraHeight () / 2f);
		float endCamY = startCamY + cameraHeight ();
		float posY = startCamY + (percY / 100) * (endCamY - startCamY);
		return posY;
	}

	/// <summary>
	/// Scales the object by the view height over 11.36 and centres it on the camera in x and y,
	/// keeping its z.
	/// </summary>
	public static void SetMenuOrientScreen (GameObject obj)
	{
		float currentSize = cameraHeight ();
		float multscale = currentSize / 11.36f;
		obj.transform.localScale = new Vector3 (multscale, multscale, multscale);
		obj.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, obj.transform.position.z);
	}

	public static void SetObjOrientScreen (GameObject obj)
	{
		float hCurSize = cameraHeight ();
		float multiscaleH = hCurSize / 11.36f;
		obj.transform.localScale = new Vector3 (multiscaleH, multiscaleH, multiscaleH);
	}

	/// <summary>
	/// Portrait uses the view height and landscape the view width, each divided by 11.36, so the
	/// scale follows the longer side of the view.
	/// </summary>
	public static Vector3 GetBoxScale ()
	{
		GameOrient gmOrient = ScreenOrient ();
		float wCurSize = cameraWidth ();
		float hCurSize = cameraHeight ();
		float multiscale;
		if (gmOrient == GameOrient.Portrait) {
			multiscale = hCurSize / 11.36f;
		} else {
			multiscale = wCurSize / 11.36f;
		}
		return new Vector3 (multiscale, multiscale, multiscale);
	}

	public static bool isTouchable ()
	{
		return Application.isMobilePlatform;
	}


	public static System.Collections.Generic.List<UserPhoto> userPhoto = new System.Collections.Generic.List<UserPhoto> ();

	/// <summary>
	/// Keeps one photo per id; a second call with the same id leaves the first texture in place.
	/// </summary>
	public static void AddUserPhoto (string id, Texture2D photo)
	{
		if (GetUserPhoto (id) == null) {
			userPhoto.Add (new UserPhoto (id, photo));
		}
	}

	/// <summary>
	/// Linear scan; returns null when the id is absent.
	/// </summary>
	public static Texture2D GetUserPhoto (string id)
	{
		foreach (UserPhoto item in userPhoto) {
			if (item.id == id) {
				return item.photo;
			}
		}
		return null;
	}

	/// <summary>
	/// Non-generic collections, so items come back as object and callers must cast them.
	/// </summary>
	public static System.Collections.Stack PhasesStack = new System.Collections.Stack ();
	public static System.Collections.Queue TasksPhasesQueue = new System.Collections.Queue ();

	public static System.Collections.Generic.List<int> boosterlev = new System.Collections.Generic.List<int> ();

	public static string getDeviceId ()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Loads every sprite at the resource path on each call, and the loop has no break, so the last
	/// sprite with a matching name wins; null if none matches.
	/// </summary>
	public static Sprite getSpriteFromAtlas (string name_atlas, string name_sprite)
	{
		Sprite resSprite = null;
		Sprite[] sprites = Resources.LoadAll<Sprite> (name_atlas);
		for (int i = 0; i < sprites.Length; i++) {
			if (sprites [i].name == name_sprite) {
				resSprite = sprites [i];
			}
		}
		return resSprite;
	}

	/// <summary>
	/// Searches direct children and their children, two levels only, and returns the first match or
	/// null.
	/// </summary>
	public static GameObject getChildObjectByName (GameObject parentobj, string namechild)
	{
		GameObject retchild = null;
		if (parentobj != null) {
			foreach (Transform child in parentobj.transform) {

				if (child.name == namechild) {
					retchild = child.gameObject;
					break;
				}
				// This break leaves only the inner loop, so a direct child matched later in the
				// outer loop still replaces a grandchild found earlier.
				foreach (Transform child2 in child.transform) {
					if (child2.name == namechild && retchild == null) {
						retchild = child2.gameObject;
						break;
					}
				}
			}
		}
		return retchild;
	}

	public static GameObject getChildObjectFirst (GameObject parentobj)
	{
		GameObject retchild = null;
		if (parentobj != null) {
			foreach (Transform child in parentobj.transform) {
				retchild = child.gameObject;
				break;
			}
		}
		return retchild;
	}

	/// <summary>
	/// Does nothing when no object has that name; otherwise Unity's SendMessage calls the named
	/// method on the object's components.
	/// </summary>
	public static void sendMessageToObject (string name_object, string name_method)
	{
		GameObject curObj = GameObject.Find (name_object);
		if (curObj != null) {
			curObj.SendMessage (name_method);
		}
	}

	public static void sendMessageToObject (string name_object, string name_method, string message)
	{
		GameObject curObj = GameObject.Find (name_object);
		if (curObj != null) {
			curObj.SendMessage (name_method, message);
		}
	}

	/// <summary>
	/// FindWithTag returns a single active object with the tag, so only that one object gets the
	/// message.
	/// </summary>
	public static void sendMessageToObjectByTag (string tag_object, string name_method, string message)
	{
		GameObject curObj = GameObject.FindWithTag (tag_object);
		if (curObj != null) {
			curObj.SendMessage (name_method, message);
		}
	}

	/// <summary>
	/// Reads the "resp" value from a server reply, as XML through the getmodel type or as JSON
	/// through MiniJSON, chosen by the content type.
	/// </summary>
	public static string respDeserialize (WWW response)
	{
		string answer = string.Empty;
		Dictionary<string, string> headers = response.responseHeaders;
		string contentType = string.Empty;
		// Without a CONTENT-TYPE header the reply is not parsed and the result is an empty string.
		if (headers.TryGetValue ("CONTENT-TYPE", out contentType)) {
			if (contentType.Contains ("xml")) {
				XmlSerializer deserializer = new XmlSerializer (typeof(getmodel));
				MemoryStream stream = new MemoryStream (response.bytes);
				XmlReaderSettings settings = new XmlReaderSettings ();
				// DTDs are prohibited and no resolver is set, so the reader fetches no external
				// entities.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				XmlReader xmlReader = XmlReader.Create (stream, settings);
				getmodel item = deserializer.Deserialize (xmlReader) as getmodel;
				answer = item.resp;
			} else {
				// Any content type that does not contain "xml" is parsed as a JSON object holding
				// a "resp" string.
				Dictionary<string, object> json = Json.Deserialize (response.text) as Dictionary<string, object>;
				answer = (string)json ["resp"];
			}
		}
		return answer;
	}

	/// <summary>
	/// Synchronous check: opens a fixed web address and blocks the calling thread until it opens or
	/// fails; any exception yields false.
	/// </summary>
	public static bool CheckForInternetConnection ()
	{
		try {
			using (var client = new WebClient())
				using (client.OpenRead ("http://www.games.example/coins1.html"))
					return true;
		} catch {
			return false;
		}
	}

	/// <summary>
	/// Layers 1 to 5 map to z = -0.1 × layer, so layer 3 gives -0.3 and draws in front of lower
	/// layers; any other value gives 0.
	/// </summary>
	public static float zLayer (int layer)
	{
		float zLayerRes = 0.0f; // Z - block level bottom
		if (layer == 1) {
			zLayerRes = -0.1f; // Z - block level #1
		}
		if (layer == 2) {
			zLayerRes = -0.2f; // Z - block level #2
		}
		if (layer == 3) {
			zLayerRes = -0.3f; // Z - block level #3
		}
		if (layer == 4) {
			zLayerRes = -0.4f; // Z - block level #4
		}
		if (layer == 5) {
			zLayerRes = -0.5f; // Z - block level #5
		}
		return zLayerRes;
	}

	/// <summary>
	/// Midpoint of two values in either order: a = 6, b = 2 gives 2 + 4 / 2 = 4.
	/// </summary>
	public static float GetMiddleCoord (float a, float b)
	{
		float c;
		if (a == b) {
			c = a;
		} else if (a < b) {
			c = a + (b - a) / 2;
		} else {
			c = b + (a - b) / 2;
		}
		return c;
	}

	/// <summary>
	/// True only when position1.x exceeds position2.x by at least diff: 3 against 1 with diff 2 is
	/// true, with diff 3 it is false.
	/// </summary>
	public static bool PositionLargerX (Vector3 position1, Vector3 position2, float diff)
	{
		if (position1.x > position2.x) {
			if (Mathf.Abs (position1.x - position2.x) >= diff) {
				return true;
			}
		}
		return false;
	}

	public static bool PositionLargerY (Vector3 position1, Vector3 position2, float diff)
	{
		if (position1.y > position2.y) {
			if (Mathf.Abs (position1.y - position2.y) >= diff) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// If the scene has no "GameController" object, the chained GetComponent call throws
	/// NullReferenceException.
	/// </summary>
	public static GameController gameController ()
	{
		return GameObject.Find ("GameController").GetComponent<GameController> ();
	}

	/// <summary>
	/// Goes through gameController, so its curRound object must be set and carry a Round component.
	/// </summary>
	public static Round currentRound ()
	{
		return gameController ().curRound.GetComponent<Round> ();
	}

	public static GameObject gameControllerObj ()
	{
		return GameObject.Find ("GameController");
	}

	public static DataController dataController ()
	{
		return GameObject.Find ("DataController").GetComponent<DataController> ();
	}

	public static AnalyticsController analyticsController ()
	{
		Debug.Log ("Try to find AnalyticsController. Dont forget to add AnalyticsController");
		return null;
	}

	public static InterfaceController interfaceController ()
	{
		return GameObject.Find ("InterfaceController").GetComponent<InterfaceController> ();
	}

	public static GameObject hudMovesObj ()
	{
		return GameObject.Find ("Hud_moves");
	}

	public static HudMoves hudMoves ()
	{
		return GameObject.Find ("Hud_moves").GetComponent<HudMoves> ();
	}

	public static HudTarget hudTarget ()
	{
		return GameObject.Find ("Hud_target").GetComponent<HudTarget> ();
	}

	public static HudBosters hudBosters ()
	{
		return GameObject.Find ("Hud_boosters").GetComponent<HudBosters> ();
	}

	public static Map map ()
	{
		return GameObject.Find ("Map").GetComponent<Map> ();
	}

	/// <summary>
	/// The object name is "hud_" followed by the given suffix, so "x" finds "hud_x".
	/// </summary>
	public static HudMap hudMap (string s)
	{
		return GameObject.Find ("hud_" + s).GetComponent<HudMap> ();
	}

	/// <summary>
	/// Plays only while the data controller reports sound state 1 and obj is not null; obj must
	/// carry an AudioSource.
	/// </summary>
	public static void playSound (GameObject obj)
	{
		var dataController = Base.dataController ();
		var soundState = dataController.GetSoundState ();
		if (soundState == 1) {
			if (obj != null)
				obj.GetComponent<AudioSource> ().Play ();
		}
	}

	/// <summary>
	/// Extension method on the dictionary. For a missing key TryGetValue sets value to null, so the
	/// result is null rather than the empty string it started as.
	/// </summary>
	public static string GetDictStrValue (this Dictionary<string,string> dict, string key)
	{
		string value = string.Empty;
		dict.TryGetValue (key, out value);
		return value;
	}

	#region SerializeXML
	/// <summary>
	/// Writes to a file in the persistent data folder; FileMode.Create replaces any existing file
	/// of that name.
	/// </summary>
	public static void SerializeToXmlFile<T> (string namefile, T data)
	{
		using (FileStream writer = new FileStream (Application.persistentDataPath + "/" + namefile, FileMode.Create)) {
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer (typeof(T));
			serializer.Serialize (writer, data);
		}
	}

	/// <summary>
	/// FileMode.Open throws if the file is missing, and item is set only on success.
	/// </summary>
	public static void DeserializeFromXmlFile<T> (string namefile, out T item)
	{
		using (FileStream reader = new FileStream (Application.persistentDataPath + "/" + namefile, FileMode.Open)) {
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer (typeof(T));
			item = (T)serializer.Deserialize (reader);
		}
	}
	#endregion

	/// <summary>
	/// Redraws until the value is not in except; Range(int, int) excludes max. With min 0, max 5
	/// and except 1 and 3, results are 0, 2 or 4. At least one value in the range must be allowed
	/// for the loop to end.
	/// </summary>
	public static int RandomExcept (int min, int max, params int[] except)
	{
		int ret = UnityEngine.Random.Range (min, max);
		List<int> exceptList = new List<int> (except);
		bool loop = exceptList.Contains (ret);
		while (loop) {
			ret = UnityEngine.Random.Range (min, max);
			loop = exceptList.Contains (ret);
		}
		return ret;
	}

	public static string GetUnicodeString (string str)
	{
		byte[] bytes = Encoding.Unicode.GetBytes (str);

		string res = string.Empty;
		for (int i = 0; i < bytes.Length; i += 2) {
			// Encoding.Unicode is little-endian, so the low byte comes first and the second byte
			// is shifted up by 8.
			res += string.Format ("{0}{1}", "\\u", (bytes [i] | bytes [i + 1] << 8).ToString ("X4"));
		}

		return res;
	}
}
