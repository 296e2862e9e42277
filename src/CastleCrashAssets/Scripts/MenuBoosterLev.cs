/*
 * Sells a level booster from a window opened in the BoosterMenu phase, with the price read from
 * the buy button's label. If coins fall short, TryToBuy sends the player to the store. Otherwise,
 * in the Menu scene it records the booster in Base.boosterlev and activates it on the level
 * details window; it then takes the price, logs the purchase and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuBoosterLev : MenuWindow
{
    public int numbooster;

    private int price;

    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    void Start()
    {
        OpenWindowAnim(Phases.BoosterMenu);

        TextMesh textprice = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "b_buy"), "price").GetComponent<TextMesh>();
        price = int.Parse(textprice.text);

        // Unlike the buy button, close does not check the game phase.
        Button(Base.getChildObjectByName(gameObject, "b_close"), delegate ()
        {
            CloseWindowAnim();
        }, false, false);

        Button(Base.getChildObjectByName(gameObject, "b_buy"), delegate ()
        {
            if (Base.GamePhase == Phases.BoosterMenu)
            {
                TryToBuy();
            }
        }, false, false);
    }

    void TryToBuy()
    {
        if (DataController.instance.CoinsController.coins < price)
        {
            AnalyticsParametrs = new Dictionary<string, string>();
            AnalyticsParametrs.Add("ACTION", "OpenStore_BoosterLD" + numbooster + " Level" + Base.curRound);
            AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
            Base.sendMessageToObject("InterfaceController", "OpenStore");
        }
        else
        {
            if(SceneManager.GetActiveScene().name == "Menu")
            {
                Base.boosterlev.Add(numbooster);
                GameObject.FindWithTag("menu_level_details").GetComponent<MenuLevelDetais>().ActivateBooster(numbooster);
            }
            // The deduction runs before the analytics entry, so COINS reports the balance after
            // payment; it also runs outside the Menu-scene check.
            DataController.instance.CoinsController.coins -= price;
            AnalyticsParametrs = new Dictionary<string, string>();
            AnalyticsParametrs.Add("ACTION", "BoosterLD" + numbooster + " Level" + Base.curRound);
            AnalyticsParametrs.Add("ACTIONPART", "BUY");
            AnalyticsParametrs.Add("COINS", DataController.instance.CoinsController.coins.ToString());
            AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);
            CloseWindowAnim();
        }
    }
}
