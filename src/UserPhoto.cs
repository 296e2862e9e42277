/*
 * Pairs an id with its photo texture.
 */
using UnityEngine;

public class UserPhoto
{
	public string id;
	public Texture2D photo;

	public UserPhoto (string id, Texture2D photo)
	{
		this.id = id;
		this.photo = photo;
	}
}
