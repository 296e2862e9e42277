/*
 * Not-connected variant of the mail window: close just animates out, and connect asks
 * InterfaceController to start login and then closes whatever the phase.
 */
using UnityEngine;

public class FBMenuMailOff : MenuWindow
{
	void Start()
	{
		OpenWindowAnim(Phases.FBMail);

		Button(Base.getChildObjectByName(gameObject, "b_close"), delegate
		{
			if (Base.GamePhase == Phases.FBMail)
				CloseWindowAnim();
		}, false, false);

		Button(Base.getChildObjectByName(gameObject, "b_connect"), delegate
		{
			Base.sendMessageToObject("InterfaceController", "CallFBLogin");
			CloseWindowAnim();
		}, true, true);
	}
}
