/*
 * Shows one ranked friend row with its number, name, score, avatar and a heart button. Tapping the
 * heart sends a life to a friend who has the app, once, and then shows the spent heart sprite.
 * SetAsMe restyles the row for the player.
 */
using UnityEngine;

public class FBFriendTopRow : MonoBehaviour {
	public User userInfo;
	public int numRow;
	/// <summary>
	/// Filled in by the creator before Start, since Start prints it.
	/// </summary>
	[HideInInspector] public int score;
	public bool isFriendInstalledAPP;
	

	private GameObject box;
	private SpriteRenderer checkBox;
	private SpriteRenderer portraitFrame;
	private GameObject portrait;

	ButtonClass Buttons = new ButtonClass ();

	// Use this for initialization
	void Start ()
	{
		portrait = Base.getChildObjectByName (gameObject, "portrait");
		TextMesh name = Base.getChildObjectByName (gameObject, "name").GetComponent<TextMesh> ();
		TextMesh num = Base.getChildObjectByName (gameObject, "number").GetComponent<TextMesh> ();
		box = Base.getChildObjectByName (gameObject, "b_box");
		if (box != null) {
			checkBox = box.GetComponentInChildren<SpriteRenderer> ();			
		}
		TextMesh scores = Base.getChildObjectByName (gameObject, "scores").GetComponent<TextMesh> ();
		userInfo.SetAvatar(delegate(Texture2D avatar) {
			if(portrait != null) {
				portrait.GetComponent<Renderer>().material.mainTexture = avatar; 
			}
		});
		if (name != null) {
			name.text = FormatName(userInfo.nameUser);
		}
		if (scores != null) {
			scores.text = score.ToString();
		}
		if(num != null) {
			// numRow is zero-based: row 0 shows "1".
			num.text = (numRow + 1).ToString();
		}
		if (userInfo.Box) {
			Sprite sprite = Base.getSpriteFromAtlas("atlas_menu02","fb_heart_off");
			checkBox.sprite = sprite;
		}

		Buttons.Button (gameObject, () => {
			// Box doubles as the already-sent flag. It becomes true only in the SendLife callback,
			// so later taps do nothing.
			if (isFriendInstalledAPP && !userInfo.Box) {
				userInfo.SendLife(delegate() {
					userInfo.Box = true;
					Sprite sprite = Base.getSpriteFromAtlas("atlas_menu02","fb_heart_off");
					checkBox.sprite = sprite;
				});
			}
		}, false, false, TouchButtonTrigger.EndedByCollider);
	}
	
	/// <summary>
	/// Cuts userInfo.nameUser rather than the argument: "Ann Lee" becomes "Ann", and a single word
	/// over 20 characters keeps its first 10.
	/// </summary>
	private string FormatName(string name_user) {
		int spaceIndex = userInfo.nameUser.IndexOf (" ");
		if (spaceIndex > 0) {
			name_user = userInfo.nameUser.Substring(0, spaceIndex);
		}
		if (name_user.Length > 20) {
			name_user = userInfo.nameUser.Substring(0, 10);
		}
		return name_user;
	}

	/// <summary>
	/// Finds the frame child once and caches it.
	/// </summary>
	private SpriteRenderer GetPortraitFrame() {
		if (portraitFrame == null) {
			portraitFrame = Base.getChildObjectByName(gameObject, "fb_portraitframe").GetComponent<SpriteRenderer>();
		}
		return portraitFrame;
	}
	
	public void SetAsMe() {
		GetPortraitFrame().sprite = Base.getSpriteFromAtlas("atlas_menu03", "fb_frame_gold");
		// Hides the heart button, so the player's own row offers no life sending.
		Base.getChildObjectByName(gameObject, "b_box").SetActive(false);
	}
}
