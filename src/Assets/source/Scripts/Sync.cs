/*
 * Displays a sync indicator. ShowSync spins the logo and places the object for the current screen
 * orientation. SyncFinished or SyncFailed stops the spin and shows the matching result icon. Two
 * seconds later it sets the Grabber animator's MoveSyncLogo to 1, and after two more seconds the
 * object is destroyed. While enabled, it also repositions itself on each OnRotateSecond event.
 */
using UnityEngine;
using System.Collections;

public class Sync : MonoBehaviour {

	GameObject Grabber;
	GameObject Logo;
	GameObject SyncOk;
	GameObject SyncFail;

	bool IsNeedToRotate;
	public float RotateSpeed = 1.0f;

	void OnEnable()
	{
		InterfaceController.OnRotateSecond += SetOrientScreen;
	}
		
	void OnDisable()	
	{
		InterfaceController.OnRotateSecond -= SetOrientScreen;
	}

	void Start()
	{
		FindReferences();
	}

	void SetOrientScreen()
	{
		if(Base.ScreenOrient() == GameOrient.Landscape)
		{
			gameObject.transform.position = Base.objPositionCam(gameObject, 93, 10);
			gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		}
		else
		{
			gameObject.transform.position = Base.objPositionCam(gameObject, 85, 10);
			gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}
		Grabber.GetComponent<Animator>().SetInteger("MoveSyncLogo", 0);
	}

	void FindReferences()
	{
		// Logo marks that the lookups are done, so whichever of Start or ShowSync runs first fills
		// all four fields, and only once.
		if(Logo == null)
		{
			Logo 		= Base.getChildObjectByName(gameObject, "Logo");
			SyncOk 		= Base.getChildObjectByName(gameObject, "SyncOk");
			SyncFail 	= Base.getChildObjectByName(gameObject, "SyncFail");
			Grabber 	= Base.getChildObjectByName(gameObject, "Grabber");
		}
	}

	public void ShowSync()
	{
		FindReferences();
		IsNeedToRotate = true;
		// The loop keeps going while IsNeedToRotate is true; StopRotate ends it at the next
		// frame's check.
		GameController.instance.StartMyCoroutine(RotateLogo());
		SetOrientScreen();
	}

	public void SyncFinished()
	{
		StopRotate();
		if(!SyncOk.activeInHierarchy)
		{
			SyncOk.SetActive(true);	
		}
		GameController.instance.StartMyCoroutine(DestroyThisWithDelay());
	}

	public void SyncFailed()
	{
		StopRotate();
		if(!SyncFail.activeInHierarchy)
		{
			SyncFail.SetActive(true);
		}
		GameController.instance.StartMyCoroutine(DestroyThisWithDelay());
	}

	public void StopRotate()
	{
		IsNeedToRotate = false;
	}

	IEnumerator RotateLogo()
	{
		while(IsNeedToRotate)
		{
			yield return null;
			// Turns the logo about the z axis by RotateSpeed degrees per second, so the default of
			// 1 gives one degree a second and 360 gives a full turn.
			Logo.transform.Rotate(Vector3.forward * RotateSpeed * Time.deltaTime);
		}
	}

	IEnumerator DestroyThisWithDelay()
	{
		yield return new WaitForSeconds(2f);
		Grabber.GetComponent<Animator>().SetInteger("MoveSyncLogo", 1);
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
}
