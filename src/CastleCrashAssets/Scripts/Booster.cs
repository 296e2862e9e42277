/*
 * A booster button that keeps its count through DataController's BoostersController. It reads the
 * stored count on start, and each use or purchase changes the count, writes it back with the
 * current time and redraws the number in the child named "text".
 */
using UnityEngine;

public class Booster : ButtonClass
{
    public int numbooster;
    public int countBooster;
    public string dateBooster;

    void Start()
    {
        DataController.instance.BoostersController.Read(numbooster, (BoosterClass Response) =>
        {
            countBooster = Response.count;
            dateBooster = Response.date.ToString();
        });
        ShowCount();
        // a tap in the player's turn uses the booster if one is left, else opens its buy menu
        Button(gameObject, delegate ()
        {
            // Taps outside the WaitUser phase do nothing.
            if (Base.GamePhase == Phases.WaitUser)
            {
                if (countBooster > 0)
                {
                    Base.hudBosters().BoosterTouch(numbooster);
                }
                else
                {
                    // The message name is built from the number, so booster 2 sends OpenBooster2.
                    Base.sendMessageToObject("InterfaceController", "OpenBooster" + numbooster);
                }
            }
        });
    }

    public void UseBooster()
    {
        countBooster--;
        Write();
    }

    // bought in its menu
    public void ActivateBooster()
    {
        countBooster++;
        Write();
    }

    void Write()
    {
        dateBooster = System.DateTime.Now.ToString();
        DataController.instance.BoostersController.Write(new BoosterClass(numbooster, countBooster, System.DateTime.Now));
        ShowCount();
    }

    void ShowCount()
    {
        Base.getChildObjectByName(gameObject, "text").GetComponent<TextMesh>().text = countBooster.ToString();
    }
}
