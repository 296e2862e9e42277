/*
 * Looks up an in-app user by idUser at Start and puts that user's avatar on the portrait child.
 */
using UnityEngine;

public class FBFriendTopLevelPortrait : MonoBehaviour {

	public User userInfo;
	public string idUser;

	private GameObject portrait;

	// Use this for initialization
	void Start () {
		userInfo = DataController.instance.socialNetworkController.GetInAppUserByID (idUser);

		portrait = Base.getChildObjectByName (gameObject, "portrait");

		// An unknown id leaves the portrait unchanged.
		if (userInfo != null) {
			userInfo.SetAvatar(delegate(Texture2D avatar) {
				portrait.GetComponent<Renderer>().material.mainTexture = avatar;
			});
		}
	}
}
