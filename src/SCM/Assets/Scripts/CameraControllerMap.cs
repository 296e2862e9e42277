/*
 * Sizes and positions the map camera and lets the player drag a vertical map. Awake and every
 * OnRotate event resize the camera from the map size and scroll direction. Start builds a
 * CameraMovement from the map_begin and map_end markers, and Update passes touch begin, move and
 * end to it while the game phase is MoveMap or WaitUser. SetCameraPosition centres the view on a
 * map round, kept inside the markers.
 */
using UnityEngine;

public class CameraControllerMap : MonoBehaviour
{
    [SerializeField]
    public CameraMovement _inertionControll;
    public mapDirect direct;

    public float widthMap;
    public int heightMap;
    float speed = 0.012f; 

    float xCur;
    float yCur;
    float cumDeltaY;
    float cumDeltaX;
    float clampBeginX;
    float clampEndX;
    float clampBeginY;
    float clampEndY;

    Vector3 begin;
    Vector3 end;

    void Awake()
    {
        SetCamera();
    }

    private void OnEnable()
    {
        InterfaceController.OnRotate += SetCamera;
    }
    private void OnDisable()
    {
        InterfaceController.OnRotate -= SetCamera;
    }

    // Use this for initialization
    void Start()
    {
        // Both markers must exist in the scene, or these lookups throw.
        begin = GameObject.Find("map_begin").transform.position;
        end = GameObject.Find("map_end").transform.position;
        // Each limit is the vertical distance from the camera's start position to a marker, less
        // half the view height.
        _inertionControll = new CameraMovement(gameObject,
            Mathf.Abs(begin.y - transform.position.y) - Base.cameraHeight() / 2.0f,
            Mathf.Abs(end.y - transform.position.y) - Base.cameraHeight() / 2.0f);
    }

    // Update is called once per frame
    void Update()
    {

        // Only vertical maps respond to dragging; the other directions are only positioned by
        // SetCameraPosition.
        if (direct.ToString() == "Vertical")
        {
            if (Base.GamePhase == Phases.MoveMap || Base.GamePhase == Phases.WaitUser)
            {
                if (BaseController.touchEvent(PhasesTouch.Began))
                {
                    // A drag starts only when the touch ray hits no 3D collider, so touches on map
                    // objects with colliders do not scroll the map.
                    RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
                    if (hits.Length == 0)
                    {
                        _inertionControll.TapStart();
                        Base.GamePhase = Phases.MoveMap;
                    }

                }

                if (BaseController.touchEvent(PhasesTouch.Moved))
                {
                    _inertionControll.TapUpdate();
                }


                if (BaseController.touchEvent(PhasesTouch.Ended))
                {
                    // The callback returns the phase to WaitUser once the movement has finished.
                    _inertionControll.TapStop(delegate ()
                    {
                        Base.GamePhase = Phases.WaitUser;
                    });
                }
            }
        }
        // If the phase changes to anything other than MoveMap or WaitUser while a drag is running,
        // the movement is stopped at once.
        if (_inertionControll._isStartStarted || _inertionControll._isUpdateStarted)
        {
            if (Base.GamePhase != Phases.MoveMap && Base.GamePhase != Phases.WaitUser)
            {
                _inertionControll.EmergencyStop();
            }
        }
    }

    void SetCamera()
    {
        if (direct.ToString() == "Vertical")
        {
            // Fits the map width to the screen at 100 pixels per unit: a 1080 × 1920 screen with
            // widthMap 720 gives 1920 / 1.5 / 2 / 100 = 6.4.
            GetComponent<Camera>().orthographicSize =
                    ((Screen.height / ((Screen.width / widthMap))) / 2) / 100;
        }
        if (direct.ToString() == "Horisontal")
        {
            // Fits the map height instead: heightMap 1000 gives 5.
            GetComponent<Camera>().orthographicSize = (heightMap / 2f) / 100f;
        }
    }

    public void SetCameraPosition(GameObject mapRound)
    {
        // Clamp bounds keep the view centre half a view from each marker, so the edges of the view
        // stop at the markers.
        clampBeginX = GameObject.Find("map_begin").transform.position.x + Base.cameraWidth() / 2.0f;
        clampEndX = GameObject.Find("map_end").transform.position.x - Base.cameraWidth() / 2.0f;
        clampBeginY = GameObject.Find("map_begin").transform.position.y + Base.cameraHeight() / 2.0f;
        clampEndY = GameObject.Find("map_end").transform.position.y - Base.cameraHeight() / 2.0f;

        Vector3 objPos = mapRound.transform.position;
        if (direct.ToString() == "Vertical")
        {
            // The fixed axis is set to 0 and z to -10, so the camera stays in front of the map.
            transform.position = new Vector3(0, Mathf.Clamp(objPos.y, clampBeginY, clampEndY), -10);
        }
        if (direct.ToString() == "Horisontal")
        {
            transform.position = new Vector3(Mathf.Clamp(objPos.x, clampBeginX, clampEndX), 0, -10);
        }
        if (direct.ToString() == "TwoDimensions")
        {
            transform.position = new Vector3(Mathf.Clamp(objPos.x, clampBeginX, clampEndX), Mathf.Clamp(objPos.y, clampBeginY, clampEndY), -10);
        }
    }

    /// <summary>
    /// Only leaves MoveMap; any other phase is left as it is.
    /// </summary>
    void SetPhaseWaitUser()
    {
        if (Base.GamePhase == Phases.MoveMap)
            Base.GamePhase = Phases.WaitUser;
    }
}
