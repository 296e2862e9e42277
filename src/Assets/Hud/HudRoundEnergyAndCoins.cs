/*
 * In the Round scene, sets this panel's position from Base.objPositionCam, then fixes x at 1 and
 * raises y by 0.5. A coroutine then plays a show or hide animation as the game phase enters or
 * leaves Pause, BoosterMenu, OutOfMoves, Store or MenuEarned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HudRoundEnergyAndCoins : MonoBehaviour {
	private Animation anim;
	private bool isShowed = false;

	void Start () {
		if (SceneManager.GetActiveScene().name == "Round") {
			Vector3 position = Base.objPositionCam(gameObject, 50f, 100f);
			position = new Vector3(1f, position.y + 0.5f, position.z);
			gameObject.transform.position = position;
			StartCoroutine(ListenToPauseAndBuy());
		}
	}

	/// <summary>
	/// Checked every frame. isShowed makes each clip play once per change of phase group instead of
	/// every frame.
	/// </summary>
	private IEnumerator ListenToPauseAndBuy() {
		while(true) {
			if (!isShowed && (Base.GamePhase == Phases.Pause || Base.GamePhase == Phases.BoosterMenu
				|| Base.GamePhase == Phases.OutOfMoves || Base.GamePhase == Phases.Store || 
				Base.GamePhase == Phases.MenuEarned)) {
				GetAnimation().Play("HudCoinsShow");
				isShowed = true;
			}
			if (isShowed && Base.GamePhase != Phases.Pause && Base.GamePhase != Phases.BoosterMenu
				&& Base.GamePhase != Phases.OutOfMoves && Base.GamePhase != Phases.Store && 
				Base.GamePhase != Phases.MenuEarned) {
				GetAnimation().Play("HudCoinsHide");
				isShowed = false;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Cached on first use as the first Animation found in this object or its children.
	/// </summary>
	private Animation GetAnimation() {
		if (anim == null) {
			anim = gameObject.GetComponentInChildren<Animation>();
		}
		return anim;
	}
}
