/*
 * Drags a GameObject vertically with the pointer and lets it coast after release. TapStart starts
 * a per-frame sampler that writes Input.mousePosition into curPos and copies it into prevPos after
 * _refreshTime. TapUpdate, called from Update, starts OnTapPressed once; that coroutine moves the
 * object by the change in prevPos, clamped around StartMark when borders are set. TapStop stops
 * these coroutines and starts Inertion, which coasts and then calls the given callback;
 * EmergencyStop stops everything without the callback. All coroutines run on _mono and are tracked
 * by name in CoroutinesList.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class CameraMovement
{
    // Объект
    [SerializeField]
    GameObject ObjToInnert;

    /// <summary>
    /// Divides pixel deltas into world units: a 250 px move with the default 100 gives 2.5 units.
    /// </summary>
    [SerializeField]
    float speedReduction = 100;

    /// <summary>
    /// Has no initializer, so it is 0 unless set; then inertia shrinks only through _ForceCoef.
    /// </summary>
    [SerializeField]
    float _dragForceCoef;

    /// <summary>
    /// Each fixed step multiplies the remaining coasting step by this factor.
    /// </summary>
    [SerializeField]
    float _ForceCoef = 0.7f;

    /// <summary>
    /// How long each sample waits before reaching prevPos, so prevPos trails the pointer by about
    /// this time.
    /// </summary>
    [Range(0f, 0.1f)]
    [SerializeField]
    public float _refreshTime = 0.07f;

    [SerializeField]
    public EnertionDirection _movementDirection;

    [SerializeField]
    public bool _isDebug;

    /// <summary>
    /// Host that runs every coroutine of this plain serializable class.
    /// </summary>
    [HideInInspector]
    MonoBehaviour _mono;
    [HideInInspector]
    public bool _isStartStarted, _isUpdateStarted;

    // Переменные, где хранятся мин/макс координаты объекта
    [HideInInspector]
    float _distanceToBorderUp, _distanceToBorderDown, _distanceToBorderLeft, _distanceToBorderRight;
    [HideInInspector]
    float _posBetwenBorders;

    /// <summary>
    /// Set only by the bordered constructor, so clamping is relative to the object's position at
    /// construction.
    /// </summary>
    [HideInInspector]
    private Vector2 StartMark;

    [HideInInspector]
    InertionCalculation mousePos = new InertionCalculation();

    [HideInInspector]
    Dictionary<string, Coroutine> CoroutinesList = new Dictionary<string, Coroutine>();



	// Конструктор при котором не ставятся границы
	public CameraMovement(GameObject ObjectToInnert)
    {
        ObjToInnert = ObjectToInnert;

        // GetComponent<MonoBehaviour> takes the object's first script; if the object has none,
        // GameController.instance hosts the coroutines.
        _mono = ObjToInnert.GetComponent<MonoBehaviour>();
        if(_mono == null)
        {
            _mono = GameController.instance.GetComponent<MonoBehaviour>();
        }

    }

    // Конструктор по которому можно в пределах значений менять xy координаты
    public CameraMovement(GameObject ObjectToInnert, float distanceToBorderUpLeft, float distanceToBorderDownRight)
    {
        ObjToInnert = ObjectToInnert;
        StartMark = new Vector2(ObjToInnert.transform.position.x, ObjToInnert.transform.position.y);

        _mono = ObjToInnert.GetComponent<MonoBehaviour>();
        if(_mono == null)
        {
            _mono = GameController.instance.GetComponent<MonoBehaviour>();
        }

        // Borders are stored only for Vertical movement; otherwise both stay 0 and movement is
        // unbounded.
        if(_movementDirection == EnertionDirection.Vertical)
        {
            _distanceToBorderUp = distanceToBorderUpLeft;
            _distanceToBorderDown = distanceToBorderDownRight;
        }
    }


    IEnumerator StartUpdatePosition()
    {
        // This runs synchronously inside StartCoroutine, before TapStart's Add. Removing any
        // earlier entry here lets that Add, and the DrawLine Add after it, succeed without a
        // duplicate key.
        if (CoroutinesList.ContainsKey("StartUpdatePosition")) {
            _mono.StopCoroutine(CoroutinesList["StartUpdatePosition"]);
            CoroutinesList.Remove("StartUpdatePosition");
        }

        if (_isDebug == true) {
            if (CoroutinesList.ContainsKey("DrawLine")) {
                _mono.StopCoroutine(CoroutinesList["DrawLine"]);
                CoroutinesList.Remove("DrawLine");
            }
        }

        while(true)
        {
            // A new SavePos starts every frame, and many run at once, each writing prevPos
            // _refreshTime later. The Vector3 to Vector2 conversion drops z.
            mousePos.curPos = Input.mousePosition;
            _mono.StartCoroutine(SavePos(mousePos.curPos));

            yield return null;
        }
    }


    IEnumerator SavePos(Vector2 pos)
    {
        // A zero prevPos counts as unset and takes the position at once, so the first samples
        // don't measure from the origin; a pointer at exactly (0,0) is treated the same way.
        if (mousePos.prevPos == new Vector2())
        {
            mousePos.prevPos = pos;
        }

        yield return new WaitForSeconds(_refreshTime);
        mousePos.prevPos = pos;
    }

    IEnumerator DrawLine()
    {
        while (_isDebug == true)
        {
            if (mousePos.curPos != new Vector2() && mousePos.prevPos != new Vector2()) {
                Debug.DrawLine(mousePos.curPos, mousePos.prevPos, Color.red);
            }

            yield return new WaitForFixedUpdate();
        }
    }


    /// <summary>
    /// Каждому методу отвечает несколько корутин, 
    /// TapStart() служит для подключения корутины и
    /// предоставления всех необходимых параметров
    /// </summary>
    public void TapStart()
    {
        // Sample state is reset on every tap, even when the sampler is already running.
        mousePos = new InertionCalculation();

        if (_isStartStarted == false)
        {
            _isStartStarted = !_isStartStarted;
            CoroutinesList.Add("StartUpdatePosition", _mono.StartCoroutine(StartUpdatePosition()));

            if (_isDebug == true) {
                CoroutinesList.Add("DrawLine", _mono.StartCoroutine(DrawLine()));
            }
        }
    }

    


    // Вызывать в Update
    public void TapUpdate()
    {
        // The flag prevents a second start; Dictionary.Add would throw on the duplicate key.
        if(_isUpdateStarted == false)
        {
            _isUpdateStarted = !_isUpdateStarted;
            CoroutinesList.Add("OnTapPressed", _mono.StartCoroutine(OnTapPressed()));
        }
    }


    IEnumerator OnTapPressed()
    {
        // marker holds the last prevPos already applied. Example: marker.y 300 and prevPos.y 250
        // give +0.5 units with speedReduction 100. With StartMark.y 0, up 5 and down 2, y stays
        // within [-5, 2].
        Vector2 marker = mousePos.prevPos;
        

        if (_movementDirection == EnertionDirection.Vertical)
        {
            while (true)
            {
                try
                {
                    if (marker.y != mousePos.prevPos.y)
                    {
                        if (_distanceToBorderUp != 0 || _distanceToBorderDown != 0)
                        {
                            ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            Mathf.Clamp(ObjToInnert.transform.position.y + ((marker.y - mousePos.prevPos.y) / speedReduction), StartMark.y - _distanceToBorderUp, StartMark.y + _distanceToBorderDown),
                            ObjToInnert.transform.position.z
                            );
                        }
                        else
                        {
                            ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            ObjToInnert.transform.position.y + ((marker.y - mousePos.prevPos.y) / speedReduction),
							ObjToInnert.transform.position.z
                            );
                        }

                        marker.y = mousePos.prevPos.y;
                    }
                }
                catch
                {
                    yield break;
                }
                yield return null;
            }
        }
        else
        {
            // In any other direction it unregisters itself, but _isUpdateStarted stays true, so
            // TapUpdate won't restart it until a stop resets the flag.
            Debug.LogWarning("<MovementInertion> Something went wrong");
            if (CoroutinesList.ContainsKey("OnTapPressed"))
            {
                CoroutinesList.Remove("OnTapPressed");
                yield break;
            }

        }
    }




    // Метод инерции смещения
    IEnumerator Inertion(Action method)
    {

        float dragForceLocal = 0;

        // The first coasting step is the last sampled pointer movement in world units. A positive
        // value lowers y, which matches the drag direction in OnTapPressed.
        float inertDistance = ((mousePos.curPos.y - mousePos.prevPos.y)) / speedReduction;

        if (_movementDirection == EnertionDirection.Vertical) {

            if (_distanceToBorderUp != 0 || _distanceToBorderDown != 0) {

                while (inertDistance > 0) {
                    
                    try {
                        // With _ForceCoef 0.7 and no drag, steps run 1.0, 0.7, 0.49 and keep
                        // shrinking. A positive _dragForceCoef subtracts a growing amount, which
                        // ends the loop sooner.
                        inertDistance = inertDistance * _ForceCoef - dragForceLocal;
                        dragForceLocal = dragForceLocal + (Time.fixedDeltaTime * _dragForceCoef);

						ObjToInnert.transform.position = new Vector3(
							ObjToInnert.transform.position.x,
							Mathf.Clamp(ObjToInnert.transform.position.y - inertDistance, StartMark.y - _distanceToBorderUp, StartMark.y + _distanceToBorderDown),
							ObjToInnert.transform.position.z
						);

                    }
                    catch {
                        yield break;
                    }

                    yield return new WaitForFixedUpdate();
                }
                while (inertDistance < 0) {

                    try {
                        inertDistance = inertDistance * _ForceCoef + dragForceLocal;
                        dragForceLocal = dragForceLocal + (Time.fixedDeltaTime * _dragForceCoef );
                        

						ObjToInnert.transform.position = new Vector3(
							ObjToInnert.transform.position.x,
							Mathf.Clamp(ObjToInnert.transform.position.y - inertDistance, StartMark.y - _distanceToBorderUp, StartMark.y + _distanceToBorderDown),
							ObjToInnert.transform.position.z
						);
                    }
                    catch {
                        yield break;
                    }

                    yield return new WaitForFixedUpdate();
				}
                
            } else {
                
                while (inertDistance > 0) {

                    try {
                        inertDistance = inertDistance * _ForceCoef - dragForceLocal;
                        dragForceLocal = dragForceLocal + (Time.fixedDeltaTime * _dragForceCoef);

                        ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            ObjToInnert.transform.position.y - inertDistance,
                            ObjToInnert.transform.position.z
                        );

                    }
                    catch {
                        yield break;
                    }

                    yield return new WaitForFixedUpdate();
                }
                while (inertDistance < 0) {

                    try {
                        inertDistance = inertDistance * _ForceCoef + dragForceLocal;
                        dragForceLocal = dragForceLocal + (Time.fixedDeltaTime * _dragForceCoef);


                        ObjToInnert.transform.position = new Vector3(
                            ObjToInnert.transform.position.x,
                            ObjToInnert.transform.position.y - inertDistance,
                            ObjToInnert.transform.position.z
                        );
                    }
                    catch {
                        yield break;
                    }

                    yield return new WaitForFixedUpdate();
                }
            }

        }

        // Reached after coasting ends, or at once when not Vertical; it is not reached if an
        // exception ended the coroutine or it was stopped.
        method();
    }


    public void TapStop(System.Action method)
    {
        if(CoroutinesList.ContainsKey("StartUpdatePosition"))
        {
            _mono.StopCoroutine(CoroutinesList["StartUpdatePosition"]);
            CoroutinesList.Remove("StartUpdatePosition");
        }

        if(CoroutinesList.ContainsKey("DrawLine")) {
            _mono.StopCoroutine(CoroutinesList["DrawLine"]);
            CoroutinesList.Remove("DrawLine");
        }

        if (CoroutinesList.ContainsKey("OnTapPressed"))
        {
            _mono.StopCoroutine(CoroutinesList["OnTapPressed"]);
            CoroutinesList.Remove("OnTapPressed");
        }

        if (CoroutinesList.ContainsKey("Inertion"))
            _mono.StopCoroutine(CoroutinesList["Inertion"]);
        // The indexer replaces any earlier entry instead of throwing as Add would, and the
        // previous inertia was stopped just above.
        CoroutinesList["Inertion"] = _mono.StartCoroutine(Inertion(method));

        // Clearing both flags lets the next TapStart and TapUpdate start their coroutines again.
        _isStartStarted = false;
        _isUpdateStarted = false;
    }

    /// <summary>
    /// Like TapStop, but it also cancels inertia and starts none, so no callback runs.
    /// </summary>
    public void EmergencyStop()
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

        if(CoroutinesList.ContainsKey("Inertion"))
        {
            // An exception from stopping is swallowed, so the removal and flag reset below still
            // happen.
            try
            {
                _mono.StopCoroutine(CoroutinesList["Inertion"]);
            }
            catch
            {

            }
            

            CoroutinesList.Remove("Inertion");
        }

        _isStartStarted = false;
        _isUpdateStarted = false;
    }
}
