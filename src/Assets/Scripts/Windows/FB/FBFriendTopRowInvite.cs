/*
 * Shows one friend who can be invited, with a plus button that sends an in-game invite when the
 * device is online. A true result from SendInvite swaps the plus for a done sprite. The row keeps
 * no other record of the invite.
 */
using UnityEngine;

public class FBFriendTopRowInvite : MonoBehaviour {
	public int numRow;
	private GameObject box;
	private SpriteRenderer checkBox;
	private SpriteRenderer portraitFrame;
	private GameObject Plus;
	private SpriteRenderer PlusRenderer;
	private GameObject portrait;
	public string iduser;
	public User userInfo;

	ButtonClass Buttons = new ButtonClass ();

	// Use this for initialization
	void Start () {
		iduser = userInfo.idUser;
		portrait = Base.getChildObjectByName (gameObject, "portrait");

		userInfo.SetAvatar(delegate(Texture2D avatar) {
			portrait.GetComponent<Renderer>().material.mainTexture = avatar;
		});

		string n = userInfo.nameUser;

		TextMesh nameText = Base.getChildObjectByName (gameObject, "name").GetComponent<TextMesh> ();
		
		// Same name rule as the other rows: the first word, and 10 characters of a word longer
		// than 20.
		int spaceIndex = n.IndexOf (" ");
		if (spaceIndex > 0) {
			n = n.Substring(0, spaceIndex);
		}
		if (n.Length > 20) {
			n = n.Substring(0, 10);
		}
		nameText.text = n;
		Sprite doneSprite = Base.getSpriteFromAtlas("atlas_menu02","bb_done");

		// The box child shows the plus sprite at three quarters scale, while the separate
		// b_box_plus renderer stays hidden.
		box = Base.getChildObjectByName (gameObject, "b_box");
		checkBox = box.GetComponentInChildren<SpriteRenderer> ();
		Sprite plusSprite = Base.getSpriteFromAtlas("atlas_menu02","bb_plus");
		checkBox.sprite = plusSprite;
		box.transform.localScale = new Vector3(0.75f,0.75f,1f);

		Plus = Base.getChildObjectByName (gameObject, "b_box_plus");
		Plus.transform.localScale = new Vector3(1f,1f,1f);
		PlusRenderer = Plus.GetComponentInChildren<SpriteRenderer> ();
		PlusRenderer.enabled = false;

		Buttons.Button (gameObject, () => {
			// The connection check runs as a coroutine on this row, so the invite starts only
			// after its callback reports a connection. Box being true blocks the send.
			StartCoroutine(GameController.instance.IsAppHaveConnectionToInternet(delegate(bool IsAppHaveConnectToInternet) {
				if(IsAppHaveConnectToInternet) {
					if(!userInfo.Box) {
						userInfo.SendInvite("Join to "+Base.nameGame+" adventures with me", delegate(bool callBack) {
							if(callBack == true) {
								checkBox.sprite = doneSprite;
							}	
						});
					}
				}
			}));
		}, false, false, TouchButtonTrigger.EndedByCollider);
	}

	private SpriteRenderer GetPortraitFrame() {
		if (portraitFrame == null) {
			portraitFrame = Base.getChildObjectByName(gameObject, "fb_portraitframe").GetComponent<SpriteRenderer>();
		}
		return portraitFrame;
	}
	
	public void SetAsMe() {
		GetPortraitFrame().sprite = Base.getSpriteFromAtlas("atlas_menu03", "fb_frame_gold");
	}
}
