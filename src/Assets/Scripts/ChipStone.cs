/*
 * Stone obstacle that breaks when hit by an active splash tail or din. DeleteChip hides the inner
 * sprite, reveals and animates the outer pieces, empties the cell's layer 1, raises
 * round.breakStone and destroys the stone after one second. Meanwhile the stone stays in the
 * round's animdelay list.
 */
using UnityEngine;


public class ChipStone : MonoBehaviour
{
	public bool isMovableChip=false;

	public void DeleteChip(GameObject obj) {
		Round round= Base.currentRound();
		AddDelay ();

		Base.getChildObjectByName (this.gameObject, "in_stone").GetComponent<SpriteRenderer> ().enabled = false;
		GameObject out_stone= Base.getChildObjectByName (this.gameObject, "out_stone");
		foreach (Transform child in out_stone.transform) {
			child.gameObject.GetComponent<SpriteRenderer> ().enabled = true;
		}

		out_stone.GetComponent<Animator> ().SetInteger ("StateChip", 1);

		int cell= round.CellXY (this.gameObject.transform.position);
		round.cells [cell].curObjLayers [1] = null;

		round.breakStone = true;

		Invoke ("DestroyChip", 1f);
	}

	public void DestroyChip()
	{
		RemoveDelay ();
		Destroy (this.gameObject);
	}

	public void AddDelay()
	{
		if (!Base.currentRound().animdelay.Contains (this.gameObject)) {
			Base.currentRound().animdelay.Add (this.gameObject);
		}
	}
	public void RemoveDelay()
	{
		Base.currentRound().animdelay.Remove (this.gameObject);
	}

	/// <summary>
	/// With no combo check, a stone also breaks from its own combo's effects, outside the listed
	/// phases.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		if (Base.GamePhase != Phases.Nomatches && Base.GamePhase != Phases.SwapCells && Base.GamePhase != Phases.ChipMove) {

			if (other.name.Contains ("splash")) {
				if (other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour> ().active_tail) {
					DeleteChip (other.gameObject);
				}
			}
			if (other.name.Contains ("din")) {

				if (other.gameObject.transform.GetComponent<ChipBehaviour> ().active_din) {
					DeleteChip (other.gameObject);
				}
			}
		}
	}

}
