/*
 * Clears every chip of one subtype. ActivateRainbow reads the subtype of the chip that set it off
 * and sends a ChipRainbowParticle to each other matching chip not under ice. It then empties its
 * own slot in layer 0 and destroys itself.
 */
using System;
using UnityEngine;

public class ChipRainbow : MonoBehaviour
{
	public GameObject particle;

	[NonSerialized]
	public Combination combo;

	public void ActivateRainbow(GameObject obj)
	{
		Vector3 position;
		Round round = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int cellcur = round.CellXY(base.transform.position);
		// Without a triggering chip, the rainbow just vanishes.
		if (obj == null)
		{
			round.cells[cellcur].curObjLayers[0] = null;
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			int subtypeChip = obj.GetComponent<ChipBehaviour>().SubtypeChip;
			// Subtypes above 6 map down by 6, so 9 becomes 3; targets must match the mapped value
			// exactly.
			if (subtypeChip > 6)
			{
				subtypeChip = subtypeChip - 6;
			}
			Cell[] cells = round.cells;
			int i = 0;
			while (i < cells.Length)
			{
				Cell cell = cells[i];
				GameObject chip = cell.curObjLayers[1];
				GameObject ice = cell.curObjLayers[2];
				if (chip != null && chip.GetComponent<ChipBehaviour>().SubtypeChip == subtypeChip && i != cellcur && ice == null)
				{
					position = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, Base.zLayer(4));
					GameObject chipparticle = UnityEngine.Object.Instantiate(this.particle, position, Quaternion.identity);
					chipparticle.GetComponent<ChipRainbowParticle>().cellmove = i;
				}
				i++;
			}
			round.cells[cellcur].curObjLayers[0] = null;
			Base.playSound(GameObject.Find("sound_rainbow"));
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
