/*
 * Offers the player five extra moves for coins when a level runs out of moves. Start opens the
 * window, reads the price from the buy button's label and calls DeleteCat on the moves HUD.
 * Closing the window moves on to the failed menu. Buying either adds the moves or sends the player
 * to the store.
 */
using UnityEngine;

using System.Collections.Generic;

public class MenuOutOfMoves : MenuWindow {

    int priceFor5Moves;
    Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();

    void Start() 
    {
        OpenWindow(Phases.OutOfMoves, SubPhases.None);
        // int.Parse throws if the label is not a whole number.
        priceFor5Moves = int.Parse(Base.getChildObjectByName(Base.getChildObjectByName(gameObject,"b_buy5moves"),"price").GetComponent<TextMesh>().text);
        Base.hudMoves().DeleteCat();

        Button(Base.getChildObjectByName(gameObject, "b_close"), () =>
        {
            // After the window closes, InterfaceController is asked to open the failed menu.
            CloseWindow(() =>
            {
                Base.sendMessageToObject("InterfaceController", "OpenFailed");
            }, true);
        }, false, false);

        Button(Base.getChildObjectByName(gameObject, "b_buy5moves"), () =>
        {
            TryToBuy();
        }, true, false);
    }

    private void TryToBuy()
    {
        // With enough coins it adds 5 moves, charges the price, logs the sale, refreshes the HUD
        // cat and closes back to WaitUser; otherwise it logs the attempt and opens the store.
        if(DataController.instance.CoinsController.coins >= priceFor5Moves)
        {
            GameObject.Find("Hud_moves").GetComponent<HudMoves>().AddMoves(5);

            DataController.instance.CoinsController.coins -= priceFor5Moves;

            AnalyticsParametrs = new Dictionary<string, string>();
            AnalyticsParametrs.Add("ACTION", "MenuOutOfMoves_Level"+Base.curRound);
            AnalyticsParametrs.Add("ACTIONPART", "Buy5Moves");
            AnalyticsParametrs.Add("COINS", DataController.instance.CoinsController.coins.ToString());
            AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

            Base.hudMoves().CheckStateCat();

            CloseWindow(() =>
            {

            }, Phases.WaitUser);
        } else {
            AnalyticsParametrs = new Dictionary<string, string>();
            AnalyticsParametrs.Add("ACTION", "MenuOutOfMoves_Level"+Base.curRound);
            AnalyticsParametrs.Add("ACTIONPART", "OpenStore");
            AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

            Base.sendMessageToObject("InterfaceController", "OpenStore");
        }
    }
}
