/*
 * Flies from a rainbow to cell cellmove and acts on the chip it finds there. By default it deletes
 * the chip; with action "create_din" it swaps the chip for a vdin or hdin prefab. It stays in the
 * round's animdelay list until it lands and removes itself.
 */
using System;
using UnityEngine;

public class ChipRainbowParticle : MonoBehaviour
{
	public int cellmove;

	private float speed;

	private float startTime;

	private Vector3 spritePosition;

	private Vector3 spriteDestination;

	private int isMoving;

	public float chipSpeed;

	public float chipAcelerate;

	private float journeyLength;

	private Round currentRound;

	/// <summary>
	/// Empty means delete; only "create_din" changes the outcome.
	/// </summary>
	public string action = string.Empty;

	private void Start()
	{
		this.currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		this.currentRound.animdelay.Add(base.gameObject);
		this.SetMoveParams();
	}

	public void SetMoveParams()
	{
		this.spritePosition = base.gameObject.transform.position;
		this.spriteDestination = new Vector3(this.currentRound.CellX(this.cellmove), this.currentRound.CellY(this.cellmove), Base.zLayer(4));
		this.startTime = Time.time;
		this.journeyLength = Vector3.Distance(this.spritePosition, this.spriteDestination);
		this.speed = this.chipSpeed;
		this.isMoving = 2;
	}

	private void Update()
	{
		if (this.isMoving == 2)
		{
			// Speed rises by chipAcelerate each frame; the distance covered is elapsed time times
			// speed, and Lerp caps the fraction at 1.
			this.speed = this.speed + this.chipAcelerate;
			float distCovered = (Time.time - this.startTime) * this.speed;
			if (this.journeyLength != 0f)
			{
				float fracJourney = distCovered / this.journeyLength;
				base.gameObject.transform.position = Vector3.Lerp(this.spritePosition, this.spriteDestination, fracJourney);
			}
			if (base.gameObject.transform.position == this.spriteDestination)
			{
				GameObject chip = this.currentRound.cells[this.cellmove].curObjLayers[1];
				if (chip != null)
				{
					if (this.action != "create_din")
					{
						chip.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
					}
					else
					{
						int subtypeChip = chip.GetComponent<ChipBehaviour>().SubtypeChip;
						if (subtypeChip > 0)
						{
							// Even cell indexes get vdin and odd ones get hdin, indexed by subtype
							// minus 1: cell 7 with subtype 3 gets hdin[2]. A subtype of 0 or below
							// creates nothing.
							int parity = this.cellmove % 2;
							GameObject prefab = null;
							if (parity == 0)
							{
								prefab = Base.gameController().vdin[subtypeChip - 1];
							}
							else
							{
								prefab = Base.gameController().hdin[subtypeChip - 1];
							}
							GameObject din = UnityEngine.Object.Instantiate(prefab, new Vector3(chip.transform.position.x, chip.transform.position.y, chip.transform.position.z - 1f), Quaternion.identity);
							// The old chip goes first because the shown SilentDeleteChip overrides
							// empty layer 1; assigning the din afterwards leaves it as the cell's
							// chip.
							chip.GetComponent<ChipBehaviour>().SilentDeleteChip(base.gameObject);
							this.currentRound.cells[this.cellmove].curObjLayers[1] = din;
						}
					}
				}
				this.currentRound.animdelay.Remove(base.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
