/*
 * Destroys its own game object timeRemove seconds after Start runs.
 */
using UnityEngine;

public class RemoveObjectDelay : MonoBehaviour {

	public float timeRemove;


	// Use this for initialization
	void Start () {
		Invoke("RemoveObject", timeRemove);
	}

	void RemoveObject()
	{
		Destroy(gameObject);
	}
}
