/*
 * Runs a hard chip that breaks in stages. Each DeleteChip puts the chipnext prefab, if any, into
 * the cell's chip layer and removes this chip after its out_leaves animation. When the round lists
 * this type and subtype as a task, Start instead lifts the chip off the board and, half a second
 * later, flies it to the task icon and destroys it there. Boosters 1, 3 and 4, plus splash or din
 * triggers, call DeleteChip. While it animates, the chip sits in the round's animdelay list.
 */
using System;
using UnityEngine;

public class ChipHard : MonoBehaviour
{
	public int subtypeChip;

	public bool isMovableChip;

	public GameObject chipnext;

	public GameObject crackparticle;

	private Round currentRound;

	public float speed = 0.6f;

	public float chipSpeed = 0.22f;

	private float startTime;

	private Vector3 spritePosition;

	private Vector3 spriteDestination;

	private int isMoving;

	private float journeyLength;

	private HudTarget hudtarget;

	/// <summary>
	/// Index into hudtarget.tasks returned by ChipInTasks; a negative value means the chip is not a
	/// task.
	/// </summary>
	private int numtask = -1;

	private int cellcur;

	/// <summary>
	/// Stays false for two seconds after Start, so a freshly spawned next stage is not broken by
	/// the same hit.
	/// </summary>
	private bool delayTrigger;

	/// <summary>
	/// Makes DeleteChip run once even when several triggers fire.
	/// </summary>
	private bool deleted;

	private void Start()
	{
		this.currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		this.hudtarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
		this.numtask = this.currentRound.ChipInTasks(TypeChip.ChipHard, this.subtypeChip);
		this.cellcur = this.currentRound.CellXY(base.gameObject.transform.position);
		// Not a task: subtype 4 leaves the board at once, while other subtypes stay in place.
		if (this.numtask < 0)
		{
			if (this.subtypeChip == 4)
			{
				this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
				this.DestroyChip();
			}
		}
		else
		{
			// The cell is freed at once; animdelay holds the chip until MoveToTask starts the
			// flight.
			this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
			this.AddDelay();
			base.Invoke("MoveToTask", 0.5f);
		}
		base.Invoke("DelayTrigger", 2f);
	}

	public void ActivateBooster(int num_booster)
	{
		int cell = this.currentRound.CellXY(base.gameObject.transform.position);
		// The bonus in layer 0 fires before the chip breaks; other booster numbers are ignored.
		if (num_booster == 1 || num_booster == 3 || num_booster == 4)
		{
			GameObject bonus = this.currentRound.cells[cell].curObjLayers[0];
			if (bonus != null)
			{
				bonus.GetComponent<ChipBehaviour>().ActivateBonusChip(base.gameObject);
			}
			this.DeleteChip();
		}
	}

	private void AddDelay()
	{
		if (!this.currentRound.animdelay.Contains(base.gameObject))
		{
			this.currentRound.animdelay.Add(base.gameObject);
		}
	}

	private void DelayTrigger()
	{
		this.delayTrigger = true;
	}

	public void DeleteChip()
	{
		if (this.deleted)
		{
			return;
		}
		this.deleted = true;
		this.currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		this.hudtarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
		this.numtask = this.currentRound.ChipInTasks(TypeChip.ChipHard, this.subtypeChip);
		this.cellcur = this.currentRound.CellXY(base.gameObject.transform.position);
		this.AddDelay();
		if (this.chipnext != null)
		{
			if (this.crackparticle != null)
			{
				UnityEngine.Object.Instantiate(this.crackparticle, base.gameObject.transform.position, Quaternion.identity);
			}
			// The next stage takes this chip's place in layer 1 under the same parent.
			this.currentRound.cells[this.cellcur].curObjLayers[1] = UnityEngine.Object.Instantiate(this.chipnext, base.gameObject.transform.position, Quaternion.identity);
			this.currentRound.cells[this.cellcur].curObjLayers[1].transform.parent = base.gameObject.transform.parent;
		}
		else
		{
			this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
		}
		Base.playSound(GameObject.Find("sound_hardcrack"));
		GameObject out_leaves = Base.getChildObjectByName(base.gameObject, "out_leaves");
		// Without an out_leaves child the chip is destroyed at once; otherwise it waits one second
		// for the animation.
		if (out_leaves == null)
		{
			this.DestroyChip();
		}
		else
		{
			out_leaves.GetComponent<Animator>().SetInteger("StateChip", 1);
			base.Invoke("DestroyChip", 1f);
		}
	}

	private void DestroyChip()
	{
		this.hudtarget.AddScore(20);
		this.RemoveDelay();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void MoveToTask()
	{
		this.SetMoveParamsToTask(this.numtask);
		this.RemoveDelay();
	}

	public void OnTriggerEnter(Collider other)
	{
		if (Base.GamePhase != Phases.Nomatches && Base.GamePhase != Phases.SwapCells && Base.GamePhase != Phases.ChipMove)
		{
			// Unlike ChipBottle, this leaves the source's active_tail and active_din set.
			if (other.name.Contains("splash") && other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour>().active_tail && this.delayTrigger)
			{
				this.DeleteChip();
			}
			if (other.name.Contains("din") && other.gameObject.transform.GetComponent<ChipBehaviour>().active_din && this.delayTrigger)
			{
				this.DeleteChip();
			}
		}
	}

	private void RemoveDelay()
	{
		this.currentRound.animdelay.Remove(base.gameObject);
	}

	private void SetMoveParamsToTask(int numtask)
	{
		base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, Base.zLayer(4));
		this.spritePosition = base.gameObject.transform.position;
		this.spriteDestination = this.hudtarget.tasks[numtask].transform.position;
		this.startTime = Time.time;
		this.journeyLength = Vector3.Distance(this.spritePosition, this.spriteDestination);
		this.speed = this.chipSpeed;
		this.isMoving = 2;
	}

	private void Update()
	{
		if (this.isMoving == 2)
		{
			// Speed grows by 0.6 every frame, so the flight accelerates: with chipSpeed 0.22,
			// speed is 0.82 on the first frame and 1.42 on the second. Lerp caps the fraction at
			// 1, so the chip lands exactly on the target. A zero journey length means it is
			// already there and is destroyed on the first frame.
			this.speed = this.speed + 0.6f;
			float distCovered = (Time.time - this.startTime) * this.speed;
			if (this.journeyLength != 0f)
			{
				float fracJourney = distCovered / this.journeyLength;
				base.gameObject.transform.position = Vector3.Lerp(this.spritePosition, this.spriteDestination, fracJourney);
			}
			if (base.gameObject.transform.position == this.spriteDestination)
			{
				this.isMoving = 0;
				this.DestroyChip();
			}
		}
	}
}
