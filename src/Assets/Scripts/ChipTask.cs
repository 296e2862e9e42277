using UnityEngine;

public class ChipTask : MonoBehaviour
{
	public TypeChip typeChip;
	public int subtypeChip;
	public GameObject done;

	private int countall;
	private int taskcount;

    public void AddCount(int count)
	{
		this.countall += count;
		int chipcount = this.GetCountChipDiff ();

        if (chipcount-count>0) {
			chipcount = chipcount-count;
			Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = chipcount.ToString ();
		} else {
			if (!this.IsDone ()) {
				Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text = string.Empty;

				if (Base.currentRound().typround != RoundType.Boss) {

					Vector3 pos = Base.getChildObjectByName (this.gameObject, "textPivot").transform.position;
					Vector3 posdone = new Vector3 (pos.x, pos.y, pos.z - 0.1f);
					GameObject done1 = (GameObject)Instantiate (done, posdone, Quaternion.identity);
					done1.transform.localScale = this.gameObject.transform.localScale;
					done1.transform.parent = this.gameObject.transform;
				}

			}
			
		}

		UpdateTaskVisible ();
		Base.hudMoves ().CheckLifeDragon (count);

	}

	public int GetCountChipDiff(){
		string num = string.Empty;
		int numval = 0;
		num= Base.getChildObjectByName (this.gameObject, "text").GetComponent<TextMesh> ().text;
		try{
			numval = int.Parse (num);
		}catch{
			numval = 0;
		}
		return numval;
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
