/*
 * Special chip that, in a combo, fires particles from its own position toward every board cell
 * holding a chip of a chosen subtype, then removes itself. ComboSandwich puts it in the round's
 * animdelay list and starts RunSandwich, which picks source subtypes by combo type and spawns the
 * particles in waves. In "sandwich_din" mode RunSandwich instead saves the subtype and raises
 * finishparticle. Update then waits until every tracked particle is destroyed and runs
 * DetonateDin, which deletes the matching chips one by one and finally this chip. A small helper
 * resets an Animator's StateChip to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChipSandwich : ChipSimple {


	/// <summary>
	/// Limits DeleteChip's cell clearing and destroy to a single run.
	/// </summary>
	private bool active_sandwich = false;

	public GameObject particleSandwich;
	bool detonate = false;
	int subtypedin;

	/// <summary>
	/// Only din-mode particles aimed at simple chips are tracked here.
	/// </summary>
	List<GameObject> particles = new List<GameObject>();
	/// <summary>
	/// Raised after the din wave; Update turns it into detonate once all tracked particles are
	/// gone.
	/// </summary>
	bool finishparticle = false;

	/// <summary>
	/// Calls where this chip passes itself are ignored. Unlike the base version, no score or task
	/// credit is given. It forwards deletion to the ice (layer 2) and bonus (layer 0) occupants
	/// with this chip as the source, empties layer 1, and destroys itself through an Invoke with no
	/// delay.
	/// </summary>
	public override void DeleteChip(GameObject obj)
	{
        if (obj != this.gameObject || obj == null)
        {
            if (!active_sandwich)
            {
                active_sandwich = true;

                if (currentRound == null)
                {
                    currentRound = Base.currentRound();
                }

                int cellnum = currentRound.CellXY(this.gameObject.transform.position);
                GameObject ice = currentRound.cells[cellnum].curObjLayers[2];

                if (ice != null)
                {
                    ice.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
                }

                currentRound.cells[cellnum].curObjLayers[1] = null;

                GameObject bonus = currentRound.cells[cellnum].curObjLayers[0];

                if (bonus != null)
                {
                    bonus.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
                }

                Invoke("DestroyChip", 0f);
            }
        }
	}

	public void ComboSandwich(string typecombo, int subtyp)
	{
		AddDelay ();
		StartCoroutine (RunSandwich (typecombo, subtyp));
	}
		
	IEnumerator RunSandwich(string typecombo, int subtypecombo)
	{
		int subtyp = 0;
		List<GameObject> chips = new List<GameObject> ();

		if (typecombo == "simple") {

			foreach (GameObject chip in currentRound.chips) {

				if (chip.GetComponent<ChipBehaviour> ().SubtypeChip == subtypecombo) {
					chips.Add (chip);
				}
			}
		}

		if (typecombo == "sandwich_sandwich") {

			foreach (GameObject chip in currentRound.chips) {
				chips.Add (chip);
			}
		}
			

		// Takes the entries at subtypecombo-1 and subtypecombo, wrapping the second to index 0;
		// with 5 entries and subtypecombo 5 that is indices 4 and 0.
		if (typecombo == "sandwich_bomb") {
			chips.Add (currentRound.chips [subtypecombo - 1]);

			if (subtypecombo > (currentRound.chips.Length-1)) {
				chips.Add (currentRound.chips [0]);
			} else {
				chips.Add (currentRound.chips [subtypecombo]);
			}
		}

		// Picks at most one entry: the first one with the matching subtype.
		if (typecombo == "sandwich_din") 
		{
			foreach (GameObject chip in currentRound.chips) {

				if (chip.GetComponent<ChipBehaviour> ().SubtypeChip == subtypecombo) {
					chips.Add (chip);
					break;
				}
			}

		}
			

		foreach (GameObject chip in chips) {

			subtyp = chip.GetComponent<ChipBehaviour>().SubtypeChip;

			// Spawns one particle per layer-1 chip of that subtype outside this chip's combo,
			// carrying the target cell index in cellmove.
			for (int i = 0; i < currentRound.cells.Length; i++) {
				
				GameObject other = currentRound.cells[i].curObjLayers[1];

				if (other != null && other.GetComponent<ChipBehaviour>().SubtypeChip == subtyp)
				{
					if (other.GetComponent<ChipBehaviour> ().combo != combo || other.GetComponent<ChipBehaviour> ().combo == null) {
						if (typecombo == "sandwich_din" && other.GetComponent<ChipBehaviour> ().typeChip == TypeChip.ChipSimple) {
							Vector3 posparticle = new Vector3 (this.gameObject.transform.position.x, this.gameObject.transform.position.y, Base.zLayer (4));
							GameObject chipparticle = Instantiate (particleSandwich, posparticle, Quaternion.identity);
							chipparticle.GetComponent<ChipRainbowParticle> ().cellmove = i;
							chipparticle.GetComponent<ChipRainbowParticle> ().action = "create_din";
							particles.Add (chipparticle);
						} else {
							Vector3 posparticle = new Vector3 (this.gameObject.transform.position.x, this.gameObject.transform.position.y, Base.zLayer (4));
							GameObject chipparticle = Instantiate (particleSandwich, posparticle, Quaternion.identity);
							chipparticle.GetComponent<ChipRainbowParticle> ().cellmove = i;
						}
					}
				}
			}
			yield return new WaitForSeconds (0.5f);

			if (typecombo == "sandwich_din") {
				finishparticle = true;
			}
		}

		GameObject sprite = Base.getChildObjectByName (this.gameObject, "sprite");
		sprite.GetComponent<Animator> ().SetInteger ("StateChip", 11);


		// Din mode leaves the chip alive for Update to detonate. Simple mode destroys it without
		// touching its cell, and the other modes go through DeleteChip.
		if (typecombo == "sandwich_din") {
			subtypedin = subtypecombo;
		} else if (typecombo == "simple") {

			SilentDeleteChip (null);

		}

		else
		{
			DeleteChip (null);
		}

	}

	void DelaySilentDelete()
	{
		SilentDeleteChip (null);
	}

	/// <summary>
	/// Deletes the matches in cell order, 0.2 s apart, then deletes this chip through DeleteChip.
	/// </summary>
	IEnumerator DetonateDin(int subtyp)
	{
		for (int i = 0; i < currentRound.cells.Length; i++) {

			GameObject chip = currentRound.cells [i].curObjLayers [1];
			if (chip != null && chip.GetComponent<ChipBehaviour> ().SubtypeChip == subtyp) {

				chip.GetComponent<ChipBehaviour> ().DeleteChip (null);
				yield return new WaitForSeconds (0.2f);
			}
		}
		DeleteChip (null);
	}
		

	/// <summary>
	/// Outside the Nomatches, SwapCells and ChipMove phases, a hit from an active splash tail or
	/// din of another combo starts a "simple" combo for the hitter's subtype instead of deleting
	/// this chip. The splash owner is its collider's grandparent.
	/// </summary>
	public override void OnTriggerEnter(Collider other)
	{
		if (Base.GamePhase != Phases.Nomatches && Base.GamePhase != Phases.SwapCells && Base.GamePhase != Phases.ChipMove) {



			if (other.name.Contains ("splash")) {

				Combination combochip = other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour>().combo;
				if (combochip != this.combo || combochip == null) {
					if (other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour> ().active_tail) {
						int subtypecombo = other.gameObject.transform.parent.transform.parent.GetComponent<ChipBehaviour> ().SubtypeChip;
						ComboSandwich ("simple", subtypecombo);
					}
				}



			}			
			if (other.name.Contains ("din")) {

				if (other.gameObject.transform.GetComponent<ChipBehaviour> ().combo != this.combo || other.gameObject.transform.GetComponent<ChipBehaviour> ().combo == null) {
					if (other.gameObject.transform.GetComponent<ChipBehaviour> ().active_din) {
						int subtypecombo = other.gameObject.GetComponent<ChipBehaviour>().SubtypeChip;
						ComboSandwich ("simple", subtypecombo);
					}
				}
			}

		}
	}

	void Update() {
		if (finishparticle && !ExistParticle (particles)) {
			finishparticle = false;
			detonate = true;
		}

		if (detonate) {
			detonate = false;
			StartCoroutine (DetonateDin(subtypedin));

		}

	}

	/// <summary>
	/// Destroyed Unity objects compare equal to null, so this is true while any tracked particle
	/// still exists and false for an empty list.
	/// </summary>
	bool ExistParticle(List<GameObject> particles) {
		foreach (GameObject particle in particles) {
			if (particle != null)
			return true;
		}
		return false;
	}


	}



public class ChipsAnimCallback : MonoBehaviour
{
	public void resetState(){
		GetComponent<Animator>().SetInteger("StateChip",0);
	}

}
