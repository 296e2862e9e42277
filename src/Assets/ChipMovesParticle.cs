/*
 * Flies an effect from where it spawns to board cell cellmove. On arrival it creates the bonus
 * prefab in that cell's layer 0 at z layer 1. For the whole flight it is held in the round's
 * animdelay list.
 */
using System;
using UnityEngine;

public class ChipMovesParticle : MonoBehaviour
{
	/// <summary>
	/// Must be set right after Instantiate; Start, which reads it, runs later, before the first
	/// Update.
	/// </summary>
	public int cellmove;

	public GameObject bonus;

	public float speed = 0.6f;

	public float chipSpeed = 0.22f;

	private float startTime;

	private Vector3 spritePosition;

	private Vector3 spriteDestination;

	private int isMoving;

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
			// Speed grows by 0.6 each frame, and the distance covered is elapsed time times
			// current speed. For a 2-unit flight, speed 1.42 at 0.5 s covers 0.71, a fraction of
			// 0.355. Lerp caps the fraction at 1.
			this.speed = this.speed + 0.6f;
			float distCovered = (Time.time - this.startTime) * this.speed;
			if (this.journeyLength != 0f)
			{
				float fracJourney = distCovered / this.journeyLength;
				base.gameObject.transform.position = Vector3.Lerp(this.spritePosition, this.spriteDestination, fracJourney);
			}
			if (base.gameObject.transform.position == this.spriteDestination)
			{
				Vector3 position = new Vector3(this.currentRound.CellX(this.cellmove), this.currentRound.CellY(this.cellmove), Base.zLayer(1));
				this.currentRound.cells[this.cellmove].curObjLayers[0] = UnityEngine.Object.Instantiate(this.bonus, position, Quaternion.identity);
				this.currentRound.animdelay.Remove(base.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
