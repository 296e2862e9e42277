/*
 * Shows a chest booster notice; OK closes it and then asks the interface controller to open the
 * level details.
 */
using UnityEngine;

public class MenuChestBooster : MenuWindow
{
    void Start()
    {
        OpenWindow(Phases.BoosterMenu,SubPhases.None);
        Button(Base.getChildObjectByName(gameObject, "b_ok"), delegate ()
        {
            CloseWindow(() => 
            {
                Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
            }, true);

        }, false, false);
    }
}
