/*
 * Copies the main camera's orthographic size to this camera once, at start.
 */
using UnityEngine;

public class CameraList : MonoBehaviour
{
    void Start()
    {
        gameObject.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
    }
}
