/*
 * Flies from a plus to cell cellmove, accelerating each frame. On arrival it leaves the
 * particleDestination effect and calls AddCountChip on whatever chip now sits in that cell. It
 * stays in the round's animdelay list until it lands.
 */
using System;
using UnityEngine;

public class ChipPlusParticle : MonoBehaviour
{
	public GameObject particleDestination;

	/// <summary>
	/// Set by ChipPlus right after Instantiate; Start reads it later, before the first Update.
	/// </summary>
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
			// Speed rises by chipAcelerate each frame, and the distance covered is elapsed time
			// times speed. With chipSpeed 1 and chipAcelerate 0.5, the first frame uses 1.5. Lerp
			// stops the fraction at 1.
			this.speed = this.speed + this.chipAcelerate;
			float distCovered = (Time.time - this.startTime) * this.speed;
			if (this.journeyLength != 0f)
			{
				float fracJourney = distCovered / this.journeyLength;
				base.gameObject.transform.position = Vector3.Lerp(this.spritePosition, this.spriteDestination, fracJourney);
			}
			if (base.gameObject.transform.position == this.spriteDestination)
			{
				UnityEngine.Object.Instantiate(this.particleDestination, base.gameObject.transform.position, Quaternion.identity);
				GameObject chip = this.currentRound.cells[this.cellmove].curObjLayers[1];
				// The target chip may be gone by the time the particle lands; then nothing is
				// counted.
				if (chip != null)
				{
					chip.GetComponent<ChipBehaviour>().AddCountChip();
				}
				this.currentRound.animdelay.Remove(base.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
