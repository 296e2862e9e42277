/*
 * Routes rewarded video requests to Unity Ads and shows a confirm popup or a "not available"
 * popup. PlayVideoAd stores the request in the static _LocalRequest and then picks one of three
 * paths. A ShowAD request plays the "rewardedVideo" placement at once. A DoubleCoins request opens
 * a confirm window whose watch button starts the video. Anything else falls through to the
 * not-available menu. HandleShowResult later reads _LocalRequest to run the success or failure
 * callback. Popup coroutines run through GameController.instance and check the popup object and
 * game phase every frame.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdsController : MonoBehaviour
{

    public bool AdsUnity;
    public bool AdCoolony = false;
    public GameObject ourads;
    public static TextMesh _CoinsWasText;
    public static TextMesh _CoinsDoubleText;
    DataController datacontroller;

    #region Union + Colony

    /// <summary>
    /// Set by initializeUnityADS right after Initialize is requested; whether a video can actually
    /// play is checked separately with IsReady.
    /// </summary>
    public static bool UnityAdsIsInit;
    public static bool AdColonyIsInit;
    /// <summary>
    /// The request being served; each PlayVideoAd call overwrites it, and HandleShowResult,
    /// OpenWindowCoinsConfirm and PlayVideoFromAdColony read it later.
    /// </summary>
    public static AdsComunicator _LocalRequest;

    #endregion

    #region InEditor

    /// <summary>
    /// The popup currently open, found by tag when it opens and set to null by the button handlers;
    /// the watcher coroutines end once it is null.
    /// </summary>
    public static GameObject _MenuDoubleRewardObj = null;

    #endregion

    #region Getters

    public static bool _IsVideoAvailable;

    #endregion

    /// <summary>
    /// Only Unity Ads is considered: true when it was initialised and the rewardedVideo placement
    /// is ready.
    /// </summary>
    public static bool IsSomeVideoAvailable()
    {
        if (UnityAdsIsInit)
            if (Advertisement.IsReady("rewardedVideo"))
                return true;
        return false;
    }

    #region Buttons

    ButtonClass Buttons = new ButtonClass();
    
    #endregion

    #region Awake

    void Awake()
    {
        // Inspector flags decide which ad networks this instance initialises at startup.
        if (AdsUnity) initializeUnityADS();
        if (AdCoolony) initializeAdColony();
    }

    #endregion

    #region Initialisation

    public void initializeUnityADS()
    {
        // Initialize is called only once per session even if several instances or scenes run
        // Awake.
        if (!Advertisement.isInitialized)
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        UnityAdsIsInit = true;
    }
    public void initializeAdColony()
    {
        if (!AdColonyIsInit)
        { }
    }

    #endregion
    #region Coroutiners
    /// <summary>
    /// Wires the watch and close buttons of the double-coins popup; each acts only in the
    /// AdsDoubleCoins phase, reports its choice and destroys the popup. After a press the popup is
    /// null, so on the next frame the loop calls back again with false. Callers must therefore act
    /// only on true, as OpenWindowCoinsConfirm does.
    /// </summary>
    static public System.Collections.IEnumerator WatchButtonControllerDoubleConfirm(System.Action<bool> IsPlayButtonPressed)
    {
        ButtonClass Buttons_OnConfirm = new ButtonClass();
        Buttons_OnConfirm.Button(Base.getChildObjectByName(_MenuDoubleRewardObj, "b_watch"),
            delegate
            {
                if (Base.GamePhase == Phases.AdsDoubleCoins)
                {
                    IsPlayButtonPressed(true);
                    Destroy(_MenuDoubleRewardObj);
                    _MenuDoubleRewardObj = null;
                }
            });
        Buttons_OnConfirm.Button(Base.getChildObjectByName(_MenuDoubleRewardObj, "b_close"),
            delegate
            {
                if (Base.GamePhase == Phases.AdsDoubleCoins)
                {
                    IsPlayButtonPressed(false);
                    Destroy(_MenuDoubleRewardObj);
                    _MenuDoubleRewardObj = null;
                }
            });
        while (true)
        {
            yield return null;
            // Also ends the wait when the phase changes or the popup is removed elsewhere,
            // reporting false.
            if (_MenuDoubleRewardObj == null || Base.GamePhase != Phases.AdsDoubleCoins)
            {
                IsPlayButtonPressed(false);
                Buttons_OnConfirm = new ButtonClass();
                yield break;
            }
        }
    }
    static public System.Collections.IEnumerator WatchButtonControllerNoAds(System.Action<bool> IsCloseButtonPressed)
    {
        ButtonClass Buttons_NoAds = new ButtonClass();
        Buttons_NoAds.Button(Base.getChildObjectByName(_MenuDoubleRewardObj, "b_close"),
            delegate
            {
                if (Base.GamePhase == Phases.AdsDoubleCoins)
                {
                    IsCloseButtonPressed(true);
                    Destroy(_MenuDoubleRewardObj);
                    _MenuDoubleRewardObj = null;
                }
            });
        while (true)
        {
            yield return null;
            if (_MenuDoubleRewardObj == null || Base.GamePhase != Phases.AdsDoubleCoins)
            {
                IsCloseButtonPressed(false);
                Buttons_NoAds = new ButtonClass();
                yield break;
            }
        }
    }
    #endregion
    #region Open_Close_Menu

    /// <summary>
    /// Opens the menu by message and then looks it up by tag; FindGameObjectWithTag only returns
    /// active objects, so the menu must be active by the time the lookup runs.
    /// </summary>
    public static void OpenAdNotAvailable()
    {
        Base.sendMessageToObject("InterfaceController", "OpenMenuNoVideoAdsAvalible");
        _MenuDoubleRewardObj = GameObject.FindGameObjectWithTag("AdNotAvalible");
        // The close result is ignored here; closing the popup is the only effect.
        GameController.instance.StartMyCoroutine(WatchButtonControllerNoAds(
            delegate (bool IsCloseButtonPressed)
            { }
        ));
    }
    public static void OpenWindowCoinsConfirm(System.Action FuncToRunIfButtonPressed)
    {
        // A zero or negative coin count opens no window and only logs an error.
        if (_LocalRequest.CoinsCountToDouble > 0)
        {
            Base.sendMessageToObject("InterfaceController", "OpenMenuDoubleCoins");
            _MenuDoubleRewardObj = GameObject.FindGameObjectWithTag("AdConfirm");
            Base.getChildObjectByName(_MenuDoubleRewardObj, "text_coinsWas").GetComponent<TextMesh>().text = _LocalRequest.CoinsCountToDouble.ToString();
            // Shows the current amount and its double, for example 25 and 50.
            Base.getChildObjectByName(_MenuDoubleRewardObj, "text_coinDoubled").GetComponent<TextMesh>().text = (_LocalRequest.CoinsCountToDouble * 2).ToString();
            GameController.instance.StartMyCoroutine(WatchButtonControllerDoubleConfirm(
                delegate (bool IsPlayButtonPressed)
                {
                    if (IsPlayButtonPressed)
                    {
                        FuncToRunIfButtonPressed();
                    }
                }
            ));
        }
        else
        {
            Debug.LogError("<AdsController>\nNothing to double\nBad request to 'AdsController.PlayVideoAd'");
        }
    }
    #endregion

    #region PlayAd

    /// <summary>
    /// Requests a plain ad with zero coins and no-op callbacks, so the result has no effect on the
    /// game.
    /// </summary>
    public static void ShowEmptyAd()
    {
        PlayVideoAd(new AdsComunicator()
        {
            CoinsCountToDouble = 0,
            FailureFunc = delegate { },
            SuccessFunc = delegate { },
            WindowType = ConfirmWindow.ShowAD,

        });
    }
    public static void PlayVideoAd(AdsComunicator AdsRequest)
    {
        Debug.Log("<PlayVideoAd>\nTry to launch video");
        _LocalRequest = AdsRequest;
        if (UnityAdsIsInit)
        {
            // ShowAD plays straight away, while DoubleCoins first asks for confirmation and passes
            // PlayVideoFromUnityAds to run on the watch press.
            if (AdsRequest.WindowType == ConfirmWindow.ShowAD && Advertisement.IsReady("rewardedVideo"))
            {
                Debug.Log("<Unity ADS> Launch video");
                PlayVideoFromUnityAds();
                return;
            }
            if (AdsRequest.WindowType == ConfirmWindow.DoubleCoins && Advertisement.IsReady("rewardedVideo"))
            {
                Debug.Log("<Unity ADS> Launch video");
                OpenWindowCoinsConfirm(PlayVideoFromUnityAds);
                return;
            }
        }
        if (AdColonyIsInit)
        {
            if (AdsRequest.WindowType == ConfirmWindow.ShowAD)
            { }
            if (AdsRequest.WindowType == ConfirmWindow.DoubleCoins)
            { }
        }
        // Reached when Unity Ads is not initialised, no video is ready, or the window type matches
        // neither branch; the AdColony branches do nothing, so they also end here.
        OpenAdNotAvailable();
    }
    public static void PlayVideoFromUnityAds()
    {
        // Readiness is checked again because the confirm path can call this many frames after
        // PlayVideoAd checked it.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    public static void PlayVideoFromAdColony()
    {
        if (AdColonyIsInit)
        {
        }
        else
        {
            Debug.Log("<AdColony>\nAdcolony is not init");
            // Relies on a prior PlayVideoAd call having set _LocalRequest.
            _LocalRequest.FailureFunc();
        }
    }

    #endregion
    #region UnityADS

    static void HandleShowResult(ShowResult result)
    {
        // A finished ad runs SuccessFunc, while a skipped or failed one runs FailureFunc; a null
        // callback is simply not called.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                if (_LocalRequest.SuccessFunc != null)
                    _LocalRequest.SuccessFunc();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (_LocalRequest.FailureFunc != null)
                    _LocalRequest.FailureFunc();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                if (_LocalRequest.FailureFunc != null)
                    _LocalRequest.FailureFunc();
                break;
        }
    }

    #endregion
}
