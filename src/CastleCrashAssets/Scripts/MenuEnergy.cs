/*
 * Runs the out-of-energy window in the Energy phase. While enabled, it listens for the energy
 * controller's timer event and shows either "recharged" at full energy or the minutes and seconds
 * until the next refill. With enough coins, buying closes the window, then fills energy to the
 * maximum, takes the price read from the buy label and opens the energy-added window; with too few
 * coins it opens the store. The ask-friends control is shown only when logged in to Facebook and
 * acts only then.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class MenuEnergy : MenuWindow
{
    private TextMesh texttimer;
    private int price;

    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    protected override void OnEnable()
    {
        base.OnEnable();
        DataController.instance.EnergyController.OnEnergyTimerChanged += CheckEnergyState;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        DataController.instance.EnergyController.OnEnergyTimerChanged -= CheckEnergyState;
    }

    void Start()
    {
        OpenWindowAnim(Phases.Energy);
        texttimer = Base.getChildObjectByName(gameObject, "textTimerEnergy").GetComponent<TextMesh>();
        TextMesh textprice = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "map_m_buylives"), "price").GetComponent<TextMesh>();
        // The price is whatever integer the buy label shows; non-numeric text makes int.Parse
        // throw.
        price = int.Parse(textprice.text);
        GameObject fbaskfriends = GameObject.Find("fb_b_askfriends");
        // Hides or shows the ask-friends label and icon by turning their renderers off or on.
        if (!FB.IsLoggedIn)
        {
            Base.getChildObjectByName(fbaskfriends, "text_ask").GetComponent<TextMesh>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(fbaskfriends, "b_facebook").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
        }
        else
        {
            Base.getChildObjectByName(fbaskfriends, "text_ask").GetComponent<TextMesh>().GetComponent<Renderer>().enabled = true;
            Base.getChildObjectByName(fbaskfriends, "b_facebook").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
        }

        Button(Base.getChildObjectByName(gameObject, "b_close"), delegate ()
        {
            if (Base.GamePhase == Phases.Energy)
            {
                CloseWindowAnim();

            }
        }, false, false);
        Button(Base.getChildObjectByName(gameObject, "b_buy"), delegate ()
        {
            if (Base.GamePhase == Phases.Energy)
            {
                TryToBuy();
            }
        },true,true);
        Button(Base.getChildObjectByName(gameObject, "fb_b_askfriends"), delegate ()
        {
            if (Base.GamePhase == Phases.Energy && FB.IsLoggedIn)
            {
                CloseWindowAnim(() =>
                {
                    Base.sendMessageToObject("InterfaceController", "OpenAskLifes");
                },true);
            }
        }, true, true);
    }

    private void CheckEnergyState()
    {
        // Energy at or above the maximum shows "recharged" instead of a countdown.
        if (DataController.instance.EnergyController.energy >= DataController.instance.EnergyController.MaxCountOfLifes)
        {
            texttimer.text = "recharged";
        }
        else
        {
            string TextMin, TextSec;
            // Only minutes and seconds are shown, each padded to two digits, so a timer of 4 min 7
            // s reads "04:07"; any hours part is not shown.
            System.TimeSpan timeleft = DataController.instance.EnergyController.timer;

            if (timeleft.Minutes < 10) { TextMin = "0" + timeleft.Minutes.ToString(); } else { TextMin = timeleft.Minutes.ToString(); };
            if (timeleft.Seconds < 10) { TextSec = "0" + timeleft.Seconds.ToString(); } else { TextSec = timeleft.Seconds.ToString(); }

            texttimer.text = TextMin + ":" + TextSec;
        }
    }

    void TryToBuy()
    {
        if (DataController.instance.CoinsController.coins >= price)
        {
            // Energy and coins change only in the close callback, after the closing animation.
            CloseWindowAnim(() =>
            {
                DataController.instance.EnergyController.energy = DataController.instance.EnergyController.MaxCountOfLifes;
                DataController.instance.CoinsController.coins -= price;

                AnalyticsParametrs = new Dictionary<string, string>();
                // Logs the balance after the price is taken.
                AnalyticsParametrs.Add("ACTION", "Buy_coins_from_map");
                AnalyticsParametrs.Add("COINS", DataController.instance.CoinsController.coins.ToString());
                AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                Base.sendMessageToObject("InterfaceController", "OpenEnergyAdded");
            },true);
        }
        else
        {
            AnalyticsParametrs = new Dictionary<string, string>();
            AnalyticsParametrs.Add("ACTION", "Open_store_by_Menu_Energy");
            AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
            Base.sendMessageToObject("InterfaceController", "OpenStore");
        }
    }
}
