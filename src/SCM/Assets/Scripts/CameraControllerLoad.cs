/*
 * After each OnRotate event, sets the main camera's orthographic size from Base.ScreenOrient: 5.62
 * in portrait, 3.17 in landscape.
 */
using UnityEngine;

public class CameraControllerLoad : MonoBehaviour
{
    private void OnEnable()
    {
        InterfaceController.OnRotate += SetCamera;
    }
    private void OnDisable()
    {
        InterfaceController.OnRotate -= SetCamera;
    }
    void SetCamera()
    {
        GameOrient orient = Base.ScreenOrient();
        if (orient == GameOrient.Portrait)
        {
            Camera.main.orthographicSize = 5.62f;
        } else
        {
            Camera.main.orthographicSize = 3.17f;
        }
    }
}
