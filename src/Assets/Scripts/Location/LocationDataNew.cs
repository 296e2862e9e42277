/*
 * Keeps the list of location records (number, state, three keys, date), loaded from Locations.xml
 * at Start and mirrored to a PHP server while a Facebook login is active. Sync runs at Start when
 * logged in and on DataController.OnSync; it reads every location from 1 to GameController's
 * location count from the server and feeds each one through AddOrModify. AddOrModify is the main
 * write path: it replaces or appends the record, posts it to the server, rewrites the whole local
 * file and raises OnLocationChanged. Server calls probe connectivity first, then post a form, and
 * "fail" marks an error.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class LocationDataNew : MonoBehaviour
{
    public static LocationDataNew instance = null;
    public delegate void LocationChanged();
    public event LocationChanged OnLocationChanged;
    
    /// <summary>
    /// Test switches read only by CoroutinerWithStringResponse, as in EnergyData.
    /// </summary>
    [SerializeField] private bool _servReturnsError;
    [SerializeField] private bool _badInternet;
    [Range(0f, 3f)][SerializeField] private float _howBadInternet;
    /// <summary>
    /// ReadLocation and WriteLocation reuse the same names for every location, so each name appears
    /// once however many requests are running.
    /// </summary>
    [SerializeField] private List<string> Coroutines = new List<string>();
    [SerializeField] private string _fileNameToSave = "Locations.xml";

    private bool IsSubscribeToFBLogIn = false;

    /// <summary>
    /// Filled in Start from the local file and null until then; ContainsLocations and AddOrModify
    /// assume it is set.
    /// </summary>
    public List<LocationVar> _Locations = null;

    private void OnEnable()
    {
        SubscribeToFBlogin();
    }

    private void OnDisable()
    {
        UnsubscribeToFBlogin();
    }

    void Awake()
    {
    }

    void Start()
    {
        Coroutines.Clear();
        // get past location list from local file
        _Locations = GetLocationsFromLocalXML();

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Sync();
        }
        else
        {
            // OnEnable has normally subscribed already, and the flag makes this call a no-op in
            // that case.
            SubscribeToFBlogin();
        }
    }

    private void LaunchSubscribers()
    {
        if(OnLocationChanged != null)
        {
            Debug.Log("LocationDataNew.LaunchSubscribers()");
            OnLocationChanged();
        }
    }
    
    private void SubscribeToFBlogin()
    {
        if (!IsSubscribeToFBLogIn)
        {
            DataController.OnSync += Sync;
            IsSubscribeToFBLogIn = true;
        }
    }

    private void UnsubscribeToFBlogin()
    {
        if (IsSubscribeToFBLogIn)
        {
            DataController.OnSync -= Sync;
            IsSubscribeToFBLogIn = false;
        }
    }

    public void Sync()
    {
        // Gets one entry per answered read; Locations is marked synchronized only when all reads
        // have answered, so a single failed read leaves it unmarked.
        List<bool> locationsList = new List<bool>();
        for (int i = 1; i <= GameController.instance.locations.Length; i++)
        {
            // The reads run as separate coroutines, and their callbacks can arrive in any order.
            ReadLocation(i, (LocationVar location) =>
            {
                // Server values overwrite the local ones, and each also triggers a write back to
                // the server, a file rewrite and a change event.
                AddOrModify(location);
                locationsList.Add(true);
                if (locationsList.Count == GameController.instance.locations.Length)
                {
                    DataController.instance.WhoIsSynchronized.Set("Locations", true);
                }
            });
        }
    }

    private void SomethingWentWrong()
    {
        Debug.LogWarning("LocationDataNew: Something Went Wrong");
    }

    /// <summary>
    /// Inverse of LocationState.ToString: "opened" is Opened, "true" is Started, and any other
    /// text, including "false" or null, is Closed.
    /// </summary>
    public LocationStates FromString(string str)
    {
        if (str == "opened")
        {
            return LocationStates.Opened;
        }
        else if (str == "true")
        {
            return LocationStates.Started;
        }

        return LocationStates.Closed;
    }
    
    private Coroutine StartDataCoroutine(string name, IEnumerator firstIterationResult)
    {
        if (!Coroutines.Contains(name))
        {
            Coroutines.Add(name);
        }
        return StartCoroutine(firstIterationResult);
    }
    
    private IEnumerator IsAppHaveConnectionToInternet(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("RandomNumber", 1);

        WWW connect = new WWW("https://appserver.example/PHPforAPP/IsConnectionResponse.php", form);
        yield return connect;
        if (string.IsNullOrEmpty(connect.error))
        {
            callback(true);
        }
        else
        {
            callback(false);
        }
    }

    private IEnumerator CoroutinerWithStringResponse(WWWForm form, string URL, Action<string> callback)
    {
        // Simulating bad loading files
        if (_badInternet)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, _howBadInternet));
        }

        WWW connect = new WWW(URL, form);
        yield return connect;
        // Simulating server error
        if (!_servReturnsError)
        {
            if (string.IsNullOrEmpty(connect.error))
            {
                //Save Ok
                callback(Base.respDeserialize(connect));
            }
            else
            {
                callback("fail"); // Connection error
            }
        }
        else
        {
            callback("fail");
        }
    }
    
    /// <summary>
    /// Linear search by location number; throws if _Locations is null.
    /// </summary>
    private bool ContainsLocations(int numLocation)
    {
        foreach (LocationVar loc in _Locations)
        {
            if (loc._numOfLocation == numLocation)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Orders records by number from 1 up to the record count, then returns the first Closed or
    /// Started one, or null when all are Opened or the list is null. Numbers above the record count
    /// are left out: with records 1, 2 and 4, only 1 and 2 are checked. Resp is called exactly
    /// once.
    /// </summary>
    public void GetLastUnopenedLocation(Action<LocationVar> Resp)
    {
        if (_Locations != null && _Locations != null)
        {
            List<LocationVar> sortedLocations = new List<LocationVar>();
            for (int i = 1; i <= _Locations.Count; i++)
            {
                for(int j = 0; j < _Locations.Count; j++)
                {
                    if(_Locations[j]._numOfLocation == i)
                    {
                        sortedLocations.Add(_Locations[j]);
                        break;
                    }
                }
            }
            for (int i = 0; i < sortedLocations.Count; i++)
            {
                if (sortedLocations[i].state._locationState == LocationStates.Closed || sortedLocations[i].state._locationState == LocationStates.Started)
                {
                    Resp(sortedLocations[i]);
                    return;
                }
            }
        }
        Resp(null);
    }

    /// <summary>
    /// Calls Resp for every record with that number, or once with a fresh Closed default record
    /// when none exists; that default is not added to the list. Iterating a copy lets Resp change
    /// _Locations.
    /// </summary>
    public void GetLocationInList(int numLocation, Action<LocationVar> Resp)
    {
        if (ContainsLocations(numLocation))
        {
            foreach (LocationVar loc in _Locations.ToArray())
            {
                if (loc._numOfLocation == numLocation)
                {
                    Resp(loc);
                }
            }
        }
        else
        {
            Resp(new LocationVar(numLocation));
        }
    }

    /// <summary>
    /// Builds a record from server-style strings; date must be text that DateTime.Parse accepts, or
    /// this throws.
    /// </summary>
    public void AddOrModify(int num, string active, string date, string key1, string key2, string key3)
    {
        AddOrModify(new LocationVar(num, FromString(active), key1, key2, key3, System.DateTime.Parse(date)));
    }

    /// <summary>
    /// Replaces every record with a matching number, or appends when none matches, and posts each
    /// stored record to the server. The whole list is then saved to the file and subscribers are
    /// notified.
    /// </summary>
    public void AddOrModify(LocationVar locationAdd)
    {
        if (ContainsLocations(locationAdd._numOfLocation))
        {
            for (int i = 0; i < _Locations.Count; i++)
            {
                if (_Locations[i]._numOfLocation == locationAdd._numOfLocation)
                {
                    _Locations[i] = locationAdd;
                    WriteLocation(locationAdd);
                }
            }
        }
        else
        {
            _Locations.Add(locationAdd);
            WriteLocation(locationAdd);
        }
        SaveLocationsToLocalXML(locationAdd);
        LaunchSubscribers();
    }

    /// <summary>
    /// Expects the reply "state,date,key1,key2,key3"; Resp runs only on a fully parsed reply, and
    /// any failure, including an exception thrown inside Resp, only logs a warning. Resp is not
    /// called when not logged in or offline.
    /// </summary>
    private void ReadLocation(int numLocation, Action<LocationVar> Resp)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            StartDataCoroutine("ReadLocation.IsAppHaveConnectionToInternet",
                IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                {
                    if (IsAppHaveConnectToInternet)
                    {
                        // request from serv
                        WWWForm form = new WWWForm();
                        form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()); // Collect information
                        form.AddField("NumGate", numLocation);
                        
                        // send to the server
                        StartDataCoroutine("ReadLocation.CouroutinerWithStringResponse", CoroutinerWithStringResponse(form, DataController.instance.PHPFolderOnServer + "GetLocationServ.php", (string myReturnValue) =>
                        {
                            if (myReturnValue != "fail")
                            {
                                try
                                {
                                    string[] locationReceived = myReturnValue.Split(',');
                                    LocationStates state = LocationStates.Closed;
                                    // Same mapping as FromString, written out; unknown text stays
                                    // Closed.
                                    if (locationReceived[0] == "opened")
                                        state = LocationStates.Opened;
                                    else if (locationReceived[0] == "true")
                                        state = LocationStates.Started;
                                    else if (locationReceived[0] == "false")
                                        state = LocationStates.Closed;

                                    Resp(new LocationVar(numLocation, state, locationReceived[2], locationReceived[3], 
                                        locationReceived[4], System.DateTime.Parse(locationReceived[1])));
                                }
                                catch
                                {
                                    SomethingWentWrong();
                                }
                            }
                            else
                            {
                                //Something went wrong
                                SomethingWentWrong();
                            }
                        }));
                    }
                }));
        }
    }
    
    private void WriteLocation(int numOfLocation, LocationStates State, string key1, string key2, string key3, System.DateTime dateConstruct)
    {
        WriteLocation(new LocationVar(numOfLocation, State, key1, key2, key3, dateConstruct));
    }

    /// <summary>
    /// Posts all fields of the record; IsActive uses LocationState.ToString, the same text that
    /// ReadLocation maps back. Success needs no further action, and failures are only logged.
    /// </summary>
    private void WriteLocation(LocationVar location)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            StartDataCoroutine("WriteLocation.IsAppHaveConnectionToInternet",
                IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                {
                    if (IsAppHaveConnectToInternet)
                    {
                        // write to serv
                        WWWForm form = new WWWForm();
                        form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()); // Collect information
                        form.AddField("NumGate", location._numOfLocation);
                        form.AddField("IsActive", location.state.ToString());
                        form.AddField("Date", location.date.ToString());
                        form.AddField("Key1", location._key1);
                        form.AddField("Key2", location._key2);
                        form.AddField("Key3", location._key3);
                        // send to the server
                        StartDataCoroutine("WriteLocation.CouroutinerWithStringResponse", CoroutinerWithStringResponse(form, DataController.instance.PHPFolderOnServer + "SetLocationServ.php", (string myReturnValue) =>
                        {
                            if (myReturnValue != "fail")
                            {
                                
                            }
                            else
                            {
                                //Something went wrong
                                SomethingWentWrong();
                            }
                        }));
                    }
                }));
        }
    }

    /// <summary>
    /// Writes one default Closed record for each location from 1 to GameController's location count
    /// through Base.SerializeToXmlFile.
    /// </summary>
    private void CreateLocationsXml()
    {
        List<LocationVar> locations = new List<LocationVar>();
        for (int i = 1; i <= GameController.instance.locations.Length; i++)
        {
            locations.Add(new LocationVar(i));
        }

        Base.SerializeToXmlFile<LocationVarXML>(_fileNameToSave, new LocationVarXML(locations));
    }

    /// <summary>
    /// Creates the default file first when it is missing, then deserializes it and converts it with
    /// GetDataNewType.
    /// </summary>
    private List<LocationVar> GetLocationsFromLocalXML()
    {
        List<LocationVar> locations = new List<LocationVar>();

        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;
        if (!System.IO.File.Exists(filePath))
        {
            CreateLocationsXml();
        }

        LocationVarXML data;
        Base.DeserializeFromXmlFile<LocationVarXML>(_fileNameToSave, out data);
        return data.GetDataNewType();
    }

    /// <summary>
    /// Serializes the whole _Locations list, replacing the file.
    /// </summary>
    private void SaveLocationsToLocalXML(LocationVar newTypeLocation)
    {
        Base.SerializeToXmlFile<LocationVarXML>(_fileNameToSave, new LocationVarXML(_Locations));
    }
}
