/*
 * Merges a group of wrap chips into one cell and replaces them with the next chip type.
 * AddChipWrap gathers cells, DoWrap sends each listed layer-1 wrap chip gliding toward this chip,
 * and Update waits until all have arrived, then clears them, spawns chipnext in this cell and
 * handles the layers below and above. ChipNext and ActivateBooster give the single-chip path.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChipWrap : ChipSimple {
		
		public GameObject chipnext; 
		
		/// <summary>
		/// Kept out of Unity serialization; AddChipWrap ignores a cell already listed, so each cell
		/// is merged once.
		/// </summary>
		[System.NonSerialized]
		public List<int> chipswrap = new List<int>();
		private bool wrapDelay = false;
		private int cellcurwrap;

		public override int GetCountChip(){
				return 1;
		}

		public void AddChipWrap(int cell){
				if (chipswrap.Contains(cell) == false) {
						chipswrap.Add(cell);
				}
		}

		public void DoWrap(){
			// Stored so Update can address this chip's cell when the merge completes.
			cellcurwrap = currentRound.CellXY (gameObject.transform.position);
			// Move all chips to our cell and delete food if exist			
			foreach (int cell in chipswrap) {
				GameObject next = currentRound.cells [cell].curObjLayers [2];
				if (next != null) {
					    next.GetComponent<ChipBehaviour>().DeleteChip(gameObject);
				}

				// Every listed cell is expected to hold a ChipWrap in layer 1.
				currentRound.cells[cell].curObjLayers[1].GetComponent<ChipWrap>().SetMoveParamsToCell(cellcurwrap);
			}
			AddDelay ();
			// Update starts checking for arrival only once this flag is set.
			wrapDelay = true;
		}

		// Move chip to cell
		public void SetMoveParamsToCell(int cell){
				AddDelay ();
			spritePosition = gameObject.transform.position;
			spriteDestination = new Vector3 (currentRound.CellX(cell), currentRound.CellY(cell), Base.zLayer(2));
			startTime = Time.time;
			journeyLength = Vector3.Distance(spritePosition, spriteDestination);
			speed = chipSpeed;
			isMoving = 3;
		}

		// Update is called once per frame
		void Update ()
		{
			if (isMoving == 3) {
				// Speed grows each frame, so the glide accelerates. Example: journeyLength 2 with
				// speed 4 after 0.5 s gives distCovered 2 and fraction 1; Vector3.Lerp clamps the
				// fraction at 1, so the chip lands on the destination and isMoving drops to 0.
				speed += 0.6f;
				float distCovered = (Time.time - startTime) * speed;
				// With zero length the chip already sits on its destination, so the check below
				// ends the move without dividing.
				if (journeyLength != 0) {
					float fracJourney = distCovered / journeyLength;
					gameObject.transform.position = Vector3.Lerp (spritePosition, spriteDestination, fracJourney);
				}
				if (gameObject.transform.position == spriteDestination) {
					isMoving = 0;
				}
			}
			
			if (wrapDelay && ChipsWrapFinishMove() == true) {
						foreach (int cell in chipswrap) {
								currentRound.cells[cell].curObjLayers[1].GetComponent<ChipWrap>().DestroyChip();
								currentRound.cells[cell].curObjLayers[1] = null;

								GameObject prev = currentRound.cells[cell].curObjLayers[0];
								if (prev != null) {
										Combination combo1 = prev.GetComponent<ChipBehaviour>().combo;
										// The bonus chip below is activated unless it and this
										// chip share the same non-null combination.
										if (combo1 != combo || combo1 == null || combo == null) {
												prev.GetComponent<ChipBehaviour>().ActivateBonusChip(gameObject);
										}
								}
						}
						if (particle != null) {
								// The particle sits 0.05 below layer 3's depth value.
								Vector3 posp = new Vector3 (currentRound.CellX(cellcurwrap),currentRound.CellY(cellcurwrap),Base.zLayer(3) - 0.05f );
								Instantiate(particle, posp, Quaternion.identity);		
						}

						// The new chip takes this chip's layer-1 slot under the same parent before
						// the layers below and above are handled.
						currentRound.cells [cellcurwrap].curObjLayers [1] = Instantiate (chipnext, gameObject.transform.position, Quaternion.identity);
						currentRound.cells [cellcurwrap].curObjLayers [1].transform.parent = gameObject.transform.parent;
						GameObject prev1 = currentRound.cells [cellcurwrap].curObjLayers [0];
						if (prev1 != null) {
								Combination combo1 = prev1.GetComponent<ChipBehaviour>().combo;
								if (combo1 != combo || combo1 == null || combo == null) {
								    prev1.GetComponent<ChipBehaviour>().ActivateBonusChip(gameObject);
								}
						}
						GameObject next1 = currentRound.cells [cellcurwrap].curObjLayers [2];
						if (next1 != null) {
								next1.GetComponent<ChipBehaviour>().DeleteChip(gameObject);
						}			
						DestroyChip();
				}
		}

		/// <summary>
		/// True when every listed chip is at this chip's position, and also for an empty list.
		/// </summary>
		bool ChipsWrapFinishMove(){
				foreach (int cell in chipswrap) {
						if (currentRound.cells[cell].curObjLayers[1].transform.position != gameObject.transform.position) {
								return false;
						}
				}
				return true;
		}

		public void ChipNext(){
				int cell = currentRound.CellXY (gameObject.transform.position);
				if (cell >= 0) {
						GameObject next = currentRound.cells [cell].curObjLayers [2];
						// An object in layer 2 is deleted instead, and this call ends without
						// upgrading.
						if (next != null) {
								    next.GetComponent<ChipBehaviour>().DeleteChip (gameObject);
								    return;
						}
						AddDelay ();

						if (particle != null) {
								Vector3 posp = new Vector3 (currentRound.CellX(cell),currentRound.CellY(cell),Base.zLayer(3) - 0.05f );
								Instantiate(particle, posp, Quaternion.identity);		
						}

						currentRound.cells [cell].curObjLayers [1] = Instantiate (chipnext, gameObject.transform.position, Quaternion.identity);
						currentRound.cells [cell].curObjLayers [1].transform.parent = gameObject.transform.parent;

						GameObject prev1 = currentRound.cells [cell].curObjLayers [0];
						if (prev1 != null) {
								Combination combo1 = prev1.GetComponent<ChipBehaviour>().combo;
								if (combo1 != combo || combo1 == null || combo == null) {
								    prev1.GetComponent<ChipBehaviour>().ActivateBonusChip(gameObject);
								}
						}

						RemoveDelay ();
						DestroyChip();
				}
		}

		public override void ActivateBooster(int num_booster){
				int cell = currentRound.CellXY (gameObject.transform.position);
		GameObject next = currentRound.cells [cell].curObjLayers [2];
				// Booster 1 upgrades the chip, booster 3 triggers the bonus below and deletes the
				// layer-2 object, and any other number does nothing.
				if (num_booster == 1) {
						ChipNext ();
				}
				if (num_booster == 3) {
						GameObject prev1 = currentRound.cells [cell].curObjLayers [0];
						if (prev1 != null) {
								Combination combo1 = prev1.GetComponent<ChipBehaviour>().combo;
								if (combo1 != combo || combo1 == null || combo == null) {
								    prev1.GetComponent<ChipBehaviour>().ActivateBonusChip(gameObject);
								}
						}
						if (next != null) {
								next.GetComponent<ChipBehaviour>().DeleteChip(gameObject);
						}
				}
		}

}
