/*
 * Lets the player send lives to a random set of in-app users. Start fetches the users from
 * socialNetworkController, builds one FBFriendRow per user under rows_pivot, and sets up touch
 * inertia scrolling for that pivot. The header checkbox renderer's visibility is the select-all
 * state, and toggling it sets every row's checkbox to match. Send closes with animation and then
 * passes the user of every row to socialNetworkController.SendLives; close only re-attaches the
 * camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class FBMenuSendLives : MenuWindow
{
	public GameObject friendRow;
	private List<GameObject> friendRows = new List<GameObject>();
	private GameObject cameraList;
	private List<User> usersToSendLives = new List<User>();

	[SerializeField]
	private MovementEnertionByTouchParams _inertionControll = null;

	protected override void Awake()
	{
		base.Awake();

		// The list camera is detached and hidden until Start, then parented back to the window in
		// both close callbacks.
		cameraList = Base.getChildObjectByName(gameObject, "CameraList");
		cameraList.transform.parent = null;
		cameraList.SetActive(false);
	}

	void Start()
	{
		OpenWindowAnim(Phases.FBSendLives);

		cameraList.SetActive(true);

		// The scroll range uses the in-app friend count, not the number of rows built from
		// GetRandomInAppUsers.
		int countFriendsWhoPlayGame = DataController.instance.socialNetworkController.CountInAppFriends();
		usersToSendLives = new List<User>(DataController.instance.socialNetworkController.GetRandomInAppUsers());
		CheckBoxOnOff(true);
		getListAskFriends();

		// The scroll range grows by 0.6 for each friend beyond the four that fit: 7 friends give 3
		// extra and a range of 1.8. With four or fewer friends, a tiny non-zero value is used
		// instead of 0.
		int countIterationsForInertionControll = countFriendsWhoPlayGame > 4 ? countFriendsWhoPlayGame - 4 : 0;

		_inertionControll = new MovementEnertionByTouchParams(
		    Base.getChildObjectByName(gameObject, "rows_pivot"),
		    0.0f,
		    countIterationsForInertionControll * 0.6f > 0 ? countIterationsForInertionControll * 0.6f : 0.000001f
		);

		Button(Base.getChildObjectByName(gameObject, "b_close"), delegate
		{
			if (Base.GamePhase == Phases.FBSendLives)
				CloseWindowAnim(delegate
				{
					cameraList.transform.parent = gameObject.transform;
				}, false);
		}, false, false);

		Button(Base.getChildObjectByName(gameObject, "b_select_all"), delegate
		{
			if (Base.GamePhase == Phases.FBSendLives)
			{
				if (!IsSelectAll())
				{
					CheckBoxOnOff(true);
					CheckBoxRowsOnOff(true);
				}
				else
				{
					CheckBoxOnOff(false);
					CheckBoxRowsOnOff(false);
				}
			}
		}, false, false);

		Button(Base.getChildObjectByName(gameObject, "b_send"), delegate
		{
			if (Base.GamePhase == Phases.FBSendLives)
				CloseWindowAnim(delegate
				{
					cameraList.transform.parent = gameObject.transform;
					SendLives();
				}, true);
		}, true, true);
	}

	private void Update()
	{
		if (BaseController.touchEvent(PhasesTouch.Began))
		{
			// TapStart fires only when the touch ray hits this window's own collider, so drags
			// that begin elsewhere don't start a scroll; Moved and Ended events are passed on
			// every time.
			RaycastHit[] hitInfos = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));

			foreach (RaycastHit hit in hitInfos)
			{
				if (hit.collider.gameObject == gameObject)
				{
					_inertionControll.TapStart();
				}
			}
		}

		if (BaseController.touchEvent(PhasesTouch.Moved))
		{
			_inertionControll.TapUpdate();
		}

		if (BaseController.touchEvent(PhasesTouch.Ended))
		{
			_inertionControll.TapStop();
		}
	}

	void getListAskFriends()
	{
		GameObject pivot = Base.getChildObjectByName(gameObject, "rows_pivot");
		// Same layout as the mail list: the first row is 3.9 pivot-scaled units above the window
		// centre, and each next row is 2 units lower.
		float startPlace = gameObject.transform.position.y + 3.9f * pivot.transform.lossyScale.y;

		Vector3 place = new Vector3(gameObject.transform.position.x,
		    startPlace, gameObject.transform.position.z - 0.1f);

		for (int i = 0; i < usersToSendLives.Count; i++)
		{
			GameObject row = Instantiate(friendRow, place, base.transform.rotation);

			row.GetComponent<FBFriendRow>().userInfo = usersToSendLives[i];
			row.transform.localScale = pivot.transform.lossyScale;
			row.transform.parent = pivot.transform;

			place = new Vector3(place.x, place.y - 2.0f * pivot.transform.lossyScale.y, place.z);
			friendRows.Add(row);
		}
	}

	void CheckBoxRowsOnOff(bool on)
	{
		foreach (var item in friendRows)
		{
			item.GetComponent<FBFriendRow>().CheckBoxOnOff(on);
		}
	}

	void SendLives()
	{
		List<User> users = new List<User>();

		foreach (var item in friendRows)
		{
			users.Add(item.GetComponent<FBFriendRow>().userInfo);
		}

		DataController.instance.socialNetworkController.SendLives(users);
	}

	void CheckBoxOnOff(bool on)
	{
		// The visibility of the b_checkbox_on sprite is the only select-all flag, and IsSelectAll
		// reads the same renderer back.
		Base.getChildObjectByName(gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = on;
	}

	bool IsSelectAll()
	{
		return Base.getChildObjectByName(gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled;
	}
}
