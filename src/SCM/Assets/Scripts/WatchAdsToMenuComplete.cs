/*
 * Passes the result of an asynchronous internet check through a static flag. CheckForInternet runs
 * GameController's connection coroutine, whose callback stores the result; CreateGameObjectAndText
 * returns the flag and resets it to false.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class WatchAdsToMenuComplete : MonoBehaviour
{
    public static bool IsHaveConnect = false;

    public static void CheckForInternet()
    {
        Action<bool> onConnectionChecked = (bool IsAppHaveConnectToInternet) =>
        {
            IsHaveConnect = IsAppHaveConnectToInternet;
        };

        GameController.instance.StartMyCoroutine(GameController.instance.IsAppHaveConnectionToInternet(onConnectionChecked));
    }

    public static bool CreateGameObjectAndText()
    {
        // Resetting after reading means each true result is reported only once, and a second call
        // returns false until the next check finishes.
        var res = IsHaveConnect;
        IsHaveConnect = false;
        return res;
    }
}
