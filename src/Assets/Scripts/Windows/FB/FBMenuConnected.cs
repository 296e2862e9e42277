/*
 * Shows the connected notice. Its OK button opens the invite-friends window, except in the Load
 * scene, where closing loads the Menu scene instead.
 */
using UnityEngine;

using UnityEngine.SceneManagement;


public class FBMenuConnected : MenuWindow {

	// Use this for initialization
	void Start () {		
		OpenWindowAnim(Phases.FBConnected);

		Button("b_ok", () => 
		{
			if(!(SceneManager.GetActiveScene().name == "Load"))
			{
				Base.sendMessageToObject("InterfaceController", "OpenInviteFriends");
				CloseWindowAnim();
			}
			else
			{
				CloseWindowAnim(delegate() {SceneManager.LoadScene("Menu");});
			}
		});
	}
}
