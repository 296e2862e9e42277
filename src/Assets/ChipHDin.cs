/*
 * Clears a din chip. DeleteChip drops a splash on it, deletes the ice and bonus in its cell,
 * empties its chip slot and adds 20 points. It then slides the din left until DestroyChip runs a
 * second later. SilentDeleteChip does the same cleanup with a scale animation and a half-second
 * delay.
 */
using System;
using UnityEngine;

public class ChipHDin : ChipSimple
{
	public GameObject splash;

	private bool active_splash;

	/// <summary>
	/// Checked by ChipBottle and ChipHard when this din touches them; ChipBottle clears it on the
	/// first hit.
	/// </summary>
	public bool active_din = true;

	/// <summary>
	/// Read the same way when a splash collider two levels below this chip touches a bottle or a
	/// hard chip.
	/// </summary>
	public bool active_tail = true;

	public override void DeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			if (!this.active_splash)
			{
				GameObject cellsplash = UnityEngine.Object.Instantiate(this.splash, base.gameObject.transform.position, Quaternion.identity);
				cellsplash.transform.parent = base.gameObject.transform;
				if (this.currentRound == null)
				{
					this.currentRound = Base.currentRound();
				}
				int cell = this.currentRound.CellXY(base.gameObject.transform.position);
				GameObject ice = this.currentRound.cells[cell].curObjLayers[2];
				if (ice != null)
				{
					ice.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.AddDelay();
				this.currentRound.cells[cell].curObjLayers[1] = null;
				GameObject bonus = this.currentRound.cells[cell].curObjLayers[0];
				if (bonus != null)
				{
					bonus.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				this.active_splash = true;
				Base.hudTarget().AddScore(20);
				base.Invoke("DestroyChip", 1f);
			}
		}
	}

	/// <summary>
	/// Once the splash has started, a constant leftward force each physics step pushes the din off
	/// its cell.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.active_splash)
		{
			base.GetComponent<Rigidbody>().AddForce(Vector3.left * 30f);
		}
	}

	public override void RandomRotate()
	{
	}

	public override void SilentDeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			int cell = this.currentRound.CellXY(base.gameObject.transform.position);
			GameObject ice = this.currentRound.cells[cell].curObjLayers[2];
			if (ice != null)
			{
				ice.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
			}
			base.AddDelay();
			this.currentRound.cells[cell].curObjLayers[1] = null;
			GameObject bonus = this.currentRound.cells[cell].curObjLayers[0];
			if (bonus != null)
			{
				bonus.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
			}
			base.GetComponent<Animation>().Play("delete_scale");
			base.Invoke("DestroyChip", 0.5f);
		}
	}
}
