/*
 * Opens the send-lives window, which lists in-app friends as FBFriendRow entries, all ticked at
 * first, inside a scroll area dragged by touch. The scroll camera sits outside the window while it
 * is open and is put back under it in each close callback. Sending closes the window, then hands
 * every row's User to AskLives on the social network controller.
 */
using UnityEngine;

using System.Collections.Generic;

public class FBMenuAskFriends : MenuWindow {
	public GameObject friendRow;
	private List<GameObject> friendRows = new List<GameObject>();

	private GameObject cameraList;

	List<User> usersToAsk = new List<User> ();

	/// <summary>
	/// The camera list is moved to the scene root and switched off. Start turns it on, and the
	/// close callbacks re-attach it.
	/// </summary>
	protected override void Awake() {
		base.Awake ();

		cameraList = Base.getChildObjectByName (gameObject, "CameraList");
		cameraList.transform.parent = null;
		cameraList.SetActive(false);
	}

	[SerializeField] private MovementEnertionByTouchParams _inertionControll;

	// Use this for initialization
	void Start () {
		OpenWindowAnim(Phases.FBSendLives);
		cameraList.SetActive (true);
		int count = DataController.instance.socialNetworkController.CountInAppFriends ();

		usersToAsk = new List<User>(DataController.instance.socialNetworkController.GetRandomInAppUsers ());

		CheckBoxOnOff (true);
		getListAskFriends();
		
		// The scroll range grows 0.6 per friend beyond four: 10 friends give 6 × 0.6 = 3.6. Four
		// or fewer friends give a near-zero limit instead of zero.
		count = count >= 4 ? count - 4 : 0;

		_inertionControll = new MovementEnertionByTouchParams(Base.getChildObjectByName(gameObject, "rows_pivot"), 0f, count > 0 ? count*0.6f : 0.000001f);
		Button(Base.getChildObjectByName (gameObject, "b_close"), () => {
			if(Base.GamePhase == Phases.FBSendLives) {
				CloseWindowAnim(delegate() {cameraList.transform.parent = gameObject.transform;});
			}
		}, false, false);
		
		Button(Base.getChildObjectByName (gameObject, "b_select_all"), () => {
			if(Base.GamePhase == Phases.FBSendLives) {	
				// The header tick's renderer is the select-all state, so a tap applies its
				// opposite to the header and every row.
				if(!IsSelectAll()) {
					CheckBoxOnOff(true);
					CheckBoxRowsOnOff(true);
				}
				else {
					CheckBoxOnOff(false);
					CheckBoxRowsOnOff(false);
				}
			}
		}, false, false);
		
		Button (Base.getChildObjectByName (gameObject, "b_send"), () => {
			if(Base.GamePhase == Phases.FBSendLives) {	
				CloseWindowAnim(delegate() {cameraList.transform.parent = gameObject.transform; AskLives();}, true);
			}
		}, false, false);
	}

	void Update () {		
		if (BaseController.touchEvent(PhasesTouch.Began))
		{	
			_inertionControll.TapStart();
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

	private void getListAskFriends() {
		GameObject askRows = Base.getChildObjectByName (gameObject, "rows_pivot");
		// Rows start 3.9 pivot-scaled units above the window and step down 2 units: at scale 1
		// they sit at +3.9, +1.9 and −0.1.
		float orientation = gameObject.transform.position.y + (3.9f * askRows.transform.lossyScale.y);
		Vector3 line = new Vector3 (gameObject.transform.position.x, orientation, gameObject.transform.position.z - 0.1f);
		for (int i = 0; i < usersToAsk.Count; i++) {
			GameObject newRowAsk = Instantiate(friendRow,line,base.transform.rotation);
			newRowAsk.GetComponent<FBFriendRow>().userInfo = usersToAsk[i];
			// transform.parent keeps world scale when reparenting, so this sets each row's final
			// world scale to the pivot's.
			newRowAsk.transform.localScale = askRows.transform.lossyScale; // apply scale parent transfrom to child transform
			newRowAsk.transform.parent = askRows.transform; // change parent object
			line = new Vector3(line.x,line.y - 2f * askRows.transform.lossyScale.y,line.z);
			
			friendRows.Add(newRowAsk);
		}
	}
	
	private void CheckBoxRowsOnOff(bool on) {
		foreach (GameObject rows in friendRows) {
			rows.GetComponent<FBFriendRow>().CheckBoxOnOff(on);
		}
	}
	
	/// <summary>
	/// Takes every row's User whatever its tick; each tick was already pushed through
	/// UpdateUserData.
	/// </summary>
	private void AskLives() {
		List<User> users = new List<User>();

		foreach (GameObject rows in friendRows) {
			users.Add(rows.GetComponent<FBFriendRow>().userInfo);
		}

		DataController.instance.socialNetworkController.AskLives (users);
	}

	private void CheckBoxOnOff(bool on) {
		Base.getChildObjectByName (gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = on;
	}
	
	private bool IsSelectAll() {
		return Base.getChildObjectByName (gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled;
	}
}
