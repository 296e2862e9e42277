/*
 * Opens the invite window. Once the open animation calls back, it builds ticked FBFriendRow
 * entries for random invitable friends, shows the earned count and up to three sample portraits,
 * and wires its buttons. Send closes the window and asks the controller to send the invite
 * requests. Close instead clears every invitable friend's tick in the controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class FBMenuInviteFriends : MenuWindow {

	public GameObject friendRow;
	private List<GameObject> friendRows = new List<GameObject>();
	
	private GameObject cameraList;

	List<User> UsersToInvite = new List<User> ();

	/// <summary>
	/// The camera list is moved to the scene root and hidden until the open callback shows it; both
	/// close paths re-attach it.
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
		// Rows, the scroll limits and the buttons below are set up only once this callback runs.
		OpenWindowAnim(Phases.FBInviteFriends, SubPhases.None, delegate {
			UsersToInvite = new List<User>(DataController.instance.socialNetworkController.GetRandomInvitableUsers ());
			getListInviteFriends ();
			CheckBoxOnOff (true);
			// Rows are ticked before their own Start runs. That Start later writes Box from the
			// tick and then ticks the row again.
			CheckBoxRowsOnOff (true);

			// Установка количества заработанных монет
			SetEarned ();
			SetRandomPortraits();

			cameraList.SetActive (true);
			int count = DataController.instance.socialNetworkController.CountInvitableFriends ();

			// Past four friends the scroll limit grows by 0.6 each: 9 friends give 5 × 0.6 = 3.0.
			count = count >= 4 ? count - 4 : 0;
			_inertionControll = new MovementEnertionByTouchParams (Base.getChildObjectByName (gameObject, "rows_pivot"), 0f, count > 0 ? count * 0.6f : 0.000001f);
		
			Button (Base.getChildObjectByName (gameObject, "b_close"), () => {
				if(Base.GamePhase == Phases.FBInviteFriends) {
					CloseWindowAnim(delegate() {cameraList.transform.parent = gameObject.transform; DataController.instance.socialNetworkController.InvitableFriendsUncheckAllBoxes();});
				}
			}, false, false);

			Button(Base.getChildObjectByName (gameObject, "b_send"), () => {
				if(Base.GamePhase == Phases.FBInviteFriends) {
					CloseWindowAnim(delegate() { 
						cameraList.transform.parent = gameObject.transform; 
						// The coin count comes back through this callback; zero opens nothing.
						DataController.instance.socialNetworkController.SendInviteRequests(delegate (int coinsCount) { 
							if(coinsCount > 0){
								Base.interfaceController().OpenMenu(Base.interfaceController().earnedCoinsMenu).GetComponent<MenuEarnedCoins>().SetCoins(coinsCount);
							}} 
						);
					});
				}
			}, true, true);
		
			Button (Base.getChildObjectByName (gameObject, "b_select_all"), () => {
				if(Base.GamePhase == Phases.FBInviteFriends) {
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

		});
	}

	void Update () {		
		if (BaseController.touchEvent(PhasesTouch.Began))
		{	
			// TapStart fires only when the pointer ray hits this window's own collider, so presses
			// elsewhere never start a drag. Move and end are forwarded every frame.
			RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
			foreach (RaycastHit hit in hits)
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

	#region {random set}
	
	private void getListInviteFriends() {
		GameObject inviteRows = Base.getChildObjectByName (gameObject, "rows_pivot");
		// Rows start 1 pivot-scaled unit above the window and step down 1.8: at scale 1 they sit
		// at +1, −0.8 and −2.6.
		float orientation = gameObject.transform.position.y + (1f * inviteRows.transform.lossyScale.y);
		Vector3 line = new Vector3 (gameObject.transform.position.x, orientation, gameObject.transform.position.z - 0.1f);

		if(UsersToInvite.Count > 0) {

			for (int i = 0; i < UsersToInvite.Count; i++) {
				GameObject newRowInvite = Instantiate(friendRow,line,base.transform.rotation);

				newRowInvite.GetComponent<FBFriendRow>().userInfo = UsersToInvite[i];
				newRowInvite.transform.localScale = inviteRows.transform.lossyScale; // apply scale parent transfrom to child transform
				newRowInvite.transform.parent = inviteRows.transform; // change parent object
				line = new Vector3(line.x,line.y - 1.8f * inviteRows.transform.lossyScale.y,line.z);
				
				friendRows.Add(newRowInvite);
			}
		}
	}

	/// <summary>
	/// Builds 0..count-1 and swaps each slot with an index from Random.Range(0, count-1), whose
	/// integer upper bound is exclusive. With count 3, each swap picks 0 or 1. A count of zero or
	/// less returns an empty list.
	/// </summary>
	private List<int> ShuffleInviteFriendsList(int count) {
		List<int> mix = new List<int>();

		if (count > 0) {
			// Инициализация массива.
			for (int i = 0; i < count; i++)
			{
				mix.Add(i);	
			}

			// Перемешивание.
			int random;
			int swap;

			for (int i = 0; i < count; i++)
			{
				random = UnityEngine.Random.Range(0, count-1);
				swap = mix[i];
				mix[i] = mix[random];
				mix[random] = swap;
			}
		}
		
		return mix;
	}
	
	// For FBFriendRow
	private void CheckBoxRowsOnOff(bool on) {
		foreach (GameObject rows in friendRows) {
			rows.GetComponent<FBFriendRow>().CheckBoxOnOff(on);
		}
	}

	private void CheckBoxOnOff(bool on) {
		Base.getChildObjectByName (gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = on;
	}

	private bool IsSelectAll() {
		return Base.getChildObjectByName (gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled;
	}

	/// <summary>
	/// Shows the controller's count of invited friends in the earned_count text.
	/// </summary>
	private void SetEarned() {
		int earned = DataController.instance.socialNetworkController.GetCountOfInvitedFriends ();
		Base.getChildObjectByName (gameObject, "earned_count").GetComponent<TextMesh>().text = earned.ToString ();
	}

	private void SetRandomPortraits() {

		// Up to three users are asked for; a null result leaves the random portraits as they are.
		int randomCount = 3;

		List<User> rndUsers = DataController.instance.socialNetworkController.GetRandomInvitableUsers (randomCount);
		
		if (rndUsers != null) {

			for(int i = 0; i < rndUsers.Count; i++) {
				SetRandomPortraitHelp(rndUsers[i], i);
			}
		}
	}
	
	/// <summary>
	/// num is zero-based and picks the child random_portrait1, 2 or 3. The lookup happens when the
	/// avatar arrives, and a missing child is logged.
	/// </summary>
	private void SetRandomPortraitHelp(User user, int num) {

		user.SetAvatar(delegate(Texture2D avatar) {
			GameObject renderer = Base.getChildObjectByName(gameObject, "random_portrait" + (num + 1).ToString());
			
			if(renderer != null) {
				renderer.GetComponent<PortraitRandom>().SetPhoto(avatar);
			}
			else {
				Debug.LogError("Can't find random portrait");
			}
		});
	}

	#endregion
}
