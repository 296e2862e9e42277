/*
 * Shows the round's goals. SetTasks creates one prefab per round task at slot children named
 * "task{count}_{index}" under the current orientation's pivot, and UpdateTasks gives each ChipTask
 * its required count. setPosition runs from Start and on OnRotateSecond; it moves the target
 * panels and snaps the spawned tasks to the matching slots. AddScore adds to the score text in the
 * moves HUD and fills three star masks in turn against the round's thresholds. IsTasksDone decides
 * completion from the dragon in boss rounds or from every ChipTask otherwise.
 */
using UnityEngine;

public class HudTarget : MonoBehaviour {
	/// <summary>
	/// Replaced by SetTasks, with indices matching currentRound.tasks. setPositionTasks walks this
	/// array, so its length selects the slot names.
	/// </summary>
	public GameObject[] tasks;
	public GameObject starparticle;
	private Round currentRound;
	/// <summary>
	/// Each flag makes its star's completion particle spawn only once per HUD.
	/// </summary>
	private bool isdoneStar1 = false;
	private bool isdoneStar2 = false;
	private bool isdoneStar3 = false;
	private GameObject hudtargetlandscape, hudtargetportrait;

	private void OnEnable() {
		InterfaceController.OnRotateSecond += setPosition;
	}
	private void OnDisable() {
		InterfaceController.OnRotateSecond -= setPosition;
	}

	void Start () {
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		hudtargetlandscape = Base.getChildObjectByName(gameObject, "hud_target_landscape");
		hudtargetportrait = Base.getChildObjectByName(gameObject, "hud_target_portrait");
		setPosition ();
	}
	
	void Update () {
	}

	private void setPosition(){

		hudtargetlandscape = Base.getChildObjectByName (gameObject, "hud_target_landscape");
		hudtargetportrait = Base.getChildObjectByName (gameObject, "hud_target_portrait");

		if (Base.ScreenOrient() == GameOrient.Landscape) {
			hudtargetportrait.transform.position = new Vector3 (50f, 0f, gameObject.transform.position.z);
			hudtargetlandscape.transform.position = Base.objPositionCam (gameObject, 0f, 50f);
		} else {
			hudtargetportrait.transform.position = Base.objPositionCam (gameObject, 50f, 100f);
			hudtargetlandscape.transform.position = new Vector3 (50f, 0f, gameObject.transform.position.z);
		}
		setPositionTasks ();
	}

	/// <summary>
	/// Example: a round with 3 tasks uses slots task3_0, task3_1 and task3_2 under the active
	/// pivot. Local scale is set to the slot's lossyScale before parenting, and assigning
	/// transform.parent keeps world transforms, so each task keeps the slot's world size.
	/// </summary>
	public void SetTasks(){
		
		currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		GameObject taskpivot = null;
		if (Base.ScreenOrient () == GameOrient.Landscape) {
			taskpivot = Base.getChildObjectByName (hudtargetlandscape, "tasks_landscape");
		} else {
			taskpivot = Base.getChildObjectByName (hudtargetportrait, "tasks_portrait");
		}
		int taskcount = currentRound.tasks.Length;
		tasks = new GameObject[taskcount];
		for (int i = 0; i < taskcount; i++) {
			GameObject curtask = Base.getChildObjectByName (taskpivot, "task" + taskcount.ToString () + "_" + i.ToString());
			Vector3 posi = curtask.transform.position;
			GameObject go = Instantiate (currentRound.tasks [i].task, posi, Quaternion.identity);
			go.transform.localScale = curtask.transform.lossyScale;
			go.transform.parent = gameObject.transform;
			tasks [i] = go;
		}
		UpdateTasks ();
	}

	/// <summary>
	/// Assumes tasks has the same length and order as currentRound.tasks. Boss rounds hide each
	/// task's count text.
	/// </summary>
	public void UpdateTasks(){
		Round currentRound = GameObject.FindGameObjectWithTag ("round").GetComponent<Round> ();
		RoundType typeround = currentRound.typround;
		for (int i = 0; i < tasks.Length; i++) {
			tasks [i].GetComponent<ChipTask> ().SetTaskCount (currentRound.tasks [i].count);
			if(typeround == RoundType.Boss){
				Base.getChildObjectByName(tasks[i], "text").GetComponent<MeshRenderer> ().enabled = false;
			}
		}
	}

	/// <summary>
	/// Moves existing task objects to the active orientation's slots without creating new ones.
	/// </summary>
	private void setPositionTasks(){
		GameObject taskpivot = null;
		if (Base.ScreenOrient () == GameOrient.Landscape) {
			taskpivot = Base.getChildObjectByName (hudtargetlandscape, "tasks_landscape");
		} else {
			taskpivot = Base.getChildObjectByName (hudtargetportrait, "tasks_portrait");
		}
		for (int i = 0; i < tasks.Length; i++) {
			GameObject curtask = Base.getChildObjectByName (taskpivot, "task" + tasks.Length.ToString () + "_" + i.ToString());
			tasks[i].transform.position = curtask.transform.position;
		}
	}

	/// <summary>
	/// Boss rounds call isDragonDone twice, and each true result also triggers CheckStateDragon. On
	/// success it records currentRound.moves in ScenesCommutator and calls CheckForInternet. With
	/// an empty tasks array, a non-boss round counts as done.
	/// </summary>
	public bool IsTasksDone(){
		if (Base.currentRound ().typround == RoundType.Boss) {
			if (Base.hudMoves ().isDragonDone ()) {
				WatchAdsToMenuComplete.CheckForInternet();
				ScenesCommutator.instance.howManyMovesLeftFromRound = currentRound.moves;
			}
			return Base.hudMoves ().isDragonDone ();
		}
		
		for (int i = 0; i < tasks.Length; i++) {
			if (!tasks [i].GetComponent<ChipTask> ().IsDone()) {
				return false;
			}
		}
		WatchAdsToMenuComplete.CheckForInternet();
		ScenesCommutator.instance.howManyMovesLeftFromRound = currentRound.moves;
		return true;
	}

	/// <summary>
	/// Scores rounds also credit the first task. The score is kept as text, and int.Parse throws if
	/// it is not a number.
	/// </summary>
	public void AddScore(int score){
		if (currentRound.typround == RoundType.Scores) {
			tasks [0].GetComponent<ChipTask> ().AddCount (score);
		}
		GameObject scorestext = Base.getChildObjectByName (Base.getChildObjectByName (Base.hudMovesObj (), "ScoresPivot"), "scorestext");
		string score_str = scorestext.GetComponent<TextMesh> ().text;
		int score_cur = int.Parse (score_str) + score;
		scorestext.GetComponent<TextMesh> ().text = score_cur.ToString ();

		GameObject star1 = Base.getChildObjectByName(Base.hudMovesObj (), "star1");
		GameObject star2 = Base.getChildObjectByName(Base.hudMovesObj (), "star2");
		GameObject star3 = Base.getChildObjectByName(Base.hudMovesObj (), "star3");

		GameObject star1mask = Base.getChildObjectByName(star1, "starmask");
		GameObject star2mask = Base.getChildObjectByName(star2, "starmask");
		GameObject star3mask = Base.getChildObjectByName(star3, "starmask");

		int scorecur = GetScore ();
		// Full rise of a star mask above its star. Example: thresholds 100 and 250 with score 175
		// give star2 progress (175-100)/150 = 0.5, so its mask sits 0.205 above the star.
		float posy = 0.41f;

		// A score equal to star1 draws the mask at full height (progress 1) but spawns no
		// particle; that waits until the score is strictly above the threshold.
		if (scorecur <= currentRound.grid.star1) {
			float progress = scorecur * 1f / currentRound.grid.star1;
			star1mask.transform.position = new Vector3 (star1mask.transform.position.x, star1.transform.position.y + progress * posy, star1mask.transform.position.z);
		} else if(scorecur > currentRound.grid.star1 && !isdoneStar1) {
			star1mask.transform.position = new Vector3 (star1mask.transform.position.x, star1.transform.position.y + posy, star1mask.transform.position.z);
			isdoneStar1 = true;
			Instantiate (starparticle, star1.transform.position, Quaternion.identity);
		}

		if (scorecur > currentRound.grid.star1 && scorecur <= currentRound.grid.star2) {
			float progress = (scorecur - currentRound.grid.star1 * 1f) / (currentRound.grid.star2 - currentRound.grid.star1 * 1f);
			star2mask.transform.position = new Vector3 (star2mask.transform.position.x, star2.transform.position.y + progress * posy, star2mask.transform.position.z);
		} else if(scorecur > currentRound.grid.star2 && !isdoneStar2) {
			star2mask.transform.position = new Vector3 (star2mask.transform.position.x, star2.transform.position.y + posy, star2mask.transform.position.z);
			isdoneStar2 = true;
			Instantiate (starparticle, star2.transform.position, Quaternion.identity);
		}

		if (scorecur > currentRound.grid.star2 && scorecur <= currentRound.grid.star3) {
			float progress = (scorecur - currentRound.grid.star2 * 1f) / (currentRound.grid.star3 - currentRound.grid.star2 * 1f);
			star3mask.transform.position = new Vector3 (star3mask.transform.position.x, star3.transform.position.y + progress * posy, star3mask.transform.position.z);
		} else if(scorecur > currentRound.grid.star3 && !isdoneStar3) {
			star3mask.transform.position = new Vector3 (star3mask.transform.position.x, star3.transform.position.y + posy, star3mask.transform.position.z);
			isdoneStar3 = true;
			Instantiate (starparticle, star3.transform.position, Quaternion.identity);
		}
	}

	/// <summary>
	/// Reads the same score text that AddScore writes.
	/// </summary>
	public int GetScore(){
		GameObject scorestext = Base.getChildObjectByName (Base.getChildObjectByName (Base.hudMovesObj (), "ScoresPivot"), "scorestext");
		string score_str = scorestext.GetComponent<TextMesh> ().text;
		int score_cur = int.Parse (score_str);
		return score_cur;
	}

	/// <summary>
	/// An index past the end returns 0 instead of throwing.
	/// </summary>
	public int GetTaskCountAll(int numtask){
		if (numtask <= tasks.Length - 1) {
			return tasks [numtask].GetComponent<ChipTask> ().GetCountChipAll ();
		}
		return 0;
	}

	/// <summary>
	/// Sums GetCountChipDiff over all spawned tasks; returns 0 when there are none.
	/// </summary>
	public int GetTasksCountDiff(){
		int count = 0;
		for (int i = 0; i < tasks.Length; i++) {
			count += tasks [i].GetComponent<ChipTask> ().GetCountChipDiff ();
		}
		return count;
	}
	public int GetTasksCountAll(){
		int count = 0;
		for (int i = 0; i < tasks.Length; i++) {
			count += tasks [i].GetComponent<ChipTask> ().GetCountChipAll ();
		}
		return count;
	}
}
