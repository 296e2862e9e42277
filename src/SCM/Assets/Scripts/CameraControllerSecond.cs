/*
 * Keeps this object's camera matching the main camera's orthographic size and position, at start
 * and after each OnRotateSecond event, and unsubscribes when disabled.
 */
using UnityEngine;

public class CameraControllerSecond : MonoBehaviour
{
    
    private void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetOrientScreen;
    }

    private void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetOrientScreen;
    }

    private void SetOrientScreen()
    {
        gameObject.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
        gameObject.GetComponent<Camera>().transform.position = Camera.main.transform.position;
    }

    void Start()
    {
        SetOrientScreen();
    }
	
	// Update is called once per frame
	void Update () {
	}
}
