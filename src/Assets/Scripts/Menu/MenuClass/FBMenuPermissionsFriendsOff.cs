/*
 * Popup that asks for friends permission again. Start saves the current game phase and switches to
 * FBInviteFriends. Closing by button or Escape, or pressing connect, restores that phase, clears
 * the sub-phase and destroys the object; connect also sends CallFBReAskPermissions. The popup
 * re-orients on each OnRotateSecond event while enabled.
 */
using UnityEngine;

public class FBMenuPermissionsFriendsOff : MonoBehaviour
{
	Phases prevPhase;

	//--- MonoMethods ------------------------------------------------------------

	private void OnEnable()
	{
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}

	private void OnDisable()
	{
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}

	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(gameObject);
	}

	void Start()
	{
		SetOrientScreen();

		prevPhase = Base.GamePhase;
		Base.GamePhase = Phases.FBInviteFriends;
	}

	void Update()
	{
		if (BaseController.touchEventBeganByObject(gameObject, "b_close") || Input.GetKeyDown(KeyCode.Escape))
		{
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy(gameObject);
		}

		if (BaseController.touchEventBeganByObject(gameObject, "b_connect"))
		{
			Base.sendMessageToObject("InterfaceController", "CallFBReAskPermissions");
			Base.GamePhase = prevPhase;
			Base.SubGamePhase = SubPhases.None;
			Destroy(gameObject);
		}
	}
}
