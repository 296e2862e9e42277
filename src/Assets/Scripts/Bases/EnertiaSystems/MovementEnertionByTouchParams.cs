/*
 * Moves a GameObject vertically after the pointer and, after release, keeps it sliding with
 * decaying speed, optionally within limits around its starting y. TapStart starts
 * StartUpdatePosition, which each frame stores the pointer's world position in curPos and, through
 * SavePos, copies it into prevPos about _refreshTime later, so prevPos trails curPos. TapUpdate
 * starts OnTapPressed, which shifts the object by each change of prevPos.y. TapStop stops these
 * coroutines and starts Inertion, seeded with the last gap between curPos and prevPos. All
 * coroutines run on the MonoBehaviour host chosen in the constructor and are tracked by name in
 * CoroutinesList.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class InertionCalculation
{
    /// <summary>
    /// Pointer sample taken about _refreshTime ago; a value of (0, 0) is treated as not yet set.
    /// </summary>
    [HideInInspector]
    public Vector2 prevPos = new Vector2();
    [HideInInspector]
    public Vector2 curPos = new Vector2();

    public override string ToString()
    {
        string result = string.Empty;
        result += "prevPos: " + prevPos + "\n";
        result += "curPos:  " + curPos + "\n";
        return result;
    }
}

/// <summary>
/// Данный класс двигает обьект "ObjToInnert" по вертикали вслед за мышью(нажатием) и после отпускания продолжает движение по инерции.<br />
/// Если заданы границы, движение ограничивается ими относительно начальной позиции обьекта.
/// <br />TapStart() - Начинает отслеживание координат нажатия. Вызывать в Tap_Started
/// <br />TapUpdate() - Двигает обьект вслед за нажатием. Вызывать в Update
/// <br />TapStop() - Останавливает отслеживание и запускает инерцию. Вызывать в Tap_Finished
/// </summary>
[System.Serializable]
public class MovementEnertionByTouchParams
{
    [SerializeField]
    private GameObject ObjToInnert;
    /// <summary>
    /// Factor applied to the glide step on each fixed update; values below 1 make the glide die
    /// out.
    /// </summary>
    [SerializeField]
    private float _ForceCoef = 0.7f;
    /// <summary>
    /// Added to the drag on each fixed update, scaled by Time.fixedDeltaTime, so the drag grows
    /// over the glide.
    /// </summary>
    [SerializeField]
    private float _dragForceCoef;
    [SerializeField]
    [Range(0f, 0.1f)]
    public float _refreshTime = 0.07f;
    [SerializeField]
    public EnertionDirection _movementDirection;
    [SerializeField]
    public bool _isDebug;

    [HideInInspector]
    private InertionCalculation mousePos = new InertionCalculation();

    [HideInInspector]
    private Dictionary<string, Coroutine> CoroutinesList = new Dictionary<string, Coroutine>();

    [HideInInspector]
    private MonoBehaviour _mono;

    [HideInInspector]
    private bool _isStartStarted;
    [HideInInspector]
    private bool _isUpdateStarted;

    [HideInInspector]
    private float _distanceToBorderUp;
    [HideInInspector]
    private float _distanceToBorderDown;
    [HideInInspector]
    private float _distanceToBorderLeft;
    [HideInInspector]
    private float _distanceToBorderRight;
    [HideInInspector]
    private float _posBetwenBorders;
    /// <summary>
    /// Object position when the bounded constructor ran; the border clamps are measured from its y.
    /// </summary>
    [HideInInspector]
    private Vector2 StartMark;


    public MovementEnertionByTouchParams(GameObject ObjectToInnert)
    {
        ObjToInnert = ObjectToInnert;
        // Coroutines run on the first MonoBehaviour on the object, or on GameController.instance's
        // when there is none. This constructor leaves both border distances at 0, which means no
        // clamping.
        _mono = ObjToInnert.GetComponent<MonoBehaviour>();
        if (_mono == null) _mono = GameController.instance.GetComponent<MonoBehaviour>();
    }

    public MovementEnertionByTouchParams(GameObject ObjectToInnert, float distanceToBorderUpLeft, float distanceToBorderDownRight)
    {
        ObjToInnert = ObjectToInnert;
        StartMark = new Vector2(ObjToInnert.transform.position.x, ObjToInnert.transform.position.y);
        _mono = ObjToInnert.GetComponent<MonoBehaviour>();
        if (_mono == null) _mono = GameController.instance.GetComponent<MonoBehaviour>();

        // The borders are stored only if the direction is Vertical when the constructor runs. The
        // allowed y range is [StartMark.y - up, StartMark.y + down]; for example, start y 2, up 1
        // and down 3 give [1, 5].
        if (_movementDirection == EnertionDirection.Vertical)
        {
            _distanceToBorderUp = distanceToBorderUpLeft;
            _distanceToBorderDown = distanceToBorderDownRight;
        }
    }

    private IEnumerator StartUpdatePosition()
    {
        // The body runs up to its first yield inside StartCoroutine, before TapStart stores the
        // new handle, so these checks only find handles from an earlier start.
        if (CoroutinesList.ContainsKey("StartUpdatePosition"))
        {
            _mono.StopCoroutine(CoroutinesList["StartUpdatePosition"]);
            CoroutinesList.Remove("StartUpdatePosition");
        }
        if (_isDebug && CoroutinesList.ContainsKey("DrawLine"))
        {
            _mono.StopCoroutine(CoroutinesList["DrawLine"]);
            CoroutinesList.Remove("DrawLine");
        }
        while (true)
        {
            // The Vector3 to Vector2 conversion drops z. A new SavePos starts every frame, so
            // several are in flight at once, each writing its own sample later.
            mousePos.curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _mono.StartCoroutine(SavePos(mousePos.curPos));
            yield return null;
        }
    }

    private IEnumerator SavePos(Vector2 pos)
    {
        // Seeds prevPos at once on the first sample after a reset, so it is not left at zero for
        // the first _refreshTime. Example: at 0.07 s and 60 fps, prevPos trails curPos by about
        // four frames.
        if (mousePos.prevPos == default(Vector2))
            mousePos.prevPos = pos;

        yield return new WaitForSeconds(_refreshTime);
        mousePos.prevPos = pos;
    }

    private IEnumerator DrawLine()
    {
        while (_isDebug)
        {
            // Drawn only once both samples are set; visible in the Scene view.
            if (mousePos.curPos != new Vector2() &&
                mousePos.prevPos != new Vector2())
                Debug.DrawLine(mousePos.curPos, mousePos.prevPos, Color.red);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Вызвать этот метод в Tap_Started(Tap_Began)
    /// </summary>
    public void TapStart()
    {
        // A new press cancels any running glide. The handle is not removed here; TapStop
        // overwrites it by key.
        if (CoroutinesList.ContainsKey("Inertion"))
            _mono.StopCoroutine(CoroutinesList["Inertion"]);
        // Fresh samples put prevPos back at zero, so the first SavePos seeds it.
        mousePos = new InertionCalculation();
        // The flag keeps repeated calls during one press from starting a second tracker; Add would
        // throw on a duplicate key.
        if (!_isStartStarted)
        {
            _isStartStarted = !_isStartStarted;
            CoroutinesList.Add("StartUpdatePosition", _mono.StartCoroutine(StartUpdatePosition()));
            if (_isDebug) CoroutinesList.Add("DrawLine", _mono.StartCoroutine(DrawLine()));
        }
    }

    /// <summary>
    /// Вызвать этот метод в Update();
    /// </summary>
    public void TapUpdate()
    {
        // Called every frame but starts OnTapPressed only once per press; TapStop clears the flag.
        if (!_isUpdateStarted)
        {
            _isUpdateStarted = !_isUpdateStarted;
            CoroutinesList.Add("OnTapPressed", _mono.StartCoroutine(OnTapPressed()));
        }
    }
    /// <summary>
    /// Вызвать этот метод в Tap_Finished(Tap_Ended/Tap_Comleted)
    /// </summary>
    public void TapStop()
    {
        if (CoroutinesList.ContainsKey("StartUpdatePosition"))
        {
            _mono.StopCoroutine(CoroutinesList["StartUpdatePosition"]);
            CoroutinesList.Remove("StartUpdatePosition");
        }
        if (CoroutinesList.ContainsKey("DrawLine"))
        {
            _mono.StopCoroutine(CoroutinesList["DrawLine"]);
            CoroutinesList.Remove("DrawLine");
        }
        if (CoroutinesList.ContainsKey("OnTapPressed"))
        {
            _mono.StopCoroutine(CoroutinesList["OnTapPressed"]);
            CoroutinesList.Remove("OnTapPressed");
        }

        _isStartStarted = false;
        _isUpdateStarted = false;

        if (CoroutinesList.ContainsKey("Inertion"))
            _mono.StopCoroutine(CoroutinesList["Inertion"]);
        // Indexer assignment replaces any earlier handle instead of throwing like Add. The glide
        // starts from the samples left by the stopped tracker.
        CoroutinesList["Inertion"] = _mono.StartCoroutine(Inertion());
    }

    private IEnumerator OnTapPressed()
    {
        // Uses the lagging prevPos, so the object follows the pointer about _refreshTime behind.
        float markerY = mousePos.prevPos.y;

        if (_movementDirection == EnertionDirection.Vertical)
            while (true)
            {
                // Any exception, such as the object being gone, ends the coroutine.
                try
                {
                    if (markerY != mousePos.prevPos.y)
                    {
                        // Example: markerY 1.0 and prevPos.y 1.3 move the object up by 0.3.
                        // Clamping applies when either border is non-zero; both at zero means free
                        // movement.
                        if (_distanceToBorderUp != 0 || _distanceToBorderDown != 0)
                            ObjToInnert.transform.position = new Vector3(
                                ObjToInnert.transform.position.x,
                                Mathf.Clamp(ObjToInnert.transform.position.y - (markerY - mousePos.prevPos.y),
                                    StartMark.y - _distanceToBorderUp, StartMark.y + _distanceToBorderDown),
                                ObjToInnert.transform.position.z);
                        else
                            ObjToInnert.transform.position = new Vector3(
                                ObjToInnert.transform.position.x,
                                ObjToInnert.transform.position.y - (markerY - mousePos.prevPos.y),
                                ObjToInnert.transform.position.z);

                        // The marker advances only after a move, so each step adds only the new
                        // change.
                        markerY = mousePos.prevPos.y;
                    }
                }
                catch
                { yield break; }
                yield return null;
            }
        else
        {
            // Other directions are not handled: a warning is logged and the coroutine's own entry
            // is removed, without moving anything.
            Debug.LogWarning("<MovementInertion> Something went wrong");
            if (CoroutinesList.ContainsKey("OnTapPressed"))
            {
                CoroutinesList.Remove("OnTapPressed");
                yield break;
            }
        }
    }

    private IEnumerator Inertion()
    {
        float dragForceLocal = 0f;

        // Release speed is the pointer's y movement over roughly the last _refreshTime. Its sign
        // decides which of the two loops runs; the other is skipped.
        float inertDistance = mousePos.curPos.y - mousePos.prevPos.y;

        if (_movementDirection == EnertionDirection.Vertical)
        {
            if (_distanceToBorderUp != 0 || _distanceToBorderDown != 0)
            {
                while (inertDistance > 0)
                {
                    try
                    {
                        // Each fixed step scales the distance by _ForceCoef, subtracts the growing
                        // drag and stops at 0. Example with 0.5, 0.7 and no drag: steps of 0.35,
                        // 0.245, 0.1715 and so on, about 1.17 in total.
                        inertDistance = Mathf.Max(inertDistance * _ForceCoef - dragForceLocal, 0f);
                        dragForceLocal += Time.fixedDeltaTime * _dragForceCoef;
                        ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            Mathf.Clamp(ObjToInnert.transform.position.y + inertDistance,
                                StartMark.y - _distanceToBorderUp, StartMark.y + _distanceToBorderDown),
                            ObjToInnert.transform.position.z);
                    }
                    catch
                    { yield break; }

                    yield return new WaitForFixedUpdate();
                }

                while (inertDistance < 0)
                {
                    try
                    {
                        // Mirror for downward motion: the drag is added and the value is kept at
                        // or below 0.
                        inertDistance = Mathf.Min(inertDistance * _ForceCoef + dragForceLocal, 0f);
                        dragForceLocal += Time.fixedDeltaTime * _dragForceCoef;
                        ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            Mathf.Clamp(ObjToInnert.transform.position.y + inertDistance,
                                StartMark.y - _distanceToBorderUp, StartMark.y + _distanceToBorderDown),
                            ObjToInnert.transform.position.z);
                    }
                    catch
                    { yield break; }

                    yield return new WaitForFixedUpdate();
                }

            }
            else
            {
                // Same decay as above, without clamping the position.
                while (inertDistance > 0)
                {
                    try
                    {
                        inertDistance = Mathf.Max(inertDistance * _ForceCoef - dragForceLocal, 0f);
                        dragForceLocal += Time.fixedDeltaTime * _dragForceCoef;
                        ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            ObjToInnert.transform.position.y + inertDistance,
                            ObjToInnert.transform.position.z);
                    }
                    catch
                    { yield break; }

                    yield return new WaitForFixedUpdate();
                }

                while (inertDistance < 0)
                {
                    try
                    {
                        inertDistance = Mathf.Min(inertDistance * _ForceCoef + dragForceLocal, 0f);
                        dragForceLocal += Time.fixedDeltaTime * _dragForceCoef;
                        ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            ObjToInnert.transform.position.y + inertDistance,
                            ObjToInnert.transform.position.z);
                    }
                    catch { yield break; }

                    yield return new WaitForFixedUpdate();
                }
            }
        }
    }
}
