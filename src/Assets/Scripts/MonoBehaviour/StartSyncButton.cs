/*
 * Makes this object a button that starts GameController's full sync on an EndedByCollider touch.
 */
using UnityEngine;

public class StartSyncButton : MonoBehaviour
{
	private ButtonClass Buttons = new ButtonClass();

	private void Start()
	{
		this.Buttons.Button(base.gameObject, () => GameController.instance.FullSync(), false, false, TouchButtonTrigger.EndedByCollider);
	}
}
