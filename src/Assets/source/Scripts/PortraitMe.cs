/*
 * Sets up the player's portrait when the object starts. If the player is logged in to Facebook,
 * the avatar texture from the fetched player data goes onto the "portrait" child and the default
 * sprite is hidden. Otherwise the default sprite is made visible. Child objects are looked up on
 * first use and cached.
 */
using UnityEngine;

public class PortraitMe : MonoBehaviour {
	public User userInfo;
	GameObject portraitFB;
	GameObject portraitDefault;
	string iduser;

	/// <summary>
	/// The child is found once and stored; later calls reuse the stored reference.
	/// </summary>
	GameObject GetPortraitFB()
	{
		if(portraitFB == null)
		{
			portraitFB = Base.getChildObjectByName(gameObject, "portrait");
		}
		return portraitFB;
	}   

	GameObject GetPortraitDefault()
	{
		if(portraitDefault == null)
		{
			portraitDefault = Base.getChildObjectByName(gameObject, "portrait_default");
		}
		return portraitDefault;
	}   

	void Start()
	{
		try 
		{
			if (Facebook.Unity.FB.IsLoggedIn) 
			{
				userInfo = DataController.instance.socialNetworkController.GetPlayerData();
				if(userInfo != null)
				{
					// The default sprite is hidden only inside this callback, once an avatar
					// texture is handed back.
					userInfo.SetAvatar((Texture2D avatar) =>
					{
						GetPortraitDefault().GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
						GetPortraitFB().GetComponent<Renderer>().material.mainTexture = avatar;
					});
				}
			}
			else
			{
				if(!GetPortraitDefault().GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled)
				{
					GetPortraitDefault().GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
				}
			}
		}
		catch 
		{
			Debug.LogWarning("Something went wrong");
		}
	}
}
