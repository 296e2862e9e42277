/*
 * Confirms that energy was added. Either button starts the close animation and returns the game to
 * the WaitUser phase.
 */
using UnityEngine;

public class MenuEnergyAdded : MenuWindow
{
	void Start ()
    {
        OpenWindowAnim(Phases.EnergyAdded);
        Button(Base.getChildObjectByName(gameObject, "close"), delegate ()
        {
            CloseWindowAnim();
            Base.GamePhase = Phases.WaitUser;
        }, false,false);
        Button(Base.getChildObjectByName(gameObject, "b_continue"), delegate ()
        {
            CloseWindowAnim();
            Base.GamePhase = Phases.WaitUser;
        },true,true);
	}
}
