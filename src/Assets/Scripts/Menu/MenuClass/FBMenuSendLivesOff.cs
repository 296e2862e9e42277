using UnityEngine;

public class FBMenuSendLivesOff : MenuWindow
{
	void Start()
	{
		// Same flow as the mail-offline window. Connect closes without checking the phase.
		OpenWindowAnim(Phases.FBSendLives);

		Button(Base.getChildObjectByName(gameObject, "b_close"), delegate
		{
			if (Base.GamePhase == Phases.FBSendLives)
				CloseWindowAnim();
		}, false, false);

		Button(Base.getChildObjectByName(gameObject, "b_connect"), delegate
		{
			Base.sendMessageToObject("InterfaceController", "CallFBLogin");
			CloseWindowAnim();
		}, true, true);
	}
}
