/*
 * Breaks an ice layer. DeleteChip leaves a crack effect, empties layer 2 of the ice's cell, plays
 * the crack sound and destroys the ice. The round is looked up in Start, so DeleteChip depends on
 * Start having run.
 */
using System;
using UnityEngine;

public class ChipIce : MonoBehaviour
{
	public bool isMovableChip;

	public GameObject crackparticle;

	private Round currentRound;

	public void DeleteChip()
	{
		UnityEngine.Object.Instantiate(this.crackparticle, base.gameObject.transform.position, Quaternion.identity);
		int cell = this.currentRound.CellXY(base.gameObject.transform.position);
		this.currentRound.cells[cell].curObjLayers[2] = null;
		Base.playSound(GameObject.Find("sound_icecrack"));
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Start()
	{
		this.currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
	}
}
