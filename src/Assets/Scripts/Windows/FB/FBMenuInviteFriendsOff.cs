/*
 * Offers a connect button in the invite phase. Close only closes, while connect messages
 * InterfaceController to run CallFBLogin and then closes in any phase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FBMenuInviteFriendsOff : MenuWindow {

	// Use this for initialization
	void Start () {
		OpenWindowAnim(Phases.FBInviteFriends);

		Button (Base.getChildObjectByName (gameObject, "b_close"), () => {
			if(Base.GamePhase == Phases.FBInviteFriends) {
				CloseWindowAnim();
			}
		}, false, false);

		Button(Base.getChildObjectByName (gameObject, "b_connect"), () => {
			Base.sendMessageToObject("InterfaceController","CallFBLogin");
			CloseWindowAnim();
		}, true, true);

	}
}
