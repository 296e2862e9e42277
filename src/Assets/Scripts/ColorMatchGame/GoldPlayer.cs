/*
 * Keeps a local gold flag for the player logged in through Facebook and syncs it with the game
 * backend. Setting IsPlayerGold to true posts the user id and player name to the backend in a
 * coroutine. While the component is enabled, each login event asks the backend for the player's
 * status and stores whether the reply was "true". The query is skipped if the flag is already true
 * or a status request has already completed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class GoldPlayer : MonoBehaviour
{
    /// <summary>
    /// Set after the first status request completes and never cleared, so later login events send
    /// no more status queries.
    /// </summary>
    private bool IsPlayerGoldOnceWasSync = false;
    [SerializeField]
    private bool _isPlayerGold = false;

    private void OnEnable()
    {
        // The subscription lasts only while the component is enabled, because OnDisable removes it
        // again.
        InterfaceController.OnFBLogin += IsPlayerGoldStartSync;
    }

    private void OnDisable()
    {
        InterfaceController.OnFBLogin -= IsPlayerGoldStartSync;
    }

    public bool IsPlayerGold
    {
        get
        {
            return _isPlayerGold;
        }
        set
        {
            _isPlayerGold = value;
            // Only a true value is sent to the server; assigning false changes the local flag
            // alone.
            if(_isPlayerGold)
                StartCoroutine(SetPlayerAsGold());
        }
    }

    IEnumerator SetPlayerAsGold()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            WWWForm form = new WWWForm();
            form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString());
            form.AddField("NAME", Base.namePlayer != null ? Base.namePlayer : string.Empty);


            WWW connect = new WWW("https://game-backend.example/PHPforAPP/GoldPlayersPHP/SetPlayerAsGold.php", form);
            yield return connect;

            if (connect.isDone)
            {
                Debug.Log("Player(" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString() + ") marked as gold.");
            }
            else if (connect.error != null)
            {
                Debug.LogWarning("Something went wrong.");
            }
        }
        else
        {
            Debug.LogWarning("Cannot mark this player as gold, because player is not logged in");
        }
    }

    private void IsPlayerGoldStartSync()
    {
        // All three conditions must hold: the player is logged in, is not yet known locally as
        // gold, and no status request has completed.
        if (Facebook.Unity.FB.IsLoggedIn && !this._isPlayerGold && !IsPlayerGoldOnceWasSync)
            StartCoroutine(IsPlayerGoldServ());
    }

    IEnumerator IsPlayerGoldServ()
    {
        WWWForm form = new WWWForm();
        form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString());


        WWW connect = new WWW("https://game-backend.example/PHPforAPP/GoldPlayersPHP/IsPlayerGold.php", form);
        yield return connect;

        if (connect.isDone)
        {
            string serverReply = Base.respDeserialize(connect);
            // Any reply other than the exact string "true", including an empty one, leaves the
            // player non-gold.
            if (serverReply == "true")
                _isPlayerGold = true;
            else
                _isPlayerGold = false;

            Debug.Log("This player(" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString() + ") is " + (serverReply == "true" ? "golg" : "avarege"));
        }

        IsPlayerGoldOnceWasSync = true;
    }
}
