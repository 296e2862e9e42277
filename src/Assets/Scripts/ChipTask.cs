/*
 * HUD task icon tracking how many chips of one type and subtype remain to collect. Its child
 * "text" mesh holds the remaining count, which GetCountChipDiff parses back. countall holds the
 * total collected and taskcount the target, both shown by UpdateTaskVisible. SetTaskCount seeds
 * the remaining count.
 */
using UnityEngine;

public class ChipTask : MonoBehaviour
{
	public TypeChip typeChip;
	public int subtypeChip;
	public GameObject done;

	private int countall;
	private int taskcount;

    /// <summary>
    /// Lowers the remaining count. For example, 5 remaining plus an add of 2 shows 3, while 2
    /// remaining plus an add of 3 blanks the text and places the done mark (skipped in boss
    /// rounds). count always reaches CheckLifeDragon.
    /// </summary>
    public void AddCount(int count)
	{
		this.countall += count;
		int chipcount = this.GetCountChipDiff ();

        if (chipcount-count>0) {
			chipcount = chipcount-count;
			Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = chipcount.ToString ();
		} else {
			// Blank text parses as 0, so later calls add no second done mark.
			if (!this.IsDone ()) {
				Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = string.Empty;

				if (Base.currentRound().typround != RoundType.Boss) {

					Vector3 pos = Base.getChildObjectByName (this.gameObject, "textPivot").transform.position;
					Vector3 posdone = new Vector3 (pos.x, pos.y, pos.z - 0.1f);
					GameObject doneMark = Instantiate (done, posdone, Quaternion.identity);
					doneMark.transform.localScale = this.gameObject.transform.localScale;
					doneMark.transform.parent = this.gameObject.transform;
				}

			}
			
		}

		UpdateTaskVisible ();
		Base.hudMoves ().CheckLifeDragon (count);

	}

	public int GetCountChipDiff(){
		string text = string.Empty;
		int count = 0;
		text= Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text;
		try{
			count = int.Parse (text);
		}catch{
			count = 0;
		}
		return count;
	}


	public bool IsDone(){
		if (this.GetCountChipDiff () == 0)
			return true;
		return false;
	}

	public int GetCountChipAll(){
		return this.countall;
	}

	public void SetTaskCount(int count){
		this.taskcount = count;
		Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = count.ToString ();
		this.UpdateTaskVisible ();
	}

	public void UpdateTaskVisible(){

		GameObject textvisible = Base.getChildObjectByName (this.gameObject, "textVisible");

        string val = "";

        // Score tasks show only the target; others show collected/target, such as 4/10.
        if (typeChip == TypeChip.ChipScores)
        {
            val = taskcount.ToString();
        }
        else
        {
            val = countall.ToString() + "/" + taskcount.ToString();
        }

		textvisible.GetComponent<TextMesh> ().text = val;
	}


}
