/*
 * Fires a bullet from a cannon chip. Shot spawns the bullet prefab just off the cannon on z, gives
 * it the cannon's direction, turns it to match, and plays the gunshot sound.
 */
using System;
using UnityEngine;

public class ChipCannon : MonoBehaviour
{
	public bool isMovableChip;

	public GameObject bullet;

	public CellDirect direct;

	public void Shot()
	{
		Vector3 position = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, base.gameObject.transform.position.z - 0.05f);
		GameObject shot = UnityEngine.Object.Instantiate(this.bullet, position, Quaternion.identity);
		shot.GetComponent<ChipBullet>().direct = this.direct;
		// Right maps to 0 degrees, up to 90, down to -90 and left to 180; any other direction
		// value keeps 0.
		Vector3 rotation = new Vector3(0f, 0f, 0f);
		if (this.direct == CellDirect.CellUp)
		{
			rotation = new Vector3(0f, 0f, 90f);
		}
		if (this.direct == CellDirect.CellDown)
		{
			rotation = new Vector3(0f, 0f, -90f);
		}
		if (this.direct == CellDirect.CellLeft)
		{
			rotation = new Vector3(0f, 0f, 180f);
		}
		if (this.direct == CellDirect.CellRight)
		{
			rotation = new Vector3(0f, 0f, 0f);
		}
		shot.transform.rotation = Quaternion.Euler(rotation);
		Base.playSound(GameObject.Find("sound_gunshot"));
	}
}
