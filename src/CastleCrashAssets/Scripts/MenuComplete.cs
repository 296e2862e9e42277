/*
 * Runs the level-complete window of a round. Start opens it in the MenuComplete phase, counts the
 * score label up to the final score, stores the score if it qualifies and schedules the three star
 * animations. It also picks a leaderboard panel from the Facebook login state and, when the next
 * round begins a location, reads whether that location is open. The close, replay and next buttons
 * each push a follow-up phase onto Base.PhasesStack, let AddEvents add or replace phases, credit
 * the earned coins and log analytics, then load the Menu scene. A Facebook login while the window
 * is open swaps the leaderboard panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class MenuComplete : MenuWindow
{
    public GameObject toplistoff;
    public GameObject topliston;
    public GameObject toplistpermissionoff;
    /// <summary>
    /// Duration of the score count-up; the animation takes 24 steps per second of it.
    /// </summary>
    public float SecondsToRollScore;
    public GameObject ParticlesOnStars;

    private Round currentRound;
    private HudTarget hudtarget;
    private GameObject curtoplist;
    /// <summary>
    /// Result of BeginOfLocation for the next round, also passed as the key to GetLocationInList.
    /// Zero skips the location lookup and is treated as open.
    /// </summary>
    private int beginoflocation;
    private DateTime locationdate;
    /// <summary>
    /// Set true only when all three keys of the location record differ from "0"; the next button
    /// and AddEvents read it.
    /// </summary>
    private bool locationopened;

    private GameObject menuCompleteCoinsDouble;
    private menu_complete_coins_double scriptCoinsDouble;

    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    protected override void OnEnable()
    {
        base.OnEnable();
        InterfaceController.OnFBLogin += HandleOnFBLogin;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        InterfaceController.OnFBLogin -= HandleOnFBLogin;
    }

    void Start()
    {
        currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
        hudtarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
        beginoflocation = Base.gameController().BeginOfLocation(Base.curRound + 1);
        OpenWindowAnim(Phases.MenuComplete);
        Button(Base.getChildObjectByName(gameObject, "b_close"), delegate ()
        {
            if (Base.GamePhase == Phases.MenuComplete)
            {
                // Each button pushes its phase before AddEvents runs, and AddEvents may pop that
                // same entry and push OpenNewLocation in its place.
                Base.PhasesStack.Push(Phases.WaitUser);
                AddEvents();
                SaveCoins();

                AnalyticsParametrs = new Dictionary<string, string>();
                AnalyticsParametrs.Add("ACTION", "Level_win" + Base.curRound);
                AnalyticsParametrs.Add("ACTIONPART", " Next_action_Close");
                AnalyticsParametrs.Add("MOVESLEFT", ScenesCommutator.instance.howManyMovesLeftFromRound.ToString());
                AnalyticsParametrs.Add("SCORES", hudtarget.GetScore().ToString());
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                SceneManager.LoadScene("Menu");
            }
        }, false, false);
        Button(Base.getChildObjectByName(gameObject, "b_replay"), delegate ()
        {
            if (Base.GamePhase == Phases.MenuComplete)
            {
                Base.PhasesStack.Push(Phases.Replay);
                AddEvents();
                SaveCoins();

                AnalyticsParametrs = new Dictionary<string, string>();
                AnalyticsParametrs.Add("ACTION", "Level_win" + Base.curRound);
                AnalyticsParametrs.Add("ACTIONPART", " Next_action_Replay");
                AnalyticsParametrs.Add("MOVESLEFT", ScenesCommutator.instance.howManyMovesLeftFromRound.ToString());
                AnalyticsParametrs.Add("SCORES", hudtarget.GetScore().ToString());
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                SceneManager.LoadScene("Menu");
            }
        }, false, false);
        Button(Base.getChildObjectByName(gameObject, "b_next"), delegate ()
        {
            if(Base.GamePhase == Phases.MenuComplete)
            {
                // Next goes straight to the next level unless that level begins a location that is
                // still closed; in that case WaitUser is pushed instead.
                if ((beginoflocation != 0 && locationopened)||beginoflocation == 0)
                {
                    Base.PhasesStack.Push(Phases.NextLevel);
                }
                else
                {
                    Base.PhasesStack.Push(Phases.WaitUser);
                }
                AddEvents();
                SaveCoins();

                AnalyticsParametrs = new Dictionary<string, string>();
                AnalyticsParametrs.Add("ACTION", "Level_win" + Base.curRound);
                AnalyticsParametrs.Add("ACTIONPART", " Next_action_Next");
                AnalyticsParametrs.Add("MOVESLEFT", ScenesCommutator.instance.howManyMovesLeftFromRound.ToString());
                AnalyticsParametrs.Add("SCORES", hudtarget.GetScore().ToString());
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                SceneManager.LoadScene("Menu");
            }
        }, false, false);

        // Logged out shows the off panel. Logged in shows the full list only with the friends
        // permission, and the permission prompt otherwise.
        if (FB.IsLoggedIn)
        {
            if (Base.isPermissionFriends)
            {
                SetToplistOn();
            }
            else
            {
                SetToplistPermissionsOff();
            }
        }
        else
        {
            SetToplistOff();
        }

        SetScore();

        // Fills locationopened and locationdate from the stored location record. When
        // beginoflocation is zero, both keep their defaults: false and the default DateTime.
        if(beginoflocation != 0)
        {
            DataController.instance.LocationsController.GetLocationInList(beginoflocation, (LocationVar Response) =>
            {
                if(Response._key1 != "0" && Response._key2 != "0" && Response._key3 != "0")
                {
                    locationopened = true;
                }
                locationdate = Response.date;
            });
        }
    }

    void MoveScoresAndButtonToCenter()
    {
    }

    private void SaveCoins()
    {
        // Looks up the coins child and its component on first use and reuses them afterwards.
        if(menuCompleteCoinsDouble == null)
        {
            menuCompleteCoinsDouble = Base.getChildObjectByName(gameObject, "menu_complete_coins");
        }

        if(scriptCoinsDouble == null)
        {
            scriptCoinsDouble = menuCompleteCoinsDouble.GetComponent<menu_complete_coins_double>();
        }
        // The amount comes from the coins child's CoinsEarned, read when the button is pressed.
        DataController.instance.CoinsController.coins += scriptCoinsDouble.CoinsEarned;
    }

    /// <summary>
    /// Hands the stored location date to the callback at once.
    /// </summary>
    private void GetLocationDate(Action<DateTime> date)
    {
        date(locationdate);
    }

    private void AddEvents()
    {
        GetLocationDate((DateTime dateLoc) =>
        {
            if (Base.levScoresBefore == 0 && Base.curRound < Base.gameController().rounds.Length)
            {
                if (beginoflocation != 0 && !locationopened)
                {
                    // For a closed next location whose date year is 2099 or 1, the phase pushed by
                    // the button is replaced by OpenNewLocation; otherwise OpenNewLevel goes on
                    // top of it. For example, next with the location closed pushes WaitUser, and
                    // this step turns that top entry into OpenNewLocation.
                    if (dateLoc.Year == 2099 || dateLoc.Year == 1)
                    {
                        Base.PhasesStack.Pop();
                        Base.PhasesStack.Push(Phases.OpenNewLocation);
                    }
                    else
                    {
                        Base.PhasesStack.Push(Phases.OpenNewLevel);
                    }
                }
                else
                {
                    Base.PhasesStack.Push(Phases.OpenNewLevel);
                }
            }
        });
    }

    private void SetScore()
    {
        int scorecur = hudtarget.GetScore();

        // The count-up coroutine is started through GameController.instance rather than on this
        // component.
        GameController.instance.StartMyCoroutine(StartAnim(Base.getChildObjectByName(gameObject, "text_score").GetComponent<TextMesh>(), SecondsToRollScore, scorecur));
        // Saves the score when it beats the stored one for this round, or when the controller's
        // setting asks to override it regardless.
        if (scorecur > DataController.instance.ScoresController.GetScore(Base.curRound) || DataController.instance.ScoresController.ifScoreWasntBeated == IfScoreWasntBeated.Override)
        {
            DataController.instance.ScoresController.Add(Base.curRound, scorecur);
        }

        // The stars appear 0.6 seconds apart; each one checks the score against its own threshold
        // when it fires.
        Invoke("PlayStar1", 0.2f);
        Invoke("PlayStar2", 0.8f);
        Invoke("PlayStar3", 1.4f);

        Base.getChildObjectByName(gameObject, "textLevel").GetComponent<TextMesh>().text = "Level " + Base.curRound.ToString();
    }

    private IEnumerator StartAnim(TextMesh Text, float seconds, int ScoreToSet)
    {
        // With seconds 2, countFrame is 48 and each step waits about 0.042 s, reaching the full
        // score on the last step. Under 1/24 s there are no steps, and the label is left
        // unchanged.
        int countFrame = (int)(24 * seconds);
        float timePerFrame = seconds / countFrame;

        for (int i = 1; i <= countFrame; i++)
        {
            // Lerp moves from 0 to the score as i nears countFrame, and the int cast truncates
            // each value.
            Text.text = ((int)Mathf.Lerp(0, ScoreToSet, (float)i / countFrame)).ToString();
            yield return new WaitForSeconds(timePerFrame);
        }
    }

    private void PlayStar1()
    {
        int scorecur = hudtarget.GetScore();
        // The star plays only when the current score reaches the grid's first threshold; star2 and
        // star3 repeat this with their own thresholds.
        if (scorecur >= currentRound.grid.star1)
        {
            GameObject star = Base.getChildObjectByName(gameObject, "star1");
            star.GetComponent<Animation>().Play("star");
            Instantiate(ParticlesOnStars, star.transform);
        }
    }

    private void PlayStar2()
    {
        int scorecur = hudtarget.GetScore();
        if (scorecur >= currentRound.grid.star2)
        {
            GameObject star = Base.getChildObjectByName(gameObject, "star2");
            star.GetComponent<Animation>().Play("star");
            Instantiate(ParticlesOnStars, star.transform);
        }
    }

    private void PlayStar3()
    {
        int scorecur = hudtarget.GetScore();
        if (scorecur >= currentRound.grid.star3)
        {
            GameObject star = Base.getChildObjectByName(gameObject, "star3");
            star.GetComponent<Animation>().Play("star");
            Instantiate(ParticlesOnStars, star.transform);
        }
    }
    
    private void SetToplistOff()
    {
        GameObject curSpot = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        // The panel gets the slot's world position and world scale before it is parented to this
        // window, and the parent setter keeps that placement.
        curtoplist = Instantiate(toplistoff, curSpot.transform.position, Quaternion.identity);
        curtoplist.transform.localScale = curSpot.transform.lossyScale;
        curtoplist.transform.parent = gameObject.transform;
    }

    private void SetToplistOn()
    {
        GameObject curslot = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        curtoplist = Instantiate(topliston, curslot.transform.position, Quaternion.identity);
        curtoplist.transform.localScale = curslot.transform.lossyScale;
        curtoplist.transform.parent = gameObject.transform;
    }

    private void SetToplistPermissionsOff()
    {
        GameObject curslot = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        curtoplist = Instantiate(toplistpermissionoff, curslot.transform.position, Quaternion.identity);
        curtoplist.transform.localScale = curslot.transform.lossyScale;
        curtoplist.transform.parent = gameObject.transform;
    }

    void HandleOnFBLogin()
    {
        // After login the old panel is dropped and replaced by the friends or the permission
        // variant; the logged-out panel is never chosen here.
        Destroy(curtoplist);
        if (Base.isPermissionFriends)
        {
            SetToplistOn();
        }
        else
        {
            SetToplistPermissionsOff();
        }
    }
}
