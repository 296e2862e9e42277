/*
 * Shows the level details window before a round starts. It looks up the chosen level's Round among
 * the GameController's rounds and hides the stars the saved score has not earned. It lays out the
 * task icons, up to four booster slots and a toplist variant. The close button only plays the
 * closing animation, while the play button logs the level start and switches the play button's
 * animator. OnClickedEnd, given "b_play_pivot", either loads the Round scene or, with no energy
 * left, opens the energy window. ActivateBooster switches on shown boosters by their number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MenuLevelDetais : MenuWindow
{
    public GameObject toplistoff;
    public GameObject topliston;
    public GameObject toplistpermissionoff;
    int roundNum;
    GameController gamecontroller;
    GameObject curtoplist;
    Round currentRound;
    /// <summary>
    /// Holds the booster slot instances in pivot order. Index i matches slot i because SetBoosters
    /// adds exactly one entry per slot.
    /// </summary>
    List<GameObject> boosterscur = new List<GameObject>();

    private Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable, so a login while the window is enabled
        // replaces the toplist.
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
        OpenWindowAnim(Phases.LevelDetails);
        roundNum = Base.curRound;
        // Levels are numbered from 1, so level 1 reads rounds[0].
        currentRound = gamecontroller.rounds[roundNum - 1].GetComponent<Round>();
        setGridStars();
        Base.getChildObjectByName(gameObject, "textLevel").GetComponent<TextMesh>().text = "Level " + roundNum;
        SetTasks();
        SetBoosters();
        SetBottomFriends();
        Button(Base.getChildObjectByName(gameObject, "b_close"), () =>
        {
            if (Base.GamePhase == Phases.LevelDetails)
            {
                // Closing here loads nothing and spends no energy.
                CloseWindowAnim();

            }
        }, false, false);
        Button(Base.getChildObjectByName(gameObject, "b_play"), () =>
        {
            if (Base.GamePhase == Phases.LevelDetails)
            {
                AnalyticsParametrs = new Dictionary<string, string>();
                AnalyticsParametrs.Add("ACTION", "Level_Start" + Base.curRound);
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
                // No scene is loaded on this click; it only logs the start and sets the pivot
                // animator's StateButton to 1.
                Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_play"), "b_play_pivot").GetComponentInChildren<Animator>().SetInteger("StateButton", 1);
            }

        }, true, false);

    }

    void SetBottomFriends()
    {
        // Login state is checked only once synchronization has reached InternetAndLocalData; at
        // any other stage the logged-out toplist is shown.
        if (DataController.instance._stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData)
        {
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
        }
        else
        {
            SetToplistOff();
        }

    }

    /// <summary>
    /// Acts only for the name "b_play_pivot". A level starts only when energy is above zero. At
    /// zero the window still closes, but it sends OpenEnergyPlus to the InterfaceController object
    /// instead of loading the Round scene.
    /// </summary>
    void OnClickedEnd(string namebutton)
    {
        if (namebutton == "b_play_pivot")
        {
            if (DataController.instance.EnergyController.energy > 0)
            {
                CloseWindowAnim(() =>
                {
                    SceneManager.LoadScene("Round");
                });
            }
            else
            {
                CloseWindowAnim(() =>
                {
                    Base.sendMessageToObject("InterfaceController", "OpenEnergyPlus");
                });
            }
        }

    }

    void setGridStars()
    {
        // Stores the level's saved score in Base.levScoresBefore before the round is played.
        Base.levScoresBefore = DataController.instance.ScoresController.GetScore(roundNum);
        int s1 = gamecontroller.rounds[roundNum - 1].GetComponent<Round>().grid.star1;
        int s2 = gamecontroller.rounds[roundNum - 1].GetComponent<Round>().grid.star2;
        int s3 = gamecontroller.rounds[roundNum - 1].GetComponent<Round>().grid.star3;
        // Each star is hidden on its own when the saved score is below its threshold. For example,
        // with thresholds 1000/2000/3000 and a score of 2500, star1 and star2 stay shown and star3
        // is hidden.
        if (DataController.instance.ScoresController.GetScore(roundNum) < s1)
        {
            Base.getChildObjectByName(gameObject, "star1").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;

        }
        if (DataController.instance.ScoresController.GetScore(roundNum) < s2)
        {
            Base.getChildObjectByName(gameObject,"star2").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
        if (DataController.instance.ScoresController.GetScore(roundNum) < s3)
        {
            Base.getChildObjectByName(gameObject,"star3").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
    }


    void SetToplistOff()
    {
        GameObject container = Base.getChildObjectByName(gameObject, "m_menu_toplist");
        curtoplist = Instantiate(toplistoff, container.transform.position, Quaternion.identity);
        // The world scale is copied before parenting, and the parent assignment keeps the world
        // transform, so the toplist takes the container's on-screen size.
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

    void HandleOnFBLogin()
    {
        // The current toplist is destroyed first so only one remains. After login only the two
        // logged-in variants are possible.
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

    void SetBoosters()
    {

        Vector3 position;
        GameObject pivot;
        int countbooster = currentRound.boosters_lev.Length;
        // Only four pivots exist. A round listing 6 boosters, for example, fills pivot_booster_1
        // to pivot_booster_4 and ignores the rest.
        countbooster = (countbooster > 4) ? 4 : countbooster;
        for (int i = 0; i < countbooster; i++)
        {
            pivot = Base.getChildObjectByName(gameObject, "pivot_booster_" + (i + 1).ToString());
            position = pivot.transform.position;
            if (currentRound.boosters_lev[i] != null)
            {
                boosterscur.Add(Instantiate(currentRound.boosters_lev[i], position, Quaternion.identity));
                boosterscur[i].transform.localScale = pivot.transform.lossyScale;
                boosterscur[i].transform.parent = gameObject.transform;
            }
            // A null entry gets the GameController's lock prefab instead. The two checks exclude
            // each other, so each slot adds exactly one list entry.
            if (currentRound.boosters_lev[i] == null)
            {
                boosterscur.Add(Instantiate(gamecontroller.booster_lock, position, Quaternion.identity));
                boosterscur[i].transform.localScale = pivot.transform.lossyScale;
                boosterscur[i].transform.parent = gameObject.transform;

            }
        }
    }

    /// <summary>
    /// Calls ActivateBooster on every shown slot whose BoosterLev number matches, so slots with
    /// duplicate numbers are all activated.
    /// </summary>
    public void ActivateBooster(int num_booster)
    {
        for (int i = 0; i < boosterscur.Count; i++)
        {
            // An entry whose lookup throws, for instance one without a BoosterLev component, is
            // skipped and the loop goes on.
            try
            {
                if (boosterscur[i].GetComponent<BoosterLev>().numbooster == num_booster)
                {
                    boosterscur[i].GetComponent<BoosterLev>().ActivateBooster();
                }

            }
            catch { }

        }
    }

    void SetTasks()
    {
        //задачи
        {
            int taskCount = currentRound.tasks.Length;
            Vector3 position;
            GameObject pivot;
            for (int i = 0; i < taskCount; i++)
            {
                // Pivot names encode the task count and the index; pivot_task_2_1, for example, is
                // the second of two tasks.
                pivot = Base.getChildObjectByName(gameObject, "pivot_task_" + taskCount.ToString() + "_" + i.ToString());
                position = pivot.transform.position;
                GameObject task = Instantiate(currentRound.tasks[i].task, position, Quaternion.identity);
                task.transform.localScale = pivot.transform.lossyScale;
                task.transform.parent = gameObject.transform;
                // The check reads the prefab's ChipTask, and only score tasks get their required
                // count written onto the instance; other task types show the icon alone.
                if (currentRound.tasks[i].task.GetComponent<ChipTask>().typeChip == TypeChip.ChipScores)
                {
                    task.GetComponent<ChipTask>().SetTaskCount(currentRound.tasks[i].count);

                }
            }
        }
    }
}
