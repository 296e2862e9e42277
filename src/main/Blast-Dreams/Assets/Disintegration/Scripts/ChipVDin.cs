/*
 * A layer-1 chip that, when deleted by another object, spawns a splash, deletes whatever sits in
 * its cell's layers 2 and 0, scores 20 and is pushed downward each physics step until it is
 * destroyed a second later. SilentDeleteChip clears the same layers without splash or score and
 * plays a shrink animation instead.
 */
using UnityEngine;

public class ChipVDin : ChipSimple {

	public GameObject splash;
	private bool active_splash = false;
	public bool active_din = true;
	public bool active_tail = true;

		public override void DeleteChip(GameObject obj){
				// A call from this chip itself is ignored; the objects in the cell's other layers
				// receive this chip as the caller.
				if (obj != gameObject || obj == null) {
						// The flag set below makes any repeated delete do nothing while the splash
						// plays.
						if (active_splash == false) {
								GameObject cellsplash; 
								cellsplash = Instantiate (splash, gameObject.transform.position, Quaternion.identity);
								cellsplash.transform.parent = gameObject.transform;

								if (currentRound == null) {
										currentRound = Base.currentRound ();
								}
			
								int cell = currentRound.CellXY (gameObject.transform.position);
								GameObject next = currentRound.cells [cell].curObjLayers [2];
								if (next != null) {
										next.GetComponent<ChipBehaviour> ().DeleteChip (gameObject);
								}
								AddDelay ();
								currentRound.cells [cell].curObjLayers [1] = null;
								GameObject prev = currentRound.cells [cell].curObjLayers [0];
								if (prev != null) {
										prev.GetComponent<ChipBehaviour> ().DeleteChip (gameObject);
								}	

								active_splash = true;	
								Base.hudTarget().AddScore(20);

								Invoke("DestroyChip",1f);	


						}
				}
		}

		public override void SilentDeleteChip(GameObject obj){
				// Unlike DeleteChip it does not fetch currentRound, so that field must already be
				// set.
				if (obj != gameObject || obj == null) {

						int cell = currentRound.CellXY(gameObject.transform.position);
						GameObject next = currentRound.cells[cell].curObjLayers[2];
						if (next != null) {
								next.GetComponent<ChipBehaviour>().DeleteChip(gameObject);			
						}
						AddDelay();
						currentRound.cells[cell].curObjLayers[1] = null;
						GameObject prev = currentRound.cells[cell].curObjLayers[0];
						if (prev != null){
								prev.GetComponent<ChipBehaviour>().DeleteChip(gameObject);
						}					
						GetComponent<Animation>().Play("delete_scale");
						Invoke("DestroyChip",0.5f);				
				}
		}

	void FixedUpdate(){
		if (active_splash) {
			GetComponent<Rigidbody>().AddForce (Vector3.down * 30);
		}
	}

	public override void RandomRotate(){
	}
}
