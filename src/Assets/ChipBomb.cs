/*
 * Explodes a bomb chip on the board. DeleteChip drops a splash on the bomb, deletes any ice and
 * bonus sharing its cell, and empties its chip slot. It also lets the round apply BombDamage and
 * adds 540 points. SilentDeleteChip does the same cell cleanup with a scale animation, but without
 * damage or score. Both call the inherited DestroyChip after a delay: 1 s for DeleteChip, 0.5 s
 * for SilentDeleteChip.
 */
using System;
using UnityEngine;

public class ChipBomb : ChipSimple
{
	public GameObject splash;

	/// <summary>
	/// Set as soon as the bomb starts going off, so any later call to either delete method does
	/// nothing, including a call that arrives while BombDamage is running.
	/// </summary>
	private bool active_splash;

	private int cellcur;

	public override void DeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			if (!this.active_splash)
			{
				this.active_splash = true;
				GameObject cellsplash = UnityEngine.Object.Instantiate(this.splash, base.gameObject.transform.position, Quaternion.identity);
				cellsplash.transform.parent = base.gameObject.transform;
				Base.getChildObjectByName(base.gameObject, "sprite").GetComponent<Animator>().SetInteger("StateChip", 11);
				if (this.currentRound == null)
				{
					this.currentRound = Base.currentRound();
				}
				// In curObjLayers, index 2 holds the ice that ChipIce clears, 1 holds the chip
				// itself, and 0 holds the bonus.
				this.cellcur = this.currentRound.CellXY(base.gameObject.transform.position);
				GameObject ice = this.currentRound.cells[this.cellcur].curObjLayers[2];
				if (ice != null)
				{
					ice.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.AddDelay();
				// BombDamage runs while layer 1 still points at this bomb; the slot is emptied
				// only on the next line.
				this.currentRound.BombDamage(this.cellcur, false, this.subtypeChip);
				this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
				GameObject bonus = this.currentRound.cells[this.cellcur].curObjLayers[0];
				if (bonus != null)
				{
					bonus.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				Base.hudTarget().AddScore(540);
				base.Invoke("DestroyChip", 1f);
			}
		}
	}

	public override void RandomRotate()
	{
	}

	public override void SilentDeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			if (!this.active_splash)
			{
				this.active_splash = true;
				base.GetComponent<Animation>().Play("delete_scale");
				this.cellcur = this.currentRound.CellXY(base.gameObject.transform.position);
				GameObject ice = this.currentRound.cells[this.cellcur].curObjLayers[2];
				if (ice != null)
				{
					ice.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.AddDelay();
				this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
				GameObject bonus = this.currentRound.cells[this.cellcur].curObjLayers[0];
				if (bonus != null)
				{
					bonus.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.Invoke("DestroyChip", 0.5f);
			}
		}
	}
}
