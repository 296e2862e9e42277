/*
 * A layer-0 wood chip that on deletion scores 100 when a wood task is open (and counts toward it)
 * or 50 otherwise, hides its sprite, spawns an optional exit effect and frees its cell. It stays
 * in the round's animation delay list until it is destroyed 0.2 seconds later.
 */
using UnityEngine;

public class ChipWood : MonoBehaviour
{
	private Round currentRound;
	private HudTarget hudtarget;
	public GameObject chipexit;
	
	// Use this for initialization
	void Start ()
	{
		currentRound = Base.currentRound ();
		hudtarget = Base.hudTarget ();
	}
	
	public void DeleteChip (GameObject obj)
	{
		if (hudtarget == null) {
			hudtarget = Base.hudTarget ();
		}
		
		AddDelay ();
		int numtask = currentRound.ChipInTasks (TypeChip.ChipWood, 0);
		int score = 0;
		if (numtask >= 0) {
			score = 100;
			hudtarget.tasks [numtask].GetComponent<ChipTask> ().AddCount (1);
		} else {
			score = 50;
		}
			
		hudtarget.AddScore (score);
			
		int cell = currentRound.CellXY (gameObject.transform.position);
		// The exit effect takes the cell's position at layer 1's depth plus 0.05.
		Vector3 pos = new Vector3 (currentRound.CellX (cell), currentRound.CellY (cell), Base.zLayer (1) + 0.05f);
		Base.getChildObjectByName (gameObject, "sprite").GetComponent<SpriteRenderer> ().GetComponent<Renderer> ().enabled = false;
		if (chipexit != null) {
			Instantiate (chipexit, pos, Quaternion.identity);
		}
		currentRound.cells [cell].curObjLayers [0] = null;
		Invoke ("DestroyChip", 0.2f);
	}
	
	public void DestroyChip ()
	{
		RemoveDelay ();
		Destroy (gameObject);
	}
	
	public void AddDelay ()
	{
		if (currentRound == null) {
			currentRound = Base.currentRound ();
		}
		// Duplicates are skipped, so a single RemoveDelay drops the entry.
		if (!currentRound.animdelay.Contains (gameObject)) {
			currentRound.animdelay.Add (gameObject);
		}
	}
	
	public void RemoveDelay ()
	{
		if (currentRound == null) {
			currentRound = Base.currentRound ();
		}
		currentRound.animdelay.Remove (gameObject);
	}
}
