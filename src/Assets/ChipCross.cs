/*
 * Clears a cross shape on the board. ActivateCross deletes chips sharing the cross's row or
 * column, then leaves a splash effect, empties its own slot in layer 0 and destroys itself.
 */
using System;
using UnityEngine;

public class ChipCross : MonoBehaviour
{
	public GameObject splash;

	[NonSerialized]
	public Combination combo;

	public void ActivateCross(GameObject obj)
	{
		Round round = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int cellcur = round.CellXY(base.gameObject.transform.position);
		int row = round.cells[cellcur].row;
		int column = round.cells[cellcur].column;
		for (int index = 0; index < round.cells.Length; index++)
		{
			Cell cell = round.cells[index];
			GameObject chip = cell.curObjLayers[1];
			// Skipped: the cross's own cell, cells CombosCellContains reports, chips with
			// SubtypeChip above 6, and the chip that triggered it. For example, a cross at row 3,
			// column 5 hits the other chips in row 3 and column 5.
			if (chip != null && (cell.row == row || cell.column == column) && !round.CombosCellContains(index) && index != cellcur && (chip.GetComponent<ChipBehaviour>().SubtypeChip <= 6 && obj != chip))
			{
				chip.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
			}
		}
		Vector3 position = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, Base.zLayer(1));
		UnityEngine.Object.Instantiate(this.splash, position, Quaternion.identity);
		round.cells[cellcur].curObjLayers[0] = null;
		Base.playSound(GameObject.Find("sound_cross"));
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
