/*
 * Runs a booster purchase window that works in both the Round and Menu scenes. Start opens the
 * window in the BoosterMenu phase, logs a TRY analytics event, finds its text labels, reads the
 * price from the buy button's label and loads the booster's stored count and date through
 * InitBooster. With enough coins, buying closes the window, then activates the booster in
 * whichever scene is active and takes the price; with too few coins it opens the store instead.
 * When hoursRenew is positive, CheckBoosterState runs every second and shows either "recharged" or
 * the time left until renewal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuBooster : MenuWindow
{
    public int numbooster;
    /// <summary>
    /// Length of the renewal period in hours; zero turns off the per-second countdown and blanks
    /// the recharge label.
    /// </summary>
    public int hoursRenew;
    private TextMesh textTime;
    private TextMesh textRecharge;
    private int countBooster;
    /// <summary>
    /// Date text from the stored booster record, parsed again on every countdown tick.
    /// </summary>
    private string dateBooster;
    private HudBosters hudboosters;
    private int price;

    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    protected override void OnEnable()
    {
        base.OnEnable();
        // OnEnable and OnDisable test the same field, so the subscribe and unsubscribe stay paired
        // as long as hoursRenew does not change while the window is enabled.
        if(hoursRenew > 0)
        {
            InterfaceController.OnEverySecond += CheckBoosterState;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (hoursRenew > 0)
        {
            InterfaceController.OnEverySecond -= CheckBoosterState;
        }
    }

    void Start()
    {
        OpenWindowAnim(Phases.BoosterMenu);

        AnalyticsParametrs = new Dictionary<string, string>();
        AnalyticsParametrs.Add("ACTION", "boosterRD" + numbooster + " Level" + Base.curRound);
        AnalyticsParametrs.Add("ACTIONPART", "TRY");
        AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

        textTime = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "m_booster"), "textTime").GetComponent<TextMesh>();
        textRecharge = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "m_booster"), "textRecharge").GetComponent<TextMesh>();
        // The booster HUD is looked up only in the Round scene, so hudboosters stays null in the
        // Menu scene.
        if (SceneManager.GetActiveScene().name == "Round")
        {
            hudboosters = GameObject.Find("Hud_boosters").GetComponent<HudBosters>();
        }
        TextMesh textprice = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_buy"), "price").GetComponent<TextMesh>();
        // The price is taken from the text shown on the buy button, so that label must hold a
        // plain integer or int.Parse throws.
        price = int.Parse(textprice.text);

        InitBooster();

        if(hoursRenew == 0)
        {
            textRecharge.text = string.Empty;
        }
        textTime.text = string.Empty;

        Button(Base.getChildObjectByName(gameObject, "b_close"), delegate ()
        {
            if (Base.GamePhase == Phases.BoosterMenu)
            {
                CloseWindowAnim(() => { return; }, true);
            }
        }, false, false);

        Button(Base.getChildObjectByName(gameObject, "b_buy"), delegate ()
        {
            if (Base.GamePhase == Phases.BoosterMenu)
            {
                if(DataController.instance.CoinsController.coins < price)
                {
                    AnalyticsParametrs = new Dictionary<string, string>();
                    AnalyticsParametrs.Add("ACTION", "OpenStore_BoosterRD" + numbooster + " Level_" + Base.curRound);
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
                    Base.sendMessageToObject("InterfaceController", "OpenStore");
                }
                else
                {
                    // Activation and the coin deduction run in the close callback, after the
                    // closing animation.
                    CloseWindowAnim(() =>
                    {
                        AnalyticsParametrs = new Dictionary<string, string>();
                        AnalyticsParametrs.Add("ACTION", "boosterRD" + numbooster + " Level_" + Base.curRound);
                        AnalyticsParametrs.Add("ACTIONPART", "BUY");
                        AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
                        if (SceneManager.GetActiveScene().name == "Round")
                        {
                            hudboosters.ActivateBooster(numbooster);
                        }
                        if (SceneManager.GetActiveScene().name == "Menu")
                        {
                            GameObject.FindWithTag("menu_level_details").GetComponent<MenuLevelDetais>().ActivateBooster(numbooster);
                        }
                        DataController.instance.CoinsController.coins -= price;
                    }, false);
                }
            }
        }, true, false);
    }

    void TryToBuy()
    {
        
    }

    void CheckBoosterState()
    {
        // While at least one booster is held, no countdown is shown.
        if (countBooster >= 1)
        {
            textTime.text = "recharged";
        }
        else
        {
            string textHours,textMinutes, textSeconds;
            System.TimeSpan dateDif = System.DateTime.Now - System.DateTime.Parse(dateBooster);
            // Days are folded into hours so that periods longer than a day still count correctly.
            int countHours = dateDif.Days * 24 + dateDif.Hours;
            int countMinutes = dateDif.Minutes;
            int countSeconds = dateDif.Seconds;
            // Counts down from (hoursRenew-1):59:59. With hoursRenew 24 and 2h 15m 30s elapsed,
            // this gives 21, 44 and 29, shown as "21:44:29".
            int hoursLeft = (hoursRenew - 1) - countHours;
            int minutesLeft = 59 - countMinutes;
            int secondsLeft = 59 - countSeconds;

            if (hoursLeft < 10) { textHours = "0" + hoursLeft.ToString(); } else { textHours = hoursLeft.ToString(); }
            if (minutesLeft < 10) { textMinutes = "0" + minutesLeft.ToString(); } else { textMinutes = minutesLeft.ToString(); };
            if (secondsLeft < 10) { textSeconds = "0" + secondsLeft.ToString(); } else { textSeconds = secondsLeft.ToString(); }

            // Once the hours go negative the period has passed, and the label keeps its last text.
            if (hoursLeft >= 0 & minutesLeft >= 0 & secondsLeft >= 0)
            {
                textTime.text = textHours + ":" + textMinutes + ":" + textSeconds;
            }
            if (hoursLeft == 0 & minutesLeft == 0 & secondsLeft == 0)
            {
                textTime.text = "recharged";
            }
        }
    }

    void InitBooster()
    {
        // Fills the stored count and date that CheckBoosterState reads.
        DataController.instance.BoostersController.Read(numbooster, (BoosterClass Response) =>
        {
            countBooster = Response.count;
            dateBooster = Response.date.ToString();
        });
    }
}
