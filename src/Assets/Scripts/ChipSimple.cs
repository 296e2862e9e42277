/*
 * Base board chip that falls through a queue of cell indices, scores itself and reports to HUD
 * tasks when deleted, and reacts to bullet, splash and din colliders. LateUpdate drives a state
 * machine in isMoving. State 0 is idle, state 1 waits for the chip ahead (moveAfter) to open a
 * gap, and state 2 lerps toward spriteDestination; each SetMoveParams variant enters state 2.
 * While animating or being removed, the chip sits in the round's animdelay list through AddDelay,
 * and RemoveDelay takes it out on destruction. The number shown in the child "text" mesh is itself
 * the multiplier state read by GetCountChip.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ChipSimple : MonoBehaviour
{
	public int subtypeChip;
	public bool isMovableChip=false;
	public List<int> cellmove = new List<int>();
	/// <summary>
	/// Full path, cleared once the chip rests with an empty queue; IsNodeCellMove consults it.
	/// </summary>
	[System.NonSerialized] public List<int> cellmovefull = new List<int>();
    [System.NonSerialized] public int moveOrder = 0;
	[System.NonSerialized] public Round currentRound;
    /// <summary>
    /// Lerp speed. It is reset to chipSpeed on each leg and raised by 0.9 every frame the chip is
    /// not close behind moveAfter.
    /// </summary>
    [System.NonSerialized] public float speed = 0.6f;
	[System.NonSerialized] public float chipSpeed = 0.22f;
	[System.NonSerialized] public float startTime;
	[System.NonSerialized] public Vector3 spritePosition;
	[System.NonSerialized] public Vector3 spriteDestination;
	[System.NonSerialized] public int isMoving=0;
	[System.NonSerialized] public float journeyLength;
	/// <summary>
	/// Chip ahead in the falling line, filled by currentRound.SetChipMoveAfter and cleared at the
	/// end of each leg.
	/// </summary>
	[System.NonSerialized] public GameObject moveAfter;
	[System.NonSerialized] public bool initPhase;
	/// <summary>
	/// Gap to keep behind moveAfter before a leg starts: 1.6 for multi-cell, diagonal or off-board
	/// moves, otherwise 0.8.
	/// </summary>
	[System.NonSerialized] public float dist;
	[System.NonSerialized] public int cellin;
	[System.NonSerialized] public float datemove;
	[System.NonSerialized] public Combination combo;
	public GameObject particle;
	public GameObject chipexit;

	/// <summary>
	/// Task index set in Start; a value below zero means no task counts this chip.
	/// </summary>
	private int chipInTasks = -1;


    public bool isDetonated = false;
	/// <summary>
	/// When set, finishing a leg destroys the chip instead of settling it on a cell.
	/// </summary>
	private bool isMovingToTask = false;
	private HudTarget hudtarget;
	/// <summary>
	/// Makes the scoring half of DeleteChip run at most once.
	/// </summary>
	private bool active_delete = false;
	private bool isMovingToOutField = false;

    /// <summary>
    /// Finds the round by tag and the HUD by name, so both must exist in the scene before any chip
    /// starts.
    /// </summary>
    public void Start()
    {
        currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
        hudtarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
        chipInTasks = currentRound.ChipInTasks(TypeChip.ChipSimple, this.subtypeChip);

    }
    
    void OnEnable()
    {
        // RandomRotate is subscribed only while enabled, so disabled or destroyed chips stop
        // getting per-second ticks.
        InterfaceController.OnEverySecond += RandomRotate;
    }

    void OnDisable()
    {
        InterfaceController.OnEverySecond -= RandomRotate;
    }

    public void LateUpdate() {

		if(Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.SwapCells
			||Base.GamePhase == Phases.Nomatches || Base.GamePhase == Phases.ManiaTimeChipMove){

			// set move chip
			if (cellmove.Count > 0 && isMoving==0) {
				// With a chip ahead, it keeps double spacing when that chip has more than one move
				// left, when the next step is diagonal, or when this chip is off the board (CellXY
				// below 0).
				if (moveAfter != null) {
					if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
						if (moveAfter.GetComponent<ChipBehaviour> ().MoveCount > 1 || isDiagonalMove() || currentRound.CellXY(this.gameObject.transform.position)<0) {
							dist = 1.6f;
						} else {
							dist = 0.8f;
						}
					}
				}

				// Asks the round to assign moveAfter, then picks the spacing the same way if one
				// was found.
				if (moveAfter == null) {

					if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove)
					{
						if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
							currentRound.SetChipMoveAfter (gameObject, null);
						}

						if (moveAfter != null) {
							if (moveAfter.GetComponent<ChipBehaviour> ().MoveCount > 1 || isDiagonalMove() || currentRound.CellXY(this.gameObject.transform.position)<0) {
								dist = 1.6f;
							} else {
								dist = 0.8f;
							}
						}
					}
				}

				// State 1 is entered even with no chip ahead; it then starts the leg at once.
				isMoving = 1;

			}
		}

			

		// In a falling phase, the leg starts only once Base.PositionLargerY reports enough gap
		// from moveAfter. The spacing drops to 0.8 when that chip has no moves left.
		if (isMoving == 1) {

			if (moveAfter!=null && (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove)) {

				if (moveAfter.GetComponent<ChipBehaviour> ().MoveCount < 1) {
					dist = 0.8f;
				}
					
				if (Base.PositionLargerY (this.gameObject.transform.position, moveAfter.transform.position, dist)) {
					SetMoveParams ();
				}
			}
			else
			{
				SetMoveParams ();
			}
		}


		// Matches the speed of a chip less than 0.7 away so they fall together; otherwise it
		// accelerates. The fraction is elapsed time × current speed / journeyLength. For example,
		// a 0.8 leg after 0.1 s at speed 8.32 gives 1.04, and Lerp clamps it to the destination.
		if (isMoving == 2) {

			if (moveAfter != null) {
				if (Vector3.Distance (this.gameObject.transform.position, moveAfter.transform.position) < 0.7f) {
					speed = moveAfter.GetComponent<ChipBehaviour>().Speed;
				} else {
					speed += 0.9f;
				}
			}
			else
			{
				speed += 0.9f;
			}

			float distCovered = (Time.time - startTime) * speed;
			// A zero-length leg skips the division; the position already equals the destination,
			// so the check below ends the leg.
			if (journeyLength != 0) {
				float fracJourney = distCovered/journeyLength;
				this.gameObject.transform.position = Vector3.Lerp (spritePosition, spriteDestination, fracJourney);
			}

			if (this.gameObject.transform.position == spriteDestination) {
				isMoving = 0;
				// This runs before the finished cell is popped below, so it clears only when the
				// queue was already empty.
				if(this.cellmove.Count==0)
				{
					this.cellmovefull.Clear();
				}
					
				// Board legs pop the finished cell and drop moveAfter; a task leg ends in
				// destruction instead.
				if (!isMovingToTask) {
					datemove = Time.time;

					// remove first chip next
					if (this.cellmove.Count > 0) {
						this.cellmove.Remove (this.cellmove [0]);
					}

					this.moveAfter = null;

					if (this.cellmove.Count == 0) {
						// At the end of the path, crystal-named chips on a cellOut cell slide 3
						// units down and add 1 to the first task. They are deleted silently on
						// their next arrival. Other chips play landing state 3 and the fall sound.
						if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {

							if (name.Contains ("crystal")) {

								if (isMovingToOutField) {
									SilentDeleteChip(null);
								} else {
									int cellscur = currentRound.CellXY(this.gameObject.transform.position);
									if (currentRound.cells[cellscur].cellOut) {
										SetMoveParamsOutField ();

										GameObject task = hudtarget.tasks [0];
										task.GetComponent<ChipTask> ().AddCount (1);

										isMovingToOutField = true;
									}
								}

							} else {
								GameObject sprite = Base.getChildObjectByName (this.gameObject, "sprite");
								sprite.GetComponent<Animator> ().SetInteger ("StateChip", 3);
								Base.playSound(GameObject.Find ("sound_chipfall"));
							}
						}
					}
				}
				else
				{
					DestroyChip ();
				}
			}
		}
	}

	/// <summary>
	/// True when the current and next queued cells are both on the board and in different columns.
	/// Requires a non-empty cellmove.
	/// </summary>
	private bool isDiagonalMove() {
		int cellscur = currentRound.CellXY(this.gameObject.transform.position);
		int cellsnext = cellmove [0];

		if (cellscur>=0 && cellsnext >= 0 && currentRound.cells [cellscur].column != currentRound.cells [cellsnext].column) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Starts a leg to the centre of the first queued cell at z layer 2; the cell stays queued
	/// until arrival.
	/// </summary>
	public void SetMoveParams() {
		spritePosition = this.gameObject.transform.position;
		spriteDestination = new Vector3 (currentRound.CellX(cellmove[0]), currentRound.CellY (cellmove[0]), Base.zLayer(2));
		startTime = Time.time;
		journeyLength = Vector3.Distance (spritePosition, spriteDestination);
		speed = this.chipSpeed;
		isMoving = 2;
	}


	/// <summary>
	/// Lifts the chip to z layer 4 and flies it to the HUD task icon; arrival destroys it.
	/// </summary>
	public void SetMoveParamsToTask(int numtask) {
		this.gameObject.transform.position = new Vector3 (this.gameObject.transform.position.x, this.gameObject.transform.position.y, Base.zLayer (4));
		spritePosition = this.gameObject.transform.position;
		spriteDestination = hudtarget.tasks[numtask].transform.position; 

		startTime = Time.time;
		journeyLength = Vector3.Distance (spritePosition, spriteDestination);
		speed = this.chipSpeed;
		isMovingToTask = true;
		isMoving = 2;
	}

	/// <summary>
	/// Drops the chip 3 units straight down at z layer 4; the set flag makes LateUpdate delete it
	/// silently on arrival.
	/// </summary>
	public void SetMoveParamsOutField() {
		this.gameObject.transform.position = new Vector3 (this.gameObject.transform.position.x, this.gameObject.transform.position.y, Base.zLayer (4));
		spritePosition = this.gameObject.transform.position;
		spriteDestination = new Vector3 (spritePosition.x, spritePosition.y - 3f, spritePosition.z);

		startTime = Time.time;
		journeyLength = Vector3.Distance (spritePosition, spriteDestination);
		speed = this.chipSpeed;
		isMovingToOutField = true;
		isMoving = 2;
	}

	/// <summary>
	/// Acts only for task chips not under ice, raising the displayed multiplier. Blank text parses
	/// as 1, so a first hit shows "2", while values of 1 or less show blank. The chip stays in
	/// animdelay for 0.5 s while the number animation plays.
	/// </summary>
	public void AddCountChip(int count)
	{
		int cellscur = currentRound.CellXY(this.gameObject.transform.position);
		GameObject ice = currentRound.cells[cellscur].curObjLayers[2];

		if (chipInTasks >= 0 && ice == null) {

			AddDelay ();
			int num = GetCountChip();
			num += count;
			string numtext = string.Empty;
			if (num > 1) {
				numtext = num.ToString ();
			}
			Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = numtext;
			Base.getChildObjectByName (this.gameObject, "textPivot").GetComponent<Animation> ().Play ("number");
			Invoke("RemoveDelay", 0.5f);
		}
	}

	public void ResetCountChip()
	{
		Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = string.Empty;
		Base.getChildObjectByName (this.gameObject, "textPivot").GetComponent<Animation> ().Play ("number");
	}

	/// <summary>
	/// Blank or unparsable text counts as 1, and a chip under ice counts 0; off-board positions
	/// skip the ice lookup.
	/// </summary>
	public virtual int GetCountChip()
	{
		string text = string.Empty;
		int count = 1;
		text= Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text;
		try{
			count = int.Parse (text);
		}catch{
			count = 1;
		}

		int cell= currentRound.CellXY(this.gameObject.transform.position);
		GameObject ice= null;

		if(cell>=0)
			ice = currentRound.cells[cell].curObjLayers[2];
		

		if (ice != null) {
			count = 0;
		} 

		return count;
	}

	/// <summary>
	/// If ice covers the cell, only the ice is hit and this chip stays for a later call. Otherwise
	/// the chip is scored once, its task is credited with GetCountChip, layer 1 is cleared and any
	/// bonus in layer 0 is deleted. It then either flies to its task icon or hides, spawns effects
	/// and is destroyed after 0.2 s.
	/// </summary>
	public virtual void DeleteChip(GameObject obj)
	{
        if (obj != this.gameObject || obj == null)
        {
			if(!active_delete){

                
				int cell = currentRound.CellXY (this.gameObject.transform.position);
				GameObject ice = currentRound.cells[cell].curObjLayers[2];

				if ( ice!= null) {
					ice.GetComponent<ChipBehaviour> ().DeleteChip (this.gameObject);
				} else {

					active_delete = true;
					AddDelay ();

					// Score is 20 outside a match (cell not in cellsconnect). Inside a match it
					// follows combo.countcombochipsSimple: up to 3 gives 20, 4 gives 30, 5–7 gives
					// 40 and 8 or more gives 60. A din, splash or rainbow source sets it to 60.
					// Cells in cellsconnect need combo set.
					int score = 0;
                 
                    if  (!currentRound.cellsconnect.Contains(cell)) {
						score=20;
					}

					else{
						if (combo.countcombochipsSimple <= 3) {
							score=20;
						}


						if (combo.countcombochipsSimple == 4) {
							score=30;
						}


						if (combo.countcombochipsSimple >=5 && combo.countcombochipsSimple <=7) {
							score=40;
						}

						if (combo.countcombochipsSimple >=8) {
							score=60;
						}
					}

					if (obj != null) {
						if (obj.name.Contains ("din") 
							||obj.name.Contains ("splash")
							||obj.name.Contains ("rainbow")
						) {
							score = 60;
						}
					}

					hudtarget.AddScore(score);


					// Score rounds give no task credit.
					if (this.currentRound.typround != RoundType.Scores && chipInTasks >= 0) {
						GameObject task = hudtarget.tasks [chipInTasks];
						task.GetComponent<ChipTask> ().AddCount (GetCountChip());
					}


					currentRound.cells [cell].curObjLayers [1] = null;
					Vector3 posparticle= new Vector3(currentRound.CellX (cell), currentRound.CellY (cell), Base.zLayer(1)+0.05f);
                    
                    GameObject bonus = currentRound.cells[cell].curObjLayers[0];
                        if (bonus != null) {
								bonus.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
	                     }

	

						// Task chips are destroyed by LateUpdate's arrival branch, not here.
						if (chipInTasks >= 0) {
							SetMoveParamsToTask (chipInTasks);
							Instantiate (particle, posparticle, Quaternion.identity);
						} else {
							Base.getChildObjectByName (this.gameObject, "sprite").GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().enabled = false;

	                       

							if (chipexit != null) {
								Instantiate (chipexit, posparticle, Quaternion.identity);
							}

							if (particle != null)
								Instantiate (particle, posparticle, Quaternion.identity);
							Invoke ("DestroyChip", 0.2f);
						}

				}
			}
		}
	}


    /// <summary>
    /// Gives no score and leaves the board cell untouched; it only drops the animdelay entry and
    /// destroys the object.
    /// </summary>
    public virtual void SilentDeleteChip(GameObject obj) {
        RemoveDelay();
        Destroy(gameObject);
    }

	public void DestroyChip()
	{
		RemoveDelay ();
		Destroy (this.gameObject);
	}

	public void AddDelay()
	{
		// animdelay holds each chip at most once, so a single Remove clears it.
		if (!currentRound.animdelay.Contains (this.gameObject)) {
			currentRound.animdelay.Add (this.gameObject);
		}
	}
	public void RemoveDelay()
	{
		currentRound.animdelay.Remove (this.gameObject);
	}

	/// <summary>
	/// Ignored in the Nomatches, SwapCells and ChipMove phases. A bullet raises the multiplier. An
	/// active splash tail or din from another combo deletes the chip, passing the collider so the
	/// 60-point rule applies.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other)
	{
		if (Base.GamePhase != Phases.Nomatches && Base.GamePhase != Phases.SwapCells && Base.GamePhase != Phases.ChipMove) {

			if (other.name.Contains ("bullet")) {
				AddCountChip (1);
			}

			// The splash owner is the collider's grandparent; a missing grandparent is skipped.
			if (other.name.Contains ("splash") && other.gameObject.transform.parent.transform.parent != null) {

				Combination combochip = other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour>().combo;
				if (combochip != this.combo || combochip == null) {
					if (other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour> ().active_tail) {
						DeleteChip (other.gameObject);
					}
				}
			}
			if (other.name.Contains ("din")
				&& other.gameObject.transform.GetComponent<ChipBehaviour> ().combo != this.combo
				&& other.gameObject.transform.GetComponent<ChipBehaviour> ().active_din) {
				DeleteChip (other.gameObject);
			}

		}
	}


	/// <summary>
	/// No duplicates; cells are kept in the order they were added.
	/// </summary>
	public void AddCellMove(int cell){
		if (!cellmove.Contains (cell)) {
			cellmove.Add (cell);
		}
	}


	public void AddCellMoveFull(int cell){
		if (!cellmovefull.Contains (cell)) {
			cellmovefull.Add (cell);
		}
	}

	/// <summary>
	/// True for a cell on the path that is not its last cell. For path [3,10,17] it gives true for
	/// 10, and false for 17 or any cell off the path.
	/// </summary>
	public bool IsNodeCellMove(int cell){
		if (cellmovefull.Contains (cell) && cellmovefull [cellmovefull.Count - 1] != cell)
			return true;
		return false;
	}


	/// <summary>
	/// Returns -1 when the queue is empty, as does LastCellMove.
	/// </summary>
	public int FirstCellMove(){
		if (cellmove.Count > 0) {
			return cellmove[0];
		}
		return -1;
	}

	public int LastCellMove(){
		if (cellmove.Count > 0) {
			return cellmove[cellmove.Count - 1];
		}
		return -1;
	}


	public void PlayHint()
	{
		this.gameObject.GetComponent<Animation>().Play("hint");
	}

	public void StopHint()
	{
	}


	/// <summary>
	/// Only booster 1 acts: it breaks the ice over the chip if present, otherwise deletes the chip
	/// with no source, so base scoring applies.
	/// </summary>
	public virtual void ActivateBooster(int num_booster){
		if (num_booster == 1) {
			
			int cell = currentRound.CellXY (this.gameObject.transform.position);
			GameObject ice = currentRound.cells[cell].curObjLayers[2];
			if ( ice!= null) {
				ice.GetComponent<ChipBehaviour> ().DeleteChip (this.gameObject);
			} else {
				DeleteChip (null);
			}
		}

	}


	/// <summary>
	/// Called every second. A 1-in-50 roll schedules an idle rotation 0.5–1.5 s later, only while
	/// waiting for the user and while the chip is not matched, animating or hinted.
	/// </summary>
	public virtual void RandomRotate()
	{
		int ran = UnityEngine.Random.Range (0, 50);
		if (ran == 10) {

			int cell = currentRound.CellXY(this.gameObject.transform.position);

            if (!currentRound.cellsconnect.Contains (cell) &&!currentRound.animdelay.Contains (this.gameObject) && !currentRound.hint.Contains (this.gameObject) && Base.GamePhase == Phases.WaitUser) {

				float t = UnityEngine.Random.Range (0.5f, 1.5f);
                Invoke("RotateChip", t);
			} 
    
		}
	}


	private void RotateChip(){
        Base.getChildObjectByName(this.gameObject, "sprite").GetComponent<Animator>().SetInteger("StateChip", 2);
    }


	public void ResetAnim(){
		Base.getChildObjectByName (this.gameObject, "sprite").GetComponent<Animator> ().SetInteger ("StateChip", 0);
	}


	public void SetScale(float scale){
		this.transform.localScale = new Vector3 (scale, scale, scale);
	}
	public void ResetScale(){
		this.transform.localScale = new Vector3 (1, 1, 1);
	}




}
