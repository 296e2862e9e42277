/*
 * Shows the level-failed window. On Start it caches the controller, the HUD and the round object
 * in the scene. It then fills in the level title and the progress for each task. It also places
 * one of three toplist variants, chosen by Facebook login and friends permission. The close and
 * replay buttons both log the failure with the HUD score, push a phase onto Base.PhasesStack,
 * spend one energy and load the Menu scene. A login event that arrives while the window is enabled
 * swaps the toplist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MenuFailed : MenuWindow
{
    public GameObject toplistoff;
    public GameObject topliston;
    public GameObject toplistpermissionoff;
    /// <summary>
    /// The toplist instance currently shown. HandleOnFBLogin destroys it before placing a
    /// replacement, so at most one exists at a time.
    /// </summary>
    GameObject curtoplist;

    GameController gamecontroller;
    Round currentRound;
    int roundNum;
    HudTarget hudtarget;
    /// <summary>
    /// Rebuilt before each analytics call, because Dictionary.Add throws on a key that is already
    /// present.
    /// </summary>
    private Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable, so only an enabled window reacts to a login.
        InterfaceController.OnFBLogin += HandleOnFBLogin;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        InterfaceController.OnFBLogin -= HandleOnFBLogin;
    }


    void Start()
    {
        gamecontroller = GameObject.Find("GameController").GetComponent<GameController>();
        hudtarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
        OpenWindowAnim(Phases.MenuFailed);
        roundNum = Base.curRound;
        // The round comes from the object tagged "round" in the current scene, not from the
        // GameController's list, so the tasks listed are those of the round just played.
        currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
        Base.getChildObjectByName(gameObject, "textLevel").GetComponent<TextMesh>().text = "Level " + roundNum;
        SetTasks();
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

		Button(Base.getChildObjectByName(gameObject,"b_close"), () => {
			// Clicks are ignored unless the current phase is MenuFailed.
			if (Base.GamePhase == Phases.MenuFailed) {
                CloseWindow(() => {
                    AnalyticsParametrs = new Dictionary<string, string>();
                    // On level 7, for example, the ACTION value is "Level_failed7".
                    AnalyticsParametrs.Add("ACTION", "Level_failed" + Base.curRound);
                    AnalyticsParametrs.Add("ACTIONPART", "IsContinue_false");
                    AnalyticsParametrs.Add("SCORE", hudtarget.GetScore().ToString());
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
                    // These steps match the replay button except for the phase pushed (WaitUser
                    // rather than Replay) and the IsContinue_false flag; both spend one energy
                    // before loading Menu.
                    Base.PhasesStack.Push(Phases.WaitUser);
					DataController.instance.EnergyController.energy --;
                    SceneManager.LoadScene("Menu");
                });
            }
        }, false, false);
        Button(Base.getChildObjectByName(gameObject,"b_reply"), () => {
	        if (Base.GamePhase == Phases.MenuFailed) {
                CloseWindow(() => {
                    AnalyticsParametrs = new Dictionary<string, string>();
                    AnalyticsParametrs.Add("ACTION", "Level_failed" + Base.curRound);
                    AnalyticsParametrs.Add("ACTIONPART", "IsContinue_true");
                    AnalyticsParametrs.Add("SCORE", hudtarget.GetScore().ToString());
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
                    Base.PhasesStack.Push(Phases.Replay);
                    DataController.instance.EnergyController.energy--;
                    SceneManager.LoadScene("Menu");
                });
            }
        }, true, true);

    }

    void SetToplistOff()
    {
        GameObject container = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        curtoplist = Instantiate(toplistoff, container.transform.position, Quaternion.identity);
        // Scale is copied from the container's world scale while the copy is still unparented.
        // Assigning the parent afterwards keeps the world transform, so the toplist matches the
        // container's on-screen size.
        curtoplist.transform.localScale = container.transform.lossyScale;
        curtoplist.transform.parent = gameObject.transform;
    }

    void SetToplistOn()
    {
        GameObject container = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        curtoplist = Instantiate(topliston, container.transform.position, Quaternion.identity);
        curtoplist.transform.localScale = container.transform.lossyScale;
        curtoplist.transform.parent = gameObject.transform;
    }

    void SetToplistPermissionsOff()
    {
        GameObject container = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        curtoplist = Instantiate(toplistpermissionoff, container.transform.position, Quaternion.identity);
        curtoplist.transform.localScale = container.transform.lossyScale;
        curtoplist.transform.parent = gameObject.transform;
    }



    void SetTasks()
    {
        //задачи
        {
            int taskCount = currentRound.tasks.Length;
            for (int i = 0; i < taskCount; i++)
            {
                // Pivot names encode the task count and the index. With 3 tasks, for example, they
                // are pivot_task_3_0 to pivot_task_3_2, so each task count needs its own set of
                // pivots in the window.
                GameObject pvtask = Base.getChildObjectByName(gameObject, "pivot_task_" + taskCount.ToString() + "_" + i.ToString());
                GameObject task = Instantiate(currentRound.tasks[i].task, pvtask.transform.position, Quaternion.identity);
                task.transform.localScale = pvtask.transform.lossyScale;
                task.transform.parent = gameObject.transform;
                GameObject pivtcount = Base.getChildObjectByName(pvtask, "pivot_task_count");
                int curcount = hudtarget.GetTaskCountAll(i);
                int needcount = currentRound.tasks[i].count;
                // Progress text is added only for these four round types; other types show the
                // task icon without a count.
                if (currentRound.typround == RoundType.Standart || currentRound.typround == RoundType.Crystal || currentRound.typround == RoundType.Sand || currentRound.typround == RoundType.Scores)
                {
                    GameObject textcount;
                    // Reaching the target counts as complete. For example, 12 of 10 picks the
                    // complete prefab and shows "12/10", while 9 of 10 picks the failed prefab.
                    if (curcount >= needcount)
                    {
                        textcount = Instantiate(gamecontroller.task_count_complete_text, pivtcount.transform.position, Quaternion.identity);

                    }
                    else
                    {
                        textcount = Instantiate(gamecontroller.task_count_failed_text, pivtcount.transform.position, Quaternion.identity);

                    }
                    Base.getChildObjectByName(textcount, "text").GetComponent<TextMesh>().text = curcount + "/" + needcount;
                    textcount.transform.localScale = pivtcount.transform.lossyScale;
                    textcount.transform.parent = gameObject.transform;
                }
            }
        }
    }

    void HandleOnFBLogin()
    {
        // The old toplist is removed first, since only one should exist. The logged-out variant is
        // never chosen here.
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
