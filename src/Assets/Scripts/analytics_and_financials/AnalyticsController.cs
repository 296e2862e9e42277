/*
 * Persistent singleton that posts bug reports and custom analytics events to the game backend. It
 * also owns the GoldPlayer component whose flag goes out with each event. BugAnalytics first
 * checks the internet connection through GameController, then posts the user id, app name,
 * Facebook app id and description. ExtendedAnalytics posts only when UseOurAnalytics is on and the
 * player is logged in, and adds every key/value pair from the given dictionary. Both build a debug
 * string alongside the form and log it with the server's reply.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class AnalyticsController : MonoBehaviour
{
    [SerializeField]
    string AnalyticsProjectName;

    public bool UseOurAnalytics = false;

    public static AnalyticsController instance = null;

    [HideInInspector]
    public GoldPlayer _goldPlayer;

    private void Awake()
    {
        // The first instance becomes the static instance; a later duplicate destroys its
        // GameObject. Destroy is deferred, so the lines below still run for that duplicate.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);

        // Added at runtime, so the GoldPlayer's login subscription lives exactly as long as this
        // persistent object.
        _goldPlayer = gameObject.AddComponent<GoldPlayer>();
    }

    /// <summary>
    /// Needs GameController.instance; when there is no connection nothing is sent or logged.
    /// </summary>
    public static void BugAnalytics(string Description)
    {
        GameController.instance.StartMyCoroutine(
            GameController.instance.IsAppHaveConnectionToInternet(
                delegate (bool IsAppHaveConnectToInternet)
                {
                    if (IsAppHaveConnectToInternet)
                    {
                        string DebugString = string.Empty;
                        WWWForm form = new WWWForm();
                        // The id is "0" when the player is not logged in.
                        form.AddField("IDU", Facebook.Unity.FB.IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString() : "0"); DebugString += (Facebook.Unity.FB.IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString() : "0") + "\n";
                        form.AddField("APPNAME", "Magic Splash Mania"); DebugString += "APPNAME: " + "Magic Splash Mania" + "\n";
                        form.AddField("APPID", Facebook.Unity.FB.AppId); DebugString += "APPID: " + Facebook.Unity.FB.AppId + "\n";
                        form.AddField("DESCRIPTION", Description); DebugString += "DESCRIPTION: " + Description + "\n";

                        GameController.instance.StartMyCoroutine(
                            GameController.instance.CoroutinerWithWWWResponse(form, "https://game-backend.example/PHPforAPP/BugAnalytics/BugAnalytics.php",
                                delegate (WWW myReturnValue)
                                {
                                    // DebugString is captured by the callback, so the reply is
                                    // appended to the request text built above.
                                    DebugString += "\nReponse: " + myReturnValue.text + "\n";
                                    Debug.LogWarning("Sending bug report: " + Description + "\n\nRequest:\n" + DebugString);
                                })
                                );
                    }
                })
        );
    }


    public void ExtendedAnalytics(Dictionary<string,string> eventData)
    {
        // Because login is required here, the "0" id fallback below is never used by this method.
        if(UseOurAnalytics && Facebook.Unity.FB.IsLoggedIn)
        {
            string DebugString = string.Empty;

            WWWForm form = new WWWForm();
            form.AddField("PLATFORM", "Android"); DebugString += "PLATFORM: Android\n";
            form.AddField("APP_NAME" , AnalyticsProjectName); DebugString += "APP_NAME: " + AnalyticsProjectName + "\n";
            form.AddField("ISPLAYERGOLD" , instance._goldPlayer.IsPlayerGold.ToString()); DebugString += "ISPLAYERGOLD: " + instance._goldPlayer.IsPlayerGold.ToString() + "\n";
            form.AddField("IDU", Facebook.Unity.FB.IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString() : "0"); DebugString += "IDU: " + (Facebook.Unity.FB.IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString() : "0") + "\n";
            form.AddField("NAME", Base.namePlayer != null ? Base.namePlayer : string.Empty); DebugString += "NAME: " + (Base.namePlayer != null ? Base.namePlayer : string.Empty) + "\n";

            // Event fields follow the fixed ones; a key equal to a fixed field such as "IDU" adds
            // a second field rather than replacing it.
            foreach (var key in eventData.Keys)
            {
                form.AddField(key , eventData[key]);
                DebugString += key + ": " + eventData[key] + "\n";
            }

            GameController.instance.StartMyCoroutine(
                GameController.instance.CoroutinerWithWWWResponse(form, "https://game-backend.example/PHPforAPP/Analytics/ExtendedAnalytics.php",
                    delegate (WWW myReturnValue)
                    {
                        DebugString += "\n\nResponse: " + myReturnValue.text + "\n";
                        Debug.Log("Sending analytics: \n" + DebugString);
                    })
            );
        }
        else
        {
            Debug.Log("Analytics controller can't use our analytics");
        }
    }
}
