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

	public string action = string.Empty;

	public ChipRainbowParticle()
	{
	}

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
			this.speed = this.speed + this.chipAcelerate;
			float single = (Time.time - this.startTime) * this.speed;
			if (this.journeyLength != 0f)
			{
				float journeyLength = single / this.journeyLength;
				base.gameObject.transform.position = Vector3.Lerp(this.spritePosition, this.spriteDestination, journeyLength);
			}
			if (base.gameObject.transform.position == this.spriteDestination)
			{
				GameObject gameObject = this.currentRound.cells[this.cellmove].curObjLayers[1];
				if (gameObject != null)
				{
					if (this.action != "create_din")
					{
						gameObject.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
					}
					else
					{
						int subtypeChip = gameObject.GetComponent<ChipBehaviour>().SubtypeChip;
						if (subtypeChip > 0)
						{
							int cellmove = this.cellmove % 2;
							GameObject item = null;
							if (cellmove == 0)
							{
								item = Base.gameController().vdin[subtypeChip - 1];
							}
							else
							{
								item = Base.gameController().hdin[subtypeChip - 1];
							}
							GameObject vector3 = (GameObject)UnityEngine.Object.Instantiate(item, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z - 1f), Quaternion.identity);
							gameObject.GetComponent<ChipBehaviour>().SilentDeleteChip(base.gameObject);
							this.currentRound.cells[this.cellmove].curObjLayers[1] = vector3;
						}
					}
				}
				this.currentRound.animdelay.Remove(base.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}
}
