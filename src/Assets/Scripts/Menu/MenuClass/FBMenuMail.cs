/*
 * Shows the incoming request list in the mail window. Start opens it in the FBMail phase, and
 * GetListMessages builds one row for each entry of Base.friendId. On close, Close hands control to
 * InterfaceController through SendMessagesReguests. CameraList is detached from the window in
 * Awake and re-attached in Close, so its transform stays independent while the window animates.
 * Accept-all marks every entry of Base.messageBox as 1 before closing, while each row marks only
 * its own entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class FBMenuMail : MenuWindow
{
	public GameObject messageSendRow;
	public GameObject messageAskRow;

	public GameObject messageSendKeyRow;
	public GameObject messageAskKeyRow;

	private List<GameObject> messageRows = new List<GameObject>();
	private GameObject cameraList;

	protected override void Awake()
	{
		base.Awake();

		// Unparenting keeps the list camera out of the window's open and close animation; Close
		// parents it back under the window.
		cameraList = Base.getChildObjectByName(gameObject, "CameraList");
		cameraList.transform.parent = null;
	}

	void Start()
    {
		OpenWindowAnim(Phases.FBMail);

		Button(Base.getChildObjectByName(gameObject, "b_close"), delegate
		{
			// Taps are ignored unless the window's own phase is current.
			if (Base.GamePhase == Phases.FBMail)
			CloseWindowAnim(delegate
			{
				Close();
			}, true);
		}, false, false);

		Button(Base.getChildObjectByName(gameObject, "b_acceptall"), delegate
		{
			if (Base.GamePhase == Phases.FBMail)
				CloseWindowAnim(delegate
				{
					// Base.messageBox must have at least Base.friendId.Count entries, because it
					// is indexed by the same row number.
					for (int i = 0; i < Base.friendId.Count; i++)
						Base.messageBox[i] = 1;
					Close();
				}, true);
		}, true, true);
	}

	void Close()
	{
		cameraList.transform.parent = gameObject.transform;
		Base.sendMessageToObject("InterfaceController", "SendMessagesReguests");
	}

	public void GetListMessages()
	{
		GameObject pivot = Base.getChildObjectByName(gameObject, "rows_pivot");
		// Rows start 3.9 pivot-scaled units above the window centre and step down 2 units each;
		// with lossyScale.y of 0.5, the first row sits at +1.95 and the second at +0.95.
		float startPlace = gameObject.transform.position.y + 3.9f * pivot.transform.lossyScale.y;

		Vector3 place = new Vector3(gameObject.transform.position.x, 
			startPlace, gameObject.transform.position.z - 0.1f);

		for(int i = 0; i < Base.friendId.Count; i++)
		{
			GameObject row;

			// messageType picks the prefab: 0 is ask, 1 is send, 2 is ask-key, and any other value
			// is send-key.
			if (Base.messageType[i] == 0) row = Instantiate(messageAskRow, place, base.transform.rotation);
			else if (Base.messageType[i] == 1) row = Instantiate(messageSendRow, place, base.transform.rotation);
			else if (Base.messageType[i] == 2) row = Instantiate(messageAskKeyRow, place, base.transform.rotation);
			else row = Instantiate(messageSendKeyRow, place, base.transform.rotation);

			// numRow is the row's index into the shared Base lists, which FBMessageRow reads for
			// the name, the photo and messageBox.
			row.GetComponent<FBMessageRow>().numRow = i;
			row.transform.localScale = pivot.transform.lossyScale;
			row.transform.parent = pivot.transform;

			place = new Vector3(place.x, place.y - 2.0f * pivot.transform.lossyScale.y, place.z);
			messageRows.Add(row);
		}
	}
}
