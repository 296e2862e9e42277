/*
 * Shows a given avatar on the "portrait" child when the player is logged in to Facebook and the
 * texture is non-null, and hides the default sprite. In every other case the photo mesh is hidden
 * instead.
 */
using UnityEngine;
using Facebook.Unity;


public class PortraitRandom : MonoBehaviour {
	GameObject portraitFB;
	GameObject portraitDefault;
	
	public void SetPhoto(Texture2D avatar)
	{
		// Both children are looked up again on every call rather than cached.
		portraitFB = Base.getChildObjectByName(gameObject, "portrait");
		portraitDefault = Base.getChildObjectByName(gameObject, "portrait_default");
		if (FB.IsLoggedIn) 
		{
			if(avatar != null)
			{
				portraitFB.GetComponent<Renderer>().material.mainTexture = avatar;
				portraitDefault.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
			}
			else
			{
				portraitFB.GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			portraitFB.GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
		}
	}
	
}
