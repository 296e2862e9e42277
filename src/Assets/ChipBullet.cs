/*
 * Moves a fired bullet by pushing its Rigidbody with 10 units of force each physics step in the
 * direction set by the cannon, so it keeps speeding up. DeleteChip leaves a blast effect and
 * removes the bullet.
 */
using System;
using UnityEngine;

public class ChipBullet : MonoBehaviour
{
	public CellDirect direct;

	public GameObject blastparticle;

	private void FixedUpdate()
	{
		if (this.direct == CellDirect.CellRight)
		{
			base.GetComponent<Rigidbody>().AddForce(Vector3.right * 10f);
		}
		if (this.direct == CellDirect.CellLeft)
		{
			base.GetComponent<Rigidbody>().AddForce(Vector3.left * 10f);
		}
		if (this.direct == CellDirect.CellUp)
		{
			base.GetComponent<Rigidbody>().AddForce(Vector3.up * 10f);
		}
		if (this.direct == CellDirect.CellDown)
		{
			base.GetComponent<Rigidbody>().AddForce(Vector3.down * 10f);
		}
	}

	public void DeleteChip()
	{
		UnityEngine.Object.Instantiate(this.blastparticle, base.gameObject.transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Start()
	{
	}
}
