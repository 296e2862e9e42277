using System;
using UnityEngine;

public class ChipCannon : MonoBehaviour
{
	public bool isMovableChip;

	public GameObject bullet;

	public CellDirect direct;

	public ChipCannon()
	{
	}

	public void Shot()
	{
		Vector3 vector3 = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, base.gameObject.transform.position.z - 0.05f);
		GameObject gameObject = (GameObject) UnityEngine.Object.Instantiate(this.bullet, vector3, Quaternion.identity);
		gameObject.GetComponent<ChipBullet>().direct = this.direct;
		Vector3 vector31 = new Vector3(0f, 0f, 0f);
		if (this.direct == CellDirect.CellUp)
		{
			vector31 = new Vector3(0f, 0f, 90f);
		}
		if (this.direct == CellDirect.CellDown)
		{
			vector31 = new Vector3(0f, 0f, -90f);
		}
		if (this.direct == CellDirect.CellLeft)
		{
			vector31 = new Vector3(0f, 0f, 180f);
		}
		if (this.direct == CellDirect.CellRight)
		{
			vector31 = new Vector3(0f, 0f, 0f);
		}
		gameObject.transform.rotation = Quaternion.Euler(vector31);
		Base.playSound(GameObject.Find("sound_gunshot"));
	}
}
