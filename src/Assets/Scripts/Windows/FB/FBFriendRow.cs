/*
 * Drives one selectable friend row in the ask and invite lists. Start fills the name and avatar
 * from the User that the owning menu assigns right after instantiating the row, then ties the
 * row's tick sprite to User.Box. Every tick change goes through CheckBoxOnOff, which writes Box
 * and pushes the User to the social network controller.
 */
using UnityEngine;

public class FBFriendRow : MonoBehaviour  {
	public int numRow;
	private int countRow;
	private GameObject box;
	private SpriteRenderer checkBox;
	private GameObject portrait;
	private string iduser;
	/// <summary>
	/// Must be set before Start runs, because Start dereferences it without a check.
	/// </summary>
	public User userInfo;

	ButtonClass Buttons = new ButtonClass ();

	// Use this for initialization
	void Start() {
		portrait = Base.getChildObjectByName (gameObject, "portrait");

		userInfo.Box = Base.getChildObjectByName (gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled;
		DataController.instance.socialNetworkController.UpdateUserData (userInfo);

		string n = userInfo.nameUser;
		TextMesh nameText = Base.getChildObjectByName (gameObject, "name").GetComponent<TextMesh> ();
		
		// Keeps only the first word, then cuts a word longer than 20 characters to its first 10:
		// "Maria Lopez" shows "Maria".
		int spaceIndex = n.IndexOf (" ");
		if (spaceIndex > 0) {
			n = n.Substring(0, spaceIndex);
		}
		if (n.Length > 20) {
			n = n.Substring(0, 10);
		}
		nameText.text = n;

		int count = DataController.instance.socialNetworkController.CountInvitableFriends ();
		count = count >= 4 ? count - 4 : 0;

		// If the row has no parent, the inner catch itself fails on parent.name and the outer
		// catch logs instead. A missing grandparent is logged by the inner catch.
		try {
			Transform parent = this.transform.parent;
			try {
				Transform grandParent = parent.parent;
				if (grandParent.name == "map_m_sendlives") {
					Base.getChildObjectByName (gameObject, "coins_check").GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().enabled = false;
					Base.getChildObjectByName (gameObject, "coins").GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().enabled = false;
				}
			} catch {
				Debug.LogWarning("Game object: " + this.gameObject.name + "\nParent: " + parent.name + "\n<Can't find parent of parent>");
			}
		} catch {
			Debug.LogWarning("Game object: " + this.gameObject.name + "\n<Can't find parent>");
		}
		
		if (!userInfo.friendInvite) {
			Base.getChildObjectByName (gameObject, "coins_check").GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().enabled = false;
		}

		CheckBoxOnOff (true);

		// A tap flips Box, and CheckBoxOnOff then writes that same value again and shows or hides
		// the tick.
		Buttons.Button (gameObject, () => {
			if (!userInfo.Box) {
				userInfo.Box = !userInfo.Box;
				DataController.instance.socialNetworkController.UpdateUserData (userInfo);

				CheckBoxOnOff (true);
			} else {
				userInfo.Box = !userInfo.Box;
				DataController.instance.socialNetworkController.UpdateUserData (userInfo);
				
				CheckBoxOnOff (false);
			}
		}, false, false, TouchButtonTrigger.EndedByCollider);

		userInfo.SetAvatar(delegate(Texture2D avatar) {
			portrait.GetComponent<Renderer>().material.mainTexture = avatar;
		});
	}

	public void CheckBoxOnOff(bool on) {
		if (userInfo != null) {
			userInfo.Box = on;
			DataController.instance.socialNetworkController.UpdateUserData (userInfo);
		}

		Base.getChildObjectByName (gameObject, "b_checkbox_on").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = on;
	}
}
