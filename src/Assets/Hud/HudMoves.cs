/*
 * Runs the in-round moves HUD. It shows the remaining moves, lays out a portrait and a landscape
 * cloud panel, and passes state changes to a cat character in moves rounds or a dragon character
 * in boss rounds. Start caches child objects and styles the cloud by round type. setPosition runs
 * on InterfaceController.OnRotateSecond while the component is enabled; it looks the children up
 * again and moves the panels for the current orientation. Inside this class the move count lives
 * only as the counter's TextMesh text, so AddMoves reads it back, clamps it, writes it, and turns
 * looping hint effects on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudMoves : MonoBehaviour {
	private GameObject hudmovesportrait;
	private GameObject textpivot;
	private GameObject cloud_character_portrait;
	private GameObject cloud_character_landscape;
	private GameObject cat;
	private GameObject dragon;
	private GameObject dragon_life_portrait;
	private GameObject dragon_life_landscape;
	private GameObject dragon_life_perc_portrait;
	private GameObject dragon_life_perc_landscape;
	/// <summary>
	/// Round type taken from Base.currentRound(). Every cat method checks it against Moves and
	/// every dragon-gated method checks it against Boss, so a call for the other type does nothing.
	/// </summary>
	private RoundType typround;

	[SerializeField] private GameObject sparklesOnMoves;
	[SerializeField] private GameObject sparklesOnBooster;
	private GameObject sparklesRefOnMoves;
	private GameObject sparklesRefOnBooster;
	/// <summary>
	/// True while the counter is in 1..5. It stops a second LaunchLoop from starting, and
	/// LaunchLoop checks it each frame to know when to exit.
	/// </summary>
	private bool isLoopsNeeded = false;

	/// <summary>
	/// Unsubscribing in OnDisable means a disabled HUD is not moved by later rotations.
	/// </summary>
	private void OnEnable() {
		InterfaceController.OnRotateSecond += setPosition;
	}
	private void OnDisable() {
		InterfaceController.OnRotateSecond -= setPosition;
	}

	/// <summary>
	/// Start does not position the panels. That happens only when OnRotateSecond fires setPosition.
	/// </summary>
	void Start () {
		hudmovesportrait = Base.getChildObjectByName(gameObject, "hud_moves_portrait");
		textpivot =Base.getChildObjectByName(gameObject, "textPivot");
		cloud_character_portrait = Base.getChildObjectByName(gameObject, "hud_cloud_character_portrait");
		cloud_character_landscape = Base.getChildObjectByName(gameObject, "hud_cloud_character_landscape");

		cat = Base.getChildObjectByName(gameObject, "cat");
		dragon = Base.getChildObjectByName(gameObject, "dragon");

		// The life bars and percentage texts are looked up under each cloud panel, so the two
		// cloud fields must be resolved first.
		dragon_life_portrait = Base.getChildObjectByName(cloud_character_portrait, "boss_life");
		dragon_life_landscape = Base.getChildObjectByName(cloud_character_landscape, "boss_life");
		dragon_life_perc_portrait = Base.getChildObjectByName(cloud_character_portrait, "boss_life_text");
		dragon_life_perc_landscape = Base.getChildObjectByName(cloud_character_landscape, "boss_life_text");

		typround = Base.currentRound().typround;
		// In boss rounds the cloud sprite is swapped in both orientations, so rotating later still
		// shows the boss cloud.
		if(typround == RoundType.Boss){
			Base.getChildObjectByName(cloud_character_portrait, "cloud").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03", "hud_cloud_boss");
			Base.getChildObjectByName(cloud_character_landscape, "cloud").GetComponent<SpriteRenderer>().sprite = Base.getSpriteFromAtlas("atlas_menu03", "hud_cloud_boss");
		}
		// Moves rounds show no dragon life, so both percentage texts are blanked.
		if(typround == RoundType.Moves){
			dragon_life_perc_portrait.GetComponent<TextMesh>().text = string.Empty;
			dragon_life_perc_landscape.GetComponent<TextMesh>().text = string.Empty;
		}
	}

	void Update () {

	}

	/// <summary>
	/// Repeats Start's lookups without the sprite changes. setPosition calls it first, so the
	/// fields are filled even if a rotation event arrives before Start has run.
	/// </summary>
	private void FindReferences(){
		hudmovesportrait = Base.getChildObjectByName(gameObject, "hud_moves_portrait");
		textpivot =Base.getChildObjectByName(gameObject, "textPivot");
		cloud_character_portrait = Base.getChildObjectByName(gameObject, "hud_cloud_character_portrait");
		cloud_character_landscape = Base.getChildObjectByName(gameObject, "hud_cloud_character_landscape");

		cat = Base.getChildObjectByName(gameObject, "cat");
		dragon = Base.getChildObjectByName(gameObject, "dragon");

		dragon_life_portrait = Base.getChildObjectByName(cloud_character_portrait, "boss_life");
		dragon_life_landscape = Base.getChildObjectByName(cloud_character_landscape, "boss_life");
		dragon_life_perc_portrait = Base.getChildObjectByName(cloud_character_portrait, "boss_life_text");
		dragon_life_perc_landscape = Base.getChildObjectByName(cloud_character_landscape, "boss_life_text");

		typround = Base.currentRound().typround;
	}

	private void setPosition(){
		FindReferences();

		// The panel for the active orientation is placed with Base.objPositionCam. The other panel
		// is parked at x 50, y 0, keeping the HUD's z.
		if (Base.ScreenOrient() == GameOrient.Landscape) {
			hudmovesportrait.transform.position =Base.objPositionCam(gameObject, 0f, 100f);
			cloud_character_portrait.transform.position = new Vector3 (50f, 0f, gameObject.transform.position.z);
			cloud_character_landscape.transform.position =Base.objPositionCam(gameObject, 0f, 40f);
			// Cat and dragon both snap to the cloud of the active panel, so whichever character
			// the round uses follows the rotation.
			cat.transform.position = Base.getChildObjectByName (cloud_character_landscape, "cloud").transform.position;
			dragon.transform.position = Base.getChildObjectByName (cloud_character_landscape, "cloud").transform.position;
		} else {
			hudmovesportrait.transform.position =Base.objPositionCam(gameObject, 0f, 100f);
			cloud_character_landscape.transform.position = new Vector3 (50f, 0f, gameObject.transform.position.z);
			cloud_character_portrait.transform.position =Base.objPositionCam(gameObject, 50f, 100f);
			cat.transform.position = Base.getChildObjectByName (cloud_character_portrait, "cloud").transform.position;
			dragon.transform.position = Base.getChildObjectByName (cloud_character_portrait, "cloud").transform.position;
		}
	}

	/// <summary>
	/// Returns the world position of the active orientation's cloud. The zero vector it starts with
	/// is overwritten in both branches.
	/// </summary>
	public Vector3 CharacterPosition() {
		Vector3 position = new Vector3();
		if (Base.ScreenOrient() == GameOrient.Landscape) {
			position = Base.getChildObjectByName (cloud_character_landscape, "cloud").transform.position;
		}
		else {
			position = Base.getChildObjectByName (cloud_character_portrait, "cloud").transform.position;
		}
		return position;
	}

	/// <summary>
	/// Writes curRound.moves into the counter and refreshes both characters; each call does nothing
	/// in the other round type. It skips checkAnimationOfMoves, so hint loops start only through
	/// AddMoves.
	/// </summary>
	public void SetMoves(){
		Round curRound = Base.gameController().curRound.GetComponent<Round>();
		Base.getChildObjectByName (textpivot, "text").GetComponent<TextMesh> ().text = curRound.moves.ToString ();
		CheckStateCat ();
		CreateDragon ();
	}

	public void CheckStateCat(){
		if (typround == RoundType.Moves) {
			cat.GetComponent<CharacterCatCloud> ().CheckState ();
		}
	}

	public void DeleteCat(){
		if (typround == RoundType.Moves) {
			cat.GetComponent<CharacterCatCloud> ().DeleteCat ();
		}
	}

	public void CreateDragon(){
		if (typround == RoundType.Boss) {
			dragon.GetComponent<CharacterDragonCloud> ().CreateDragon ();
		}
	}
	public void CheckStateDragon(){
		if (typround == RoundType.Boss) {
			dragon.GetComponent<CharacterDragonCloud> ().CheckState (false);
		}
	}
	/// <summary>
	/// Applies countdiff of damage and redraws both life bars. Example: lifeCount 20, lifeCur 5,
	/// countdiff 3 gives lifeCur 2, perc 0.1, bars scaled to 0.1 on x, and text "10%". If the
	/// damage exceeds the remaining life, the stored lifeCur goes negative but Mathf.Max keeps perc
	/// at 0.
	/// </summary>
	public void CheckLifeDragon(int countdiff){
		if (typround == RoundType.Boss) {
			dragon.GetComponent<CharacterDragonCloud> ().DragonSurprise ();
			dragon.GetComponent<CharacterDragonCloud> ().AddLifeDiffCount (countdiff);

			var lifecountall = dragon.GetComponent<CharacterDragonCloud> ().lifeCount;
			var lifecur = dragon.GetComponent<CharacterDragonCloud> ().lifeCur - countdiff;
			dragon.GetComponent<CharacterDragonCloud> ().lifeCur = lifecur;
			dragon.GetComponent<CharacterDragonCloud> ().CheckLifePerc ();

			var perc = Mathf.Max(lifecur, 0) * 1f / lifecountall;
			dragon_life_portrait.transform.localScale = new Vector3 (perc, 1f, 1f);
			dragon_life_landscape.transform.localScale = new Vector3 (perc, 1f, 1f);
			// The cast truncates, so a perc of 0.999 shows as "99%".
			var percint = (int)(perc * 100f);
			percint = percint < 0 ? 0 : percint;
			dragon_life_perc_portrait.GetComponent<TextMesh>().text = percint + "%";
			dragon_life_perc_landscape.GetComponent<TextMesh>().text = percint + "%";
		}
	}

	public void DragonHit(){
		dragon.GetComponent<CharacterDragonCloud> ().DragonHit ();
	}
	public void DragonHitEnd(){
		dragon.GetComponent<CharacterDragonCloud> ().DragonHitEnd ();
	}

	public void DragonSurpriseEnd(){
		dragon.GetComponent<CharacterDragonCloud> ().DragonSurpriseEnd ();
	}

	/// <summary>
	/// Completion test on the dragon's lifeperc. Each time it reports true it also calls
	/// CheckStateDragon, so callers that poll it repeat that call.
	/// </summary>
	public bool isDragonDone(){
		if (dragon.GetComponent<CharacterDragonCloud> ().lifeperc < 0.01f) {
			CheckStateDragon ();
			return true;
		}
		return false;
	}

	/// <summary>
	/// count may be negative. Example: counter 3 with count -5 gives 0 rather than -2. Counter 3
	/// with count +5 gives 8, which is above 5 and so stops any hint loop.
	/// </summary>
	public void AddMoves(int count){
		int cur = GetCountMoves();
		if (cur + count <= 0) {
			cur = 0;
		}
		else{
			cur += count;
		}
		// The new value goes to the animation check before the text is written; the check does not
		// read the text.
		checkAnimationOfMoves (cur);
		Base.getChildObjectByName(Base.getChildObjectByName (gameObject, "textPivot"), "text").GetComponent<TextMesh> ().text = cur.ToString();
		if (typround == RoundType.Moves) {
			cat.GetComponent<CharacterCatCloud> ().CheckState ();
		}
	}

	/// <summary>
	/// The range 1..5 is inclusive. On entering it, one LaunchLoop starts and sparkles are spawned
	/// on the counter and on booster slot 6. At 0 or above 5, the sparkles are destroyed and the
	/// flag is cleared, which ends the coroutine on its next frame.
	/// </summary>
	private void checkAnimationOfMoves(int count){
		if (count <= 5 && count > 0) {
			if (!isLoopsNeeded) {
				isLoopsNeeded = true;
				StartCoroutine (LaunchLoop ());
				// The null check stops a second pair of sparkles from being spawned.
				if (sparklesRefOnMoves == null) {
					sparklesRefOnMoves = Instantiate (sparklesOnMoves, textpivot.transform);
					sparklesRefOnBooster = Instantiate (sparklesOnBooster, Base.hudBosters ().GetObjBooster (6).transform);
				}
			}
		} else {
			// Both sparkles are created together, so checking one reference is enough to destroy
			// both.
			if (sparklesRefOnMoves != null) {
				Destroy (sparklesRefOnMoves);
				Destroy (sparklesRefOnBooster);
			}
			isLoopsNeeded = false;
		}
	}

	/// <summary>
	/// Restarts each hint clip whenever it is not playing while the flag is set, which loops both
	/// clips. It yields one frame per pass and returns once the flag is cleared.
	/// </summary>
	private IEnumerator LaunchLoop() {
		var animOnCountMoves = textpivot.GetComponent<Animation> ();
		var animOnAddMoves = Base.hudBosters ().GetObjBooster (6).GetComponent<Animation> ();
		while(true) {
			if(!animOnCountMoves.IsPlaying("hint_loop") && isLoopsNeeded) {
				animOnCountMoves.Play("hint_loop");
			}
			if(!animOnAddMoves.IsPlaying("hint_loop_boosterPlusFive") && isLoopsNeeded) {
				animOnAddMoves.Play("hint_loop_boosterPlusFive");
			}
			if (isLoopsNeeded) {
				yield return null;
			} else {
				yield break;
			}
		}
	}

	/// <summary>
	/// Parses the counter text. Any text that int.Parse rejects is read as 0 instead of throwing.
	/// </summary>
	public int GetCountMoves(){
		string movescount = string.Empty;
		int count = 0;
		movescount = Base.getChildObjectByName (textpivot, "text").GetComponent<TextMesh> ().text;
		try{
			count = int.Parse(movescount);
		}
		catch{
			count = 0;
		}
		return count;
	}

	/// <summary>
	/// True only when the parsed count is 0, which includes counter text that cannot be parsed.
	/// </summary>
	public bool IsMovesDone(){
		if (GetCountMoves() == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks up textPivot by name on each call rather than using the cached field.
	/// </summary>
	public Vector3 GetPositionTextMoves(){
		return Base.getChildObjectByName (gameObject, "textPivot").transform.position;
	}
}
