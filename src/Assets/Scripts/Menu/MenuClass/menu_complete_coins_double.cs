/*
 * Counts up the earned coins on a result panel and offers to double them with a video ad. Start
 * shows the X2 button and enables its collider only when WatchAdsToMenuComplete reports a
 * connection and AdsController has a video. A tap passes an AdsComunicator carrying the success
 * and failure callbacks to AdsController.PlayVideoAd. On success, the coins double, the button
 * switches to its off sprite and stops taking taps, and the count-up runs again from zero to the
 * new total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class menu_complete_coins_double : MonoBehaviour
{
    public int CoinsEarned;
    public float SecondsForFirstAnim;
    public float SecondsForSecondAnim;
    public GameObject SparcsCoins;
    private GameObject earnedmenu;
	private HudTarget hudtarget;
    /// <summary>
    /// These fields are static, so every panel shares them and the panel started last overwrites
    /// them.
    /// </summary>
    public static TextMesh TextCoins;
    public static GameObject X2Button;
    public static BoxCollider ColliderToX2Button;
	private ButtonClass Buttons = new ButtonClass();
	
    void Start()
    {
		hudtarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
        bool isConnected = WatchAdsToMenuComplete.IsHaveConnect;
        int levelSetScore = hudtarget.GetScore();

        TextCoins = Base.getChildObjectByName(gameObject, "textCoins").GetComponent<TextMesh>();
        ColliderToX2Button = gameObject.GetComponent<BoxCollider>();
        X2Button = Base.getChildObjectByName(gameObject, "X2Button");
        StartCoroutine(StartAnim(SecondsForFirstAnim, CoinsEarned));

        if (isConnected && AdsController.IsSomeVideoAvailable())
        {
            X2Button.SetActive(true);
            ColliderToX2Button.enabled = true;
        }
        else
        {
            X2Button.SetActive(false);
            ColliderToX2Button.enabled = false;
        }


		Buttons.Button(gameObject, delegate
		{
            AdsComunicator communicator;
            communicator.WindowType = ConfirmWindow.DoubleCoins;
            communicator.SuccessFunc = OnAdSuccess;
            communicator.FailureFunc = OnAdFailed;
            communicator.CoinsCountToDouble = CoinsEarned;
            
        	AdsController.PlayVideoAd(communicator);
        
		}, false, false, TouchButtonTrigger.EndedByCollider);
    }
    
    void OnAdSuccess()
    {
        CoinsEarned *= 2;
        X2Button.GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_animations", "button_middle_off");
        ColliderToX2Button.enabled = false;
        StartCoroutine(StartAnim(SecondsForSecondAnim, CoinsEarned));
    }
    
    void OnAdFailed()
    {
        
    }

    IEnumerator StartAnim(float seconds, int coinsToSet)
    {
        // The count-up runs at 24 steps per second: 1.5 seconds gives 36 steps of about 0.042 s
        // each, showing Lerp(0, coins, i/36) truncated to an int, and it ends exactly at
        // coinsToSet.
        int countFrame = (int)(24.0f * seconds);
        float timePerFrame = seconds / countFrame;
        Instantiate(SparcsCoins, Base.getChildObjectByName(gameObject, "SparcsPoint").transform.position, Quaternion.identity);

        for (int i = 1; i <= countFrame; i++)
        {
            TextCoins.text = ((int)Mathf.Lerp(0, coinsToSet, (float)i / countFrame)).ToString(); 
            yield return new WaitForSeconds(timePerFrame);
        }
    }

    void StartSecondAnim()
    {
        
    }
}
