/*
 * Shows the player's coin total in the textCoins object and lets the plus button open the store.
 * The total is refreshed at Start and whenever the coins controller reports a change.
 */
using System.Collections.Generic;
using UnityEngine;

public class HudMapCoins : MonoBehaviour
{
    // Данные для отправки для аналитики
    private Dictionary<string, string> AnalyticsParametrs = new Dictionary<string, string>();
    private ButtonClass Buttons = new ButtonClass();

    private void OnEnable()
    {
        DataController.instance.CoinsController.OnCoinsChanged += checkCoins;
    }

    private void OnDisable()
    {
        DataController.instance.CoinsController.OnCoinsChanged -= checkCoins;
    }
    // Use this for initialization
    void Start ()
    {
        checkCoins();

        Buttons.Button(
            Base.getChildObjectByName(this.gameObject, "b_map_plus"),
            () =>
            {
                // The store opens from five phases: WaitUser, Pause, BoosterMenu, OutOfMoves and
                // MenuEarned. An analytics event is sent before the open request, using a new
                // dictionary each time so the same two keys can be added again.
                if ((Base.GamePhase == Phases.WaitUser) || (Base.GamePhase == Phases.Pause) || (Base.GamePhase == Phases.BoosterMenu) || (Base.GamePhase == Phases.OutOfMoves) || (Base.GamePhase == Phases.MenuEarned))
                {
                    AnalyticsParametrs = new Dictionary<string, string>();
                    AnalyticsParametrs.Add("ACTION", "MapCoins");
                    AnalyticsParametrs.Add("ACTIONPART", "OpenStore");
                    AnalyticsController.instance.ExtendedAnalytics(AnalyticsParametrs);

                    Base.sendMessageToObject("InterfaceController", "OpenStore");
                }
            }
        );
    }
	
    private void checkCoins()
    {
        // Looks the text up by name on each call, so it finds any active textCoins object in the
        // scene, not only one under this HUD.
        var coinsText = GameObject.Find("textCoins");

        TextMesh coinsTextMesh = coinsText.GetComponent<TextMesh>();

        coinsTextMesh.text = DataController.instance.CoinsController.coins.ToString();
    }
}
