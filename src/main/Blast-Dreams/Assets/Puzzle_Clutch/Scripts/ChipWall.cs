/*
 * A wall segment that, when hit by a cross splash, is replaced by its next stage chipnext or, if
 * there is none, cleared from the round's wall slot.
 */
using UnityEngine;

public class ChipWall : MonoBehaviour {
		
		public GameObject chipnext; 
		
		private Round currentRound;
		private int  numwall;

		public GameObject cross;

		// Use this for initialization
		void Start () {
				currentRound = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
				numwall = currentRound.GetNumWall(gameObject); 
		}

		public void DeleteChip(){
				if (chipnext != null) {
						currentRound.walls[numwall].wallcur = Instantiate(chipnext, gameObject.transform.position, Quaternion.identity);
						currentRound.walls[numwall].wallcur.transform.parent = gameObject.transform.parent;
						// Handing over the cross that broke this stage keeps the same splash from
						// also breaking the new one.
						currentRound.walls[numwall].wallcur.GetComponent<ChipWall>().cross = cross;
				} else {
						// The index is looked up again, and only a non-negative one clears a slot.
						numwall = currentRound.GetNumWall(gameObject); 
						if (numwall >= 0) {
								currentRound.walls[numwall].wallcur = null;
						}
				}
				Base.playSound(GameObject.Find("sound_wallcrack"));
				Destroy (gameObject);
		}

		void OnTriggerEnter(Collider other)
		{
			if (other.name.Contains ("bullet")) {
				other.gameObject.GetComponent<ChipBullet> ().DeleteChip ();	
			}
			if (other.name.Contains ("cross_splash")) {
				// Each distinct cross triggers one delete.
				if (cross == null || cross != other.gameObject) {
					cross = other.gameObject;
					DeleteChip();
				}
			}
		}
}
