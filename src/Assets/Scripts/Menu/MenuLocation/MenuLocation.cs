/*
 * Drives the window for one locked map location, picked by numLocation. The location opens once
 * its three keys are filled, bought, or a search timer runs out. Start finds the child objects,
 * then InitLocation reads the saved location record through a callback, copies its state, date and
 * key strings, sets the buy price and draws each key slot. The buttons buy the missing keys for
 * coins, ask friends, or start a timed search that saves the record and subscribes to its timer
 * events. While subscribed, timer ticks redraw the countdown and the open event unlocks the
 * location; OnEnable, OnDisable and OnDestroy add and remove these subscriptions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

public class MenuLocation : MenuWindow 
{
    /// <summary>
    /// Picks the location both in the game controller and in the saved records.
    /// </summary>
    public int numLocation;
    /// <summary>
    /// Holds the record's state as text; the search button acts only on "false", and "true" shows
    /// the searching label.
    /// </summary>
    string activeLocation = "true";

    /// <summary>
    /// A key slot holds "0" while empty and "-1" or "-2" once unlocked by the timer or by buying;
    /// any other value is used as a Facebook user id whose picture is shown.
    /// </summary>
    string key1 = string.Empty;
    string key2 = string.Empty;
    string key3 = string.Empty;
    private TextMesh textTime, textRecharge;
    /// <summary>
    /// First read from the buy label in Start, then reset by InitLocation from how many keys are
    /// still "0".
    /// </summary>
    int price;
    string dateOpenLocation;
    GameObject button_search, gkey1, gkey2, gkey3, b_ok;
    Location location;
    /// <summary>
    /// Stays false until InitLocation's callback finishes, so countdown redraws skip half-loaded
    /// state.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Stops the timer handlers being added twice, since subscribing is tried from OnEnable, Start
    /// and the search callback.
    /// </summary>
    bool isSubscribed;

    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    protected override void OnEnable()
    {
        base.OnEnable();
        SubscribeOnOpenLocation();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UnsubscribeOnOpenLocation();
    }

    private void SubscribeOnOpenLocation()
    {
        // The location description is needed because its number picks the saved record.
        if (!isSubscribed && GetLocationDescription() != null)
        {
            DataController.instance.LocationsController.GetLocationInList(GetLocationDescription().number, (LocationVar LocationInDataController) =>
            {
                if (LocationInDataController.state._locationState == LocationStates.Opened || LocationInDataController.state._locationState == LocationStates.Started)
                {
                    // Only a Started record, one with a running search, gets handlers; an Opened
                    // record has nothing left to count down.
                    if (LocationInDataController.state._locationState == LocationStates.Started)
                    {
                        LocationInDataController.OnLocationTimerChanged      += CheckLocationStateV2;
                        LocationInDataController.OnLocationOpen              += OnTimersEnd;
                        
                        isSubscribed = true;
                    }
                }
            });
        }
    }

    private void UnsubscribeOnOpenLocation()
    {
        // Handlers are removed only if they were added, and the flag is cleared inside the
        // callback.
        if (isSubscribed)
        {
            DataController.instance.LocationsController.GetLocationInList(GetLocationDescription().number, (LocationVar LocationInDataController) =>
            {
                LocationInDataController.OnLocationTimerChanged      -= CheckLocationStateV2;
                LocationInDataController.OnLocationOpen              -= OnTimersEnd;
                isSubscribed = false;
            }); 
        }
    }

    /// <summary>
    /// Looks the location up once and caches it, so later calls reuse the same object.
    /// </summary>
    Location GetLocationDescription()
    {
        if (location == null)
        {
            location = Base.gameController().GetLocation(numLocation);
        }
        return location;
    }

    void Start() 
    {
        // Sets the MenuLocation phase; every button handler checks for that phase, so taps made
        // during other phases do nothing.
        OpenWindowAnim(Phases.MenuLocation, SubPhases.None);

        b_ok = Base.getChildObjectByName(gameObject, "b_ok");

        if(b_ok != null) b_ok.SetActive(false);

        textTime = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"m_location"),"textTime").GetComponent<TextMesh>();
        textRecharge = Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"m_location"),"textRecharge").GetComponent<TextMesh>();

        // int.Parse throws if the label is not a whole number.
        price = int.Parse(Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_buy"),"price").GetComponent<TextMesh>().text);
        button_search = Base.getChildObjectByName(gameObject, "b_search");

        gkey1 = Base.getChildObjectByName(gameObject, "key1");
        gkey2 = Base.getChildObjectByName(gameObject, "key2");
        gkey3 = Base.getChildObjectByName(gameObject, "key3");
        GetLocationDescription();
        // Labels start blank; InitLocation and ButtonSearchOff fill them from the saved state.
        textRecharge.text = string.Empty;
        textTime.text = string.Empty;
        InitLocation();

        SubscribeOnOpenLocation();

        Button(Base.getChildObjectByName(gameObject, "b_close"), () =>
        {
            if(Base.GamePhase == Phases.MenuLocation)
                CloseWindowAnim();
        }, false, false);


        Button(b_ok, () =>
        {
            if (Base.GamePhase == Phases.MenuLocation)
                CloseWindowAnim();
        }, false, false);

        Button(Base.getChildObjectByName(gameObject, "b_buy"), () =>
        {
            // price is 0 once every key is set, so the buy button then does nothing.
            if (Base.GamePhase == Phases.MenuLocation && price > 0)
            {
                // Without enough coins the attempt is logged and the store opens instead of a
                // purchase.
                if (DataController.instance.CoinsController.coins < price)
                {
                    AnalyticsParametrs = new Dictionary<string, string>();
                    AnalyticsParametrs.Add("ACTION", "MenuLocation"+numLocation);
                    AnalyticsParametrs.Add("ACTIONPART", "OpenStore");
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                    Base.sendMessageToObject("InterfaceController", "OpenStore");
                }
                else
                {
                    DataController.instance.CoinsController.coins -= price;

                    AnalyticsParametrs = new Dictionary<string, string>();
                    AnalyticsParametrs.Add("ACTION", "MenuLocation"+numLocation);
                    AnalyticsParametrs.Add("ACTIONPART", "BuyKeys");
                    AnalyticsParametrs.Add("COINS", DataController.instance.CoinsController.coins.ToString());
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
                    
                    Base.PhasesStack.Push(Phases.WaitUser);

                    // If buy at once
                    if(price == 12)
                    {
                        key1 = "-2"; 
                        key2 = "-2"; 
                        key3 = "-2";
                    }

                    if(price == 8)
                    {
                        key2 = "-2";
                        key3 = "-2";
                    }

                    if(price == 4)
                    {
                        key3 = "-2";
                    }

                    // Saves the record as opened with the current time and the new keys, then
                    // opens the location's first level.
                    DataController.instance.LocationsController.AddOrModify(numLocation, "opened", System.DateTime.Now.ToString(), key1, key2, key3);

                    Base.gameController().OpenFirstLevelLocation(numLocation);

                    DataController.instance.LocationsController.GetLocationInList(numLocation, (LocationVar resp) => 
                    {
                        // Clearing isTimerStarted makes CheckLocationStateV2 stop drawing a
                        // countdown for this record.
                        resp.isTimerStarted = false;
                    });
                    
                    CloseWindowAnim();
                }
            }
        }, false, false);

        Button(Base.getChildObjectByName(gameObject, "b_askfriends"), () =>
        {
            // Asking friends needs a Facebook login; otherwise the tap is ignored.
            if (Base.GamePhase == Phases.MenuLocation && FB.IsLoggedIn)
            {
                AnalyticsParametrs = new Dictionary<string, string>();
                AnalyticsParametrs.Add("ACTION", "MenuLocation"+numLocation);
                AnalyticsParametrs.Add("ACTIONPART", "OpenAskKeyFriends");
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                Base.sendMessageToObject("InterfaceController", "OpenAskKeyFriends");
            }
        }, false, false);

        Button(button_search, () =>
        {
            if (Base.GamePhase == Phases.MenuLocation && activeLocation == "false")
            {
                // A search starts only when the record is inactive and at least one key is still
                // empty.
                if (key1 == "0" || key2 == "0" || key3 == "0")
                {
                    AnalyticsParametrs = new Dictionary<string, string>();
                    AnalyticsParametrs.Add("ACTION", "MenuLocation"+numLocation);
                    AnalyticsParametrs.Add("ACTIONPART", "StartSearchKeys");
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                    textRecharge.text = "Searching...";
                    // Marks the record "true" with the start time; InitLocation then reloads it,
                    // which hides the search button and shows the searching label.
                    DataController.instance.LocationsController.AddOrModify(numLocation, "true", System.DateTime.Now.ToString(), key1, key2, key3); 
                    InitLocation();
                    DataController.instance.LocationsController.GetLocationInList(numLocation, (LocationVar resp) => 
                    {
                        SubscribeOnOpenLocation();
                        // The map's location object subscribes as well, so it also follows the
                        // timer.
                        Base.gameController().GetLocation(numLocation).mapObject.GetComponent<MapLocation>().SubscribeOnOpenLocation();

                        // Timer length in seconds: for hoursUnlock 2 and minutesUnlock 30 it is
                        // 2*3600 + 30*60 = 9000.
                        resp.StartTimer((location.hoursUnlock * 60 * 60) + (location.minutesUnlock * 60));
                    });
                }
            }
        }, false, false);
    }

    /// <summary>
    /// Timer-tick handler: once the record is loaded and its timer is running, it blanks the label
    /// for an Opened record, or draws hh:mm:ss while any key is still empty.
    /// </summary>
    private void CheckLocationStateV2()
    {
        if (isInit)
        {
            DataController.instance.LocationsController.GetLocationInList(GetLocationDescription().number, (LocationVar LocationInData) => 
            {
                if (LocationInData.isTimerStarted)
                {
                    textTime.text = string.Empty;
                    if(LocationInData.state._locationState == LocationStates.Opened)
                    {
                        textTime.text = string.Empty;
                    } else if (LocationInData._key1 == "0" || LocationInData._key2 == "0" || LocationInData._key3 == "0")
                    {                    
                        // Each part is padded to two digits, so 3 hours, 5 minutes and 9 seconds
                        // shows as 03:05:09.
                        textTime.text = LocationInData.timer.Hours < 10 ? "0" + LocationInData.timer.Hours.ToString() : LocationInData.timer.Hours.ToString();
                        textTime.text += ":";
                        textTime.text += LocationInData.timer.Minutes < 10 ? "0" + LocationInData.timer.Minutes.ToString() : LocationInData.timer.Minutes.ToString();
                        textTime.text += ":";
                        textTime.text += LocationInData.timer.Seconds < 10 ? "0" + LocationInData.timer.Seconds.ToString() : LocationInData.timer.Seconds.ToString();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Open-event handler: if the record is still Started, it drops the handlers, marks every key
    /// "-1", saves the record as opened, opens the first level and closes the window.
    /// </summary>
    private void OnTimersEnd()
    {
        DataController.instance.LocationsController.GetLocationInList(GetLocationDescription().number, (LocationVar LocationInData) => 
        {
            if(LocationInData.state._locationState == LocationStates.Started)
            {
                UnsubscribeOnOpenLocation();
                key1 = "-1"; key2 = "-1"; key3 = "-1";
                isInit = false;
                DataController.instance.LocationsController.AddOrModify(numLocation, "opened", System.DateTime.Now.ToString(), "-1", "-1", "-1");                   
                Base.PhasesStack.Push(Phases.WaitUser);
                textTime.text = string.Empty;
                Base.gameController().OpenFirstLevelLocation(numLocation);
                CloseWindowAnim();
            }
        });
    }

    /// <summary>
    /// Computes the countdown from the saved open date instead of the record's timer, and unlocks
    /// the location when it reaches zero.
    /// </summary>
    void CheckLocationState()
    {
        if (location.hoursUnlock > 0 || location.minutesUnlock > 0)
        {
            if (isInit) 
            {
                if (activeLocation == "false")
                {
                    textTime.text = string.Empty;
                }
                else
                {
                    if (key1 == "0" || key2 == "0" || key3 == "0")
                    {
                        // Parses the date text that InitLocation copied from the record.
                        TimeSpan timeSpan = System.DateTime.Now - System.DateTime.Parse(dateOpenLocation);

                        int days = timeSpan.Days;
                        int hours = timeSpan.Hours;
                        int minutes = timeSpan.Minutes;
                        int seconds = timeSpan.Seconds;

                        // Counts down from hoursUnlock-1:59:59; with hoursUnlock 24 and 2h30m10s
                        // elapsed, h = 24-1-2 = 21, m = 29, s = 49, shown as 21:29:49.
                        int h = location.hoursUnlock - 1 - (days * 24 + hours);
                        int m = 59 - minutes;
                        int s = 59 - seconds;

                        // Location number 1 uses a short fixed countdown starting at 00:01:59: h
                        // is 0 and m is 1 minus the elapsed minutes.
                        if(location.number == 1)
                        {
                            h = 0;
                            m = 1 - minutes;
                        }

                        string stringH;
                        string stringM;
                        string stringS;

                        if (h < 10) { stringH = "0" + h.ToString(); } else { stringH = h.ToString(); };
                        if (m < 10) { stringM = "0" + m.ToString(); } else { stringM = m.ToString(); };
                        if (s < 10) { stringS = "0" + s.ToString(); } else { stringS = s.ToString(); };

                        // The label changes only while no part is negative, so an overdue
                        // countdown keeps its last text.
                        if (h >= 0 & m >= 0 & s >= 0) { textTime.text = stringH + ":" + stringM + ":" + stringS; }

                        // The unlock fires only on the exact zero second, and only if key1 is
                        // still empty.
                        if (h == 0 & m == 0 & s == 0 & key1 == "0")
                        {
                            key1 = "-1";
                            key2 = "-1";
                            key3 = "-1";
                            isInit = false;
                            DataController.instance.LocationsController.AddOrModify(numLocation, "opened", System.DateTime.Now.ToString(), "-1", "-1", "-1");                   
                            Base.PhasesStack.Push(Phases.WaitUser);
                            Base.gameController().OpenFirstLevelLocation(numLocation);
                            textTime.text = string.Empty;
                            CloseWindowAnim();
                        }
                    }
                }
            }
        }
    }

    void InitLocation()
    {   
        // Cleared first so timer handlers skip the window until the callback below sets it again.
        isInit = false;

        DataController.instance.LocationsController.GetLocationInList(numLocation, (LocationVar Response) =>
        {
            activeLocation = Response.state.ToString();
            dateOpenLocation = Response.date.ToString();
            key1 = Response._key1;
            key2 = Response._key2;
            key3 = Response._key3;

            // Price follows the first empty key: key1 empty costs 12, only key2 and key3 empty
            // costs 8, only key3 empty costs 4, and no empty key costs 0, with the buy buttons
            // swapped for OK.
            if(key1 == "0")
            {
                price = 12;
            }

            if(key1 != "0" && key2 == "0")
            {
                price = 8;
            }

            if(key1 != "0" && key2 != "0" && key3 == "0")
            {
                price = 4;
            }

            if(key1 != "0" && key2 != "0" && key3 != "0")   
            {
                HideButtons();
                price = 0;
            }

            // Writes the computed price back to the buy label.
            Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_buy"),"price").GetComponent<TextMesh>().text = price.ToString();
            
            InitKey(1);
            InitKey(2);
            InitKey(3);
            ButtonSearchOff();
            isInit = true;

        });
    }

    /// <summary>
    /// Runs once no key is empty: hides ask-friends and buy, and shows OK if it exists.
    /// </summary>
    void HideButtons()
    {
        Base.getChildObjectByName(gameObject, "b_askfriends").SetActive(false);
        Base.getChildObjectByName(gameObject, "b_buy").SetActive(false);

        if(b_ok != null) b_ok.SetActive(true);
    }

    /// <summary>
    /// Hides the search button's background and text while a search is active, showing
    /// "Searching...", or when every key is set, where the label is cleared; if both hold, the
    /// cleared label wins.
    /// </summary>
    void ButtonSearchOff()
    {
        if (activeLocation == "true")
        {
            Base.getChildObjectByName(button_search,"back_button").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(button_search,"text").GetComponent<TextMesh>().text = string.Empty;
            textRecharge.text = "Searching...";
        }

        if (key1 != "0" && key2 != "0" && key3 != "0")   
        {
            Base.getChildObjectByName(button_search,"back_button").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(button_search,"text").GetComponent<TextMesh>().text = string.Empty;
            textRecharge.text = string.Empty;
        }
    }

    /// <summary>
    /// Coroutine that downloads a user's profile picture with the current access token, puts it on
    /// the key slot's portrait and stores it with Base.AddUserPhoto; on a download error it stops
    /// and changes nothing.
    /// </summary>
    private IEnumerator getPhoto(string iduser, GameObject gkey)
    {
        string url = "https://graph.facebook.com/" + iduser + "/picture";

        url = url + "?access_token=" + AccessToken.CurrentAccessToken.TokenString;

        var www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;
        Texture2D profilePic = www.texture;

        Base.getChildObjectByName(gkey,"portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().material.mainTexture = profilePic;

        Base.AddUserPhoto(iduser, profilePic);
    }

    /// <summary>
    /// Draws one key slot; num 1 to 3 picks the key string and its object, and any other number
    /// leaves gkey null.
    /// </summary>
    private void InitKey(int num)
    {
        string key = string.Empty;
        GameObject gkey = null;

        if (num == 1) { key = key1; gkey = gkey1; }
        if (num == 2) { key = key2; gkey = gkey2; }
        if (num == 3) { key = key3; gkey = gkey3; }

        if (key != "0")
        {
            // Unlocked keys ("-1" from the timer, "-2" bought) show the unlock sprite instead of
            // the lock and default sprites.
            if(key == "-1" || key == "-2")
            {
                Base.getChildObjectByName(gkey,"portraitlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
                Base.getChildObjectByName(gkey,"portraitunlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
                Base.getChildObjectByName(gkey,"portraitdefault").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;    
            } else 
            {   
                Base.getChildObjectByName(gkey,"portraitlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
                Base.getChildObjectByName(gkey,"portraitunlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

                // A friend's key shows that friend's picture when logged in, taken from Base's
                // cache or downloaded once; when logged out the portrait is hidden.
                if(FB.IsLoggedIn) {  
                    Base.getChildObjectByName(gkey,"portraitdefault").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;    

                    Texture2D profilePic = Base.GetUserPhoto(key);
                    if (profilePic == null)
                    {
                        StartCoroutine(getPhoto(key, gkey));
                    } else
                    {
                        Base.getChildObjectByName(gkey,"portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().material.mainTexture = profilePic;    
                    }
                } else 
                {
                    Base.getChildObjectByName(gkey,"portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
                }        
            }
        } else 
        {
            // Empty keys hide the portrait, unlock and default sprites, and leave the lock sprite
            // as it was.
            Base.getChildObjectByName(gkey,"portrait").GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(gkey,"portraitunlock").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(gkey,"portraitdefault").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
    }

    public override void OnDestroy()
    {
        // Drops the timer handlers before base cleanup, so record events stop reaching a destroyed
        // window.
        UnsubscribeOnOpenLocation();
        base.OnDestroy();
    }
}
