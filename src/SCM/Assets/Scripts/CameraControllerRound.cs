/*
 * Sets this camera's orthographic size for the round field after each OnRotate event, from the
 * field width in portrait and its height in landscape, and enlarges it by a fixed factor on
 * screens with aspect ratios close to square.
 */
using UnityEngine;

public class CameraControllerRound : MonoBehaviour
{
    public float widthField;
    public float heightField;

    private void OnEnable()
    {
        InterfaceController.OnRotate += SetCamera;
    }

    private void OnDisable()
    {
        InterfaceController.OnRotate -= SetCamera;
    }

    private void SetCamera()
    {
        GameOrient orient = Base.ScreenOrient();
        if (orient == GameOrient.Portrait)
        {
            // Portrait screens wider than 0.7 (for example 1536 × 2048, aspect 0.75) get 1.2 times
            // the width-fitted size.
            if (Camera.main.aspect > 0.7)
            {
                GetComponent<Camera>().orthographicSize =
                ((Screen.height / ((Screen.width / widthField))) / 2) / 100 * 1.2f;
            }
            else
                GetComponent<Camera>().orthographicSize =
                ((Screen.height / ((Screen.width / widthField))) / 2) / 100;
        }
        else
        {
            // Landscape screens narrower than aspect 1.4 (for example 4:3) get 1.25 times the
            // height-fitted size.
            if (Camera.main.aspect < 1.4)
            {
                GetComponent<Camera>().orthographicSize =
                (heightField / 2) / 100 * 1.25f;
            }
            else
                GetComponent<Camera>().orthographicSize =
                (heightField / 2) / 100;
        }
    }
}
