/*
 * One mail list row for entry numRow of the shared Base friend lists. Start shows the first name
 * and starts loading the profile picture through the Facebook Graph API. A tap while messageBox is
 * 0 marks the entry as 1 and swaps the heart sprite to its off state. While a drag is under way
 * and there are more than four rows, each row moves itself vertically within its own clamp range.
 */
using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBMessageRow : MonoBehaviour
{
    public int numRow;
    private int countRow;
    private GameObject box, portrait;
    private SpriteRenderer checkBox;
    private float xCur, yCur, zCur, clampY1, clampY2;
	private Vector3 scaleParent;
    private float[] deltaPY = new float[2];
	private ButtonClass Buttons = new ButtonClass();
	
    void Start()
    {
	    StartCoroutine(getPhoto());
        string firstname = Base.friendName[numRow];
		TextMesh nameText = Base.getChildObjectByName(gameObject, "name").GetComponent<TextMesh>();

		// Only the part before the first space is kept, and a name still longer than 20 characters
		// is cut to 10.
		int spaceIndex = firstname.IndexOf(" ");
		if (spaceIndex > 0)
			firstname = firstname.Substring(0, spaceIndex);
		if (firstname.Length > 20)
			firstname = firstname.Substring(0, 10);

        nameText.text = firstname;

        countRow = Base.friendName.Count;
        clampY1 = transform.position.y;
        // Vertical range: from the row's start y up to one world unit per row above it, so with 6
        // rows a row can rise by 6.
        clampY2 = transform.position.y + countRow;
        xCur = transform.position.x;
        zCur = transform.position.z;

        portrait = Base.getChildObjectByName(gameObject, "portrait");
		
		Buttons.Button(gameObject, delegate
		{
			if (Base.messageBox[numRow] == 0)
			AskSendOff();
		}, false, false, TouchButtonTrigger.EndedByCollider);
    }
	
    void Update()
    {
        if (BaseController.touchEvent(PhasesTouch.Moved) && countRow > 4)
        {
            yCur = transform.position.y;

            // The drag delta in pixels is scaled by 0.012, so 100 pixels move the row 1.2 units.
            float deltapositiony = getDeltaPositionY() * 0.012f;

            transform.position = new Vector3(xCur, Mathf.Clamp(yCur + deltapositiony, clampY1, clampY2), zCur);
        }
    }

    IEnumerator getPhoto()
    {
        string url = "https://graph.facebook.com/" + Base.friendId[numRow] + "/picture";
        url += "?access_token=" + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;

        WWW www = new WWW(url);
        yield return www;
        Texture2D profilePic = www.texture;
        portrait.gameObject.GetComponent<Renderer>().material.mainTexture = profilePic;
    }

    float getDeltaPositionY()
    {
        float result = 0.0f;
        if (!Base.isTouchable())
        {
            if (Input.GetMouseButton(0))
            {
                // With the mouse, deltaPY[1] keeps the previous y and deltaPY[0] the new one; both
                // reset after each delta, so a delta comes out every second frame, and jumps of 70
                // pixels or more count as zero.
                if (deltaPY[1] == 0) deltaPY[1] = deltaPY[0];

                deltaPY[0] = Input.mousePosition.y;

                if (deltaPY[0] != 0 && deltaPY[1] != 0)
                {
                    result = deltaPY[0] - deltaPY[1];
                    deltaPY[0] = 0.0f;
                    deltaPY[1] = 0.0f;
                    if (Mathf.Abs(result) >= 70.0f) result = 0.0f;
                }
            }
        }
		else
		{
			// On touch devices, only a single-finger drag moves the list.
			if (Input.touchCount == 1) result = Input.GetTouch(0).deltaPosition.y;
		}
        return result;
    }
	
	public void AskSendOff()
	{
		// Sets the same flag that accept-all sets for every entry; the heart sprite shows the
		// entry as handled.
		Base.messageBox[numRow] = 1;
		Base.getChildObjectByName(gameObject, "bb_heart").GetComponent<SpriteRenderer>().sprite = 
		    Base.getSpriteFromAtlas("atlas_menu02", "fb_heart_off");	
	}
}
