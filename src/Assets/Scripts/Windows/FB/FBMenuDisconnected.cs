using UnityEngine;

public class FBMenuDisconnected : MenuWindow {

	// Use this for initialization
	void Start () {
		OpenWindowAnim(Phases.FBDisconnected);

		Button("b_ok", () => 
		{
			// The ok button only closes the window and triggers nothing else.
			CloseWindowAnim();
		});
	}
}
