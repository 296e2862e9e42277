/*
 * Holds one location's number, state, three key strings and date, plus a per-location countdown.
 * The date setter keeps a string copy that is serialized and that DebugString prints. StartTimer
 * runs a once-per-second loop on DataController.instance that counts down from date plus the given
 * seconds, then fires OnLocationOpen, or sets isNeedToOpen when no handler is attached;
 * ForceToOpen does the same at once.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LocationVar
{
    public delegate void LocationOpen();
    public event LocationOpen OnLocationOpen;
    public delegate void TimerChanged();
    public event TimerChanged OnLocationTimerChanged;
    
    public LocationVar(int numOfLocation,
        LocationStates State,
        string key1,
        string key2,
        string key3,
        System.DateTime dateConstruct)
    {
        _numOfLocation = numOfLocation;
        state._locationState = State;
        date = dateConstruct;
        _key1 = key1;
        _key2 = key2;
        _key3 = key3;
    }

    /// <summary>
    /// Maps the same wire strings as LocationDataNew.FromString; unrecognized text gives Closed.
    /// </summary>
    public LocationVar(int numOfLocation,
        string State,
        string key1,
        string key2,
        string key3,
        System.DateTime dateConstruct)
    {
        _numOfLocation = numOfLocation;
        switch (State)
        {
            case "opened":
                state._locationState = LocationStates.Opened;
                break;
            case "true":
                state._locationState = LocationStates.Started;
                break;
            case "false":
                state._locationState = LocationStates.Closed;
                break;
            default:
                state._locationState = LocationStates.Closed;
                break;
        }
        date = dateConstruct;
        _key1 = key1;
        _key2 = key2;
        _key3 = key3;
    }

    /// <summary>
    /// Default record: Closed, with every key set to "0".
    /// </summary>
    public LocationVar(int numOfLocation)
    {
        _numOfLocation = numOfLocation;
        state._locationState = LocationStates.Closed;
        date = new System.DateTime(2099, 1, 1, 13, 0, 0);
        _key1 = "0";
        _key2 = "0";
        _key3 = "0";
    }

    public LocationVar()
    {
                
    }

    public int _numOfLocation;
    
    /// <summary>
    /// Initialized here so that every constructor can assign _locationState directly.
    /// </summary>
    [SerializeField] public LocationState state = new LocationState();
    [SerializeField] private string _dateString;
    private System.DateTime _date;
    public DateTime date
    {
        get
        {
            return _date;
        }
        set
        {
            _date = value;
            _dateString = value.ToString();
        }
    }
    public string _key1;
    public string _key2;
    public string _key3;

    /// <summary>
    /// Records an open that happened while no OnLocationOpen handler was attached.
    /// </summary>
    public bool isNeedToOpen = false;
    public bool isTimerStarted = false;
    
    [SerializeField] private double timerSeconds;
    public TimeSpan timer;

    public void ForceToOpen()
    {
        if(OnLocationOpen != null)
        {
            OnLocationOpen();
        }
        else
        {
            isNeedToOpen = true;
        }
    }

    public void StartTimer(int TotalSeconds)
    {
        isTimerStarted = true;
        // LocationVar is not a MonoBehaviour, so the coroutine runs on DataController.instance;
        // each call starts a new loop.
        DataController.instance.StartCoroutine(StartTimerRoutine(TotalSeconds));
    }

    /// <summary>
    /// Example: TotalSeconds 3600 with date 50 minutes ago gives a timer of 10 minutes and
    /// timerSeconds 600. Clearing isTimerStarted ends the loop at its next check.
    /// </summary>
    private IEnumerator StartTimerRoutine(int TotalSeconds)
    {
        while (isTimerStarted)
        {
            TimeSpan delta = DateTime.Now.Subtract(date);
            timer = TimeSpan.FromSeconds(TotalSeconds) - delta;
            timerSeconds = (timer.TotalSeconds >= 0) ? timer.TotalSeconds : 0;
            if (OnLocationTimerChanged != null)
            {
                OnLocationTimerChanged();
            }
            if (timer.TotalSeconds <= 0)
            {
                if(OnLocationOpen != null)
                {
                    OnLocationOpen();
                }
                else
                {
                    isNeedToOpen = true;
                }
                isTimerStarted = false;
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
        yield break;
    }

    public string DebugString()
    {
        return "\nLocation" + _numOfLocation + "\nkey1: " + _key1 + "\nkey2: " + _key2 + "\nkey3: " + _key3 + "\nState: " + state.ToStringDebug() + "\nDate: " + _dateString;
    }
}
