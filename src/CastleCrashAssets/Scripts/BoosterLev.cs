using UnityEngine;

public class BoosterLev : ButtonClass
{
    public int numbooster;

    void Start()
    {
        // a tap on the level details opens its buy menu
        Button(gameObject, delegate ()
        {
            if (Base.GamePhase == Phases.LevelDetails)
            {
                Base.sendMessageToObject("InterfaceController", "OpenBoosterLev" + numbooster);
            }
        });
    }

    // bought in its menu: marked as taken into the round
    public void ActivateBooster()
    {
        Base.getChildObjectByName(gameObject, "bb_done").GetComponent<Renderer>().enabled = true;
    }
}
