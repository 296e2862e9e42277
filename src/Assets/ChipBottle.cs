/*
 * Breaks a bottle chip. DeleteChip hides the bottle sprite, shows and animates the out_bottle
 * pieces, empties the cell's chip layer and raises the round's breakStone flag, then calls
 * DestroyChip a second later. Triggers are ignored during the Nomatches, SwapCells and ChipMove
 * phases.
 */
using System;
using UnityEngine;

public class ChipBottle : ChipSimple
{
	public override void DeleteChip(GameObject obj)
	{
		Round round = Base.currentRound();
		base.AddDelay();
		Base.getChildObjectByName(base.gameObject, "sprite").GetComponent<SpriteRenderer>().enabled = false;
		GameObject out_bottle = Base.getChildObjectByName(base.gameObject, "out_bottle");
		foreach (Transform child in out_bottle.transform)
		{
			child.gameObject.GetComponent<SpriteRenderer>().enabled = true;
		}
		out_bottle.GetComponent<Animator>().SetInteger("StateChip", 1);
		int cell = round.CellXY(base.gameObject.transform.position);
		round.cells[cell].curObjLayers[1] = null;
		round.breakStone = true;
		base.Invoke("DestroyChip", 1f);
	}

	public override void OnTriggerEnter(Collider other)
	{
		if (Base.GamePhase != Phases.Nomatches && Base.GamePhase != Phases.SwapCells && Base.GamePhase != Phases.ChipMove)
		{
			// A splash collider sits two levels below the chip that made it. Clearing that chip's
			// active_tail (or a touching din's active_din) means later hits from the same source
			// are ignored by bottles and by ChipHard.
			if (other.name.Contains("splash") && other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour>().active_tail)
			{
				other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour>().active_tail = false;
				this.DeleteChip(other.gameObject);
			}
			if (other.name.Contains("din") && other.gameObject.transform.GetComponent<ChipBehaviour>().active_din)
			{
				other.gameObject.transform.GetComponent<ChipBehaviour>().active_din = false;
				this.DeleteChip(other.gameObject);
			}
		}
	}

	public override void RandomRotate()
	{
	}
}
