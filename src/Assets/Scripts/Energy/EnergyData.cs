/*
 * Keeps the player's life count and the time it last changed, stored in an XML file under
 * persistent data and, while a Facebook login is active, mirrored to a PHP server. The energy
 * property is the main write path: it clamps the value, refreshes the date, restarts the refill
 * timer, notifies subscribers, saves locally and queues a server write on a SequentialCoroutiner.
 * StartTimer ticks once per second and adds one life for each elapsed refresh period until the
 * maximum is reached. Sync runs at Start and on DataController.OnSync, and reconciles the local
 * file with the server so that the larger count wins. Each server call first probes connectivity,
 * then posts a form, and the string "fail" marks any error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class EnergyData : MonoBehaviour
{
    public static EnergyData instance = null;
    /// <summary>
    /// Raised through LaunchSubscribers whenever the count changes or a sync completes.
    /// </summary>
    public delegate void EnergyChanged();
    public event EnergyChanged OnEnergyChanged;
    /// <summary>
    /// Raised on every timer tick, about once a second.
    /// </summary>
    public delegate void EnergyTimerChanged();
    public event EnergyTimerChanged OnEnergyTimerChanged;

    /// <summary>
    /// Upper bound for the count; the energy setter clamps larger values to it.
    /// </summary>
    public int MaxCountOfLifes = 5;
    /// <summary>
    /// Length of one refill period; StartTimer grants one life for each full period since date.
    /// </summary>
    public int MinutesToRefresh = 30;

    /// <summary>
    /// Test switches read only by CoroutinerWithStringResponse: _servReturnsError turns every reply
    /// into "fail", and _badInternet adds a random delay of up to _howBadInternet seconds before
    /// the request.
    /// </summary>
    [SerializeField] private bool _servReturnsError;
    [SerializeField] private bool _badInternet;
    [Range(0f, 3f)][SerializeField] private float _howBadInternet;
    /// <summary>
    /// Count written into a newly created file by CreateEnergyXml.
    /// </summary>
    [SerializeField] private int _energyDefault = 5;
    [SerializeField] private string _fileNameToSave = "Energy.xml";
    /// <summary>
    /// Names of coroutines started through StartDataCoroutine, each held once; response callbacks
    /// remove their own name on success, and Start clears the list.
    /// </summary>
    [SerializeField] private List<string> Coroutines = new List<string>();

    /// <summary>
    /// Current count and date; the energy and date properties read and write it.
    /// </summary>
    [SerializeField] private Energy _energy = new Energy();

    public int energy
    {
        get
        {
            return _energy.count;
        }
        set
        {
            // Example with MaxCountOfLifes 5: setting 7 stores 5.
            if(value > MaxCountOfLifes) value = MaxCountOfLifes;
            // Negative or unchanged values skip the update, notification and timer start, but the
            // file write and server queue below still run.
            if(_energy.count != value && value >= 0)
            {
                // The date marks the start of the current refill period, so it is reset when a
                // life is gained, when the count is full, or when it has just dropped from full to
                // one below, which starts a fresh countdown; other decreases keep the running
                // period.
                if (value > _energy.count || value == MaxCountOfLifes || value == (MaxCountOfLifes - 1))
                {
                    date = System.DateTime.Now;
                }
                _energy.count = value;
                if (value < MaxCountOfLifes)
                {
                    // StartTimer returns at once if a loop is already running, so repeated sets do
                    // not stack loops.
                    StartDataCoroutine("Timer", StartTimer());
                }
                LaunchSubscribers();
            }

            // Runs on every set, even when the value was rejected above.
            WriteEnergyValueLocal(_energy);

            if (Facebook.Unity.FB.IsLoggedIn)
            {
                // The write is queued only when the probe reaches the server;
                // WriteSpecificallyEnergyValueServ keeps its coroutine alive until the write is
                // sent or times out.
                StartDataCoroutine("IsAppHaveConnectionToInternet",
                    IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                    {
                        if (IsAppHaveConnectToInternet)
                        {
                            _sequentialCoroutiner.Add(WriteSpecificallyEnergyValueServ(_energy));
                        }
                    }));
            }
        }
    }

    /// <summary>
    /// Start of the current refill period; StartTimer measures elapsed time from it, and server
    /// writes send it as TIME.
    /// </summary>
    public DateTime date
    {
        get
        {
            return _energy.date;
        }

        set
        {
            _energy.date = value;
        }
    }
    
    /// <summary>
    /// Serialized copy of timer's remaining minutes, clamped at zero.
    /// </summary>
    [SerializeField] private double timerMinutes;
    /// <summary>
    /// Remaining time of the current refill period, recomputed each tick; it goes negative once the
    /// period has passed.
    /// </summary>
    public TimeSpan timer;

    /// <summary>
    /// Guards against adding Sync to DataController.OnSync more than once.
    /// </summary>
    private bool IsSubscribeToFBLogIn = false;
    private SequentialCoroutiner _sequentialCoroutiner = null;

    /// <summary>
    /// True while a StartTimer loop is running; checked at loop entry so only one loop ticks at a
    /// time.
    /// </summary>
    [SerializeField] private bool isTimerStarted = false;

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
        // Added here so the energy setter can queue server writes from the first frame on.
        _sequentialCoroutiner = gameObject.AddComponent<SequentialCoroutiner>();

        // The local file is read only when the serialized count is zero; a non-zero inspector
        // value is kept as is.
        if(_energy.count == 0)
        {
            _energy = ReadEnergyValueLocal();
            if (_energy.count < MaxCountOfLifes)
            {
                StartDataCoroutine("Timer", StartTimer());
            }
        }
    }

    void Start()
    {
        // Starts the name list empty before any network call adds to it.
        Coroutines.Clear();
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            // The read result is only logged; Sync below issues its own read to reconcile.
            ReadEnergyValueServ((Energy energyServ) => 
            {
                Debug.Log("ReadEnergyValueServ: " + energyServ.DebugString());
            });
            Sync();
        }
    }
    
    private void SomethingWentWrong()
    {
        Debug.LogWarning("Energy: Something Went Wrong");
    }

    /// <summary>
    /// Example: local 4 and server 2 sends the difference 2 to the server; local 2 and server 4
    /// adopts 4 and the server date locally. If the server read fails the callback never runs, so
    /// Energy is then not marked synchronized.
    /// </summary>
    public void Sync()
    {
        ReadEnergyValueServ( // serv
            (Energy energyServ) =>
            {
                Energy energyLocal = ReadEnergyValueLocal();
                if (energyServ.count != energyLocal.count)
                {
                    // if local energy is bigger than to server then set value to server
                    if (energyLocal.count > energyServ.count)
                    {
                        WriteEnergyValueServ(energyLocal.count - energyServ.count);
                    }
                    else // else set value from server to local
                    {
                        // The setter resets date, so the server date is applied after it and the
                        // file is written again with that date.
                        energy = energyServ.count;
                        date = energyServ.date;
                        WriteEnergyValueLocal(energyServ);
                    }
                }
                LaunchSubscribers();
                // Restarts the refill loop; it exits at once if a loop is already running.
                StartDataCoroutine("Timer" ,StartTimer());
                DataController.instance.WhoIsSynchronized.Set("Energy", true);
            });
    }
    
    /// <summary>
    /// Pushes the difference between the wanted count and the server's current one, e.g. wanted 3
    /// with the server at 5 sends -2. The loop keeps the coroutine running until the write is sent,
    /// no connection is found, or SecondsToSync elapses.
    /// </summary>
    IEnumerator WriteSpecificallyEnergyValueServ(Energy energyToWrite)
    {
        bool isSyncDone = false;
        // with the server read failing, gives up as DataController's sync does
        float timeToFail = Time.time + DataController.instance.SecondsToSync;
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            StartDataCoroutine("IsAppHaveConnectionToInternet",
                IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                {
                    // No connection counts as done, so the coroutine ends without waiting out the
                    // timeout.
                    isSyncDone = !IsAppHaveConnectToInternet;
                    if (IsAppHaveConnectToInternet)
                    {
                        ReadEnergyValueServ((Energy energyServ) =>
                        {
                            int countToSet = energyToWrite.count - energyServ.count;
                            WriteEnergyValueServ(countToSet);
                            isSyncDone = true;
                        });
                    }
                }));
        }
        // When not logged in, isSyncDone stays false, so the coroutine waits the full
        // SecondsToSync.
        while (!isSyncDone && Time.time <= timeToFail)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Callers pass a difference between counts as countToAdd; it is sent with the current date as
    /// TIME, and failures are only logged.
    /// </summary>
    private void WriteEnergyValueServ(int countToAdd)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            StartDataCoroutine("IsAppHaveConnectionToInternet",
                IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                {
                    if (IsAppHaveConnectToInternet)
                    {
                        // write to serv
                        WWWForm form = new WWWForm();
                        form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()); // Collect information
                        form.AddField("COUNT", countToAdd);
                        form.AddField("TIME", date.ToString());
                        // send to the server
                        StartDataCoroutine("SaveEnergyToServer", CoroutinerWithStringResponse(form, DataController.instance.PHPFolderOnServer + "SetEnergyCountServ.php", (string myReturnValue) =>
                        {
                            // On success the name is removed; on "fail" it stays in Coroutines.
                            if (myReturnValue != "fail")
                            {
                                if (Coroutines.Contains("SaveEnergyToServer"))
                                {
                                    Coroutines.Remove("SaveEnergyToServer");
                                }
                            }
                            else
                            {
                                //Something went wrong
                                SomethingWentWrong();
                            }
                        }));
                    }
                    // Runs whether or not the probe found a connection.
                    if(Coroutines.Contains("IsAppHaveConnectionToInternet"))
                    {
                       Coroutines.Remove("IsAppHaveConnectionToInternet");
                    }
                }));
        }
    }

    /// <summary>
    /// Public variant that reports success to response; response is not called at all when not
    /// logged in or when the probe fails.
    /// </summary>
    public void WriteEnergyValueServ(int countToAdd, Action<bool> response)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            StartDataCoroutine("IsAppHaveConnectionToInternet",
                IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                {
                    if (IsAppHaveConnectToInternet)
                    {
                        // write to serv
                        WWWForm form = new WWWForm();
                        form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()); // Collect information
                        form.AddField("COUNT", countToAdd);
                        form.AddField("TIME", date.ToString());
                        // send to the server
                        StartDataCoroutine("SaveEnergyToServer", CoroutinerWithStringResponse(form, DataController.instance.PHPFolderOnServer + "SetEnergyCountServ.php", (string myReturnValue) =>
                        {
                            if(Coroutines.Contains("SaveEnergyToServer"))
                            {
                                Coroutines.Remove("SaveEnergyToServer");
                            }
                            
                            response(myReturnValue != "fail");
                        }));
                    }
                    if (Coroutines.Contains("IsAppHaveConnectionToInternet"))
                    {
                        Coroutines.Remove("IsAppHaveConnectionToInternet");
                    }
                }));
        }
    }

    /// <summary>
    /// Fetches the server's count and date; callback is not called on any failure, only logged.
    /// </summary>
    private void ReadEnergyValueServ(Action<Energy> callback)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            StartDataCoroutine("IsAppHaveConnectionToInternet",
                IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) =>
                {
                    if (IsAppHaveConnectToInternet)
                    {
                        // request from serv
                        WWWForm form = new WWWForm();
                        form.AddField("IDU", Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString()); // Collect information
                        form.AddField("TIME", System.DateTime.Now.ToString());
                        // send to the server
                        StartDataCoroutine("CouroutinerWithStringResponse", CoroutinerWithStringResponse(form, DataController.instance.PHPFolderOnServer + "GetEnergyCountServ.php", (string myReturnValue) =>
                        {
                            if (myReturnValue != "fail")
                            {
                                // The reply format is "count,date"; a missing field or unparsable
                                // value throws into the catch below, which also catches exceptions
                                // thrown by callback.
                                string[] dataSplitted = myReturnValue.Split(',');
                                Energy energyServ = new Energy();
                                try
                                {
                                    energyServ.count = int.Parse(dataSplitted[0]);
                                    energyServ.date = System.DateTime.Parse(dataSplitted[1]);
                                    callback(energyServ);
                                }
                                catch
                                {
                                    SomethingWentWrong();
                                }
                                // The name is removed only on a non-fail reply.
                                if (Coroutines.Contains("CouroutinerWithStringResponse"))
                                {
                                    Coroutines.Remove("CouroutinerWithStringResponse");
                                }
                            }
                            else
                            {
                                //Something went wrong
                                SomethingWentWrong();
                            }
                        }));
                    }
                    if (Coroutines.Contains("IsAppHaveConnectionToInternet"))
                    {
                        Coroutines.Remove("IsAppHaveConnectionToInternet");
                    }
                }));
        }
    }

    /// <summary>
    /// A missing file is first created with _energyDefault and the current time; the first count
    /// and date elements are then read back.
    /// </summary>
    private Energy ReadEnergyValueLocal()
    {
        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;
        if (!System.IO.File.Exists(filePath))
        {
            CreateEnergyXml();
        }

        XmlReader xmlReader = XmlReader.Create(filePath);
        XmlDocument xmlDocument = new XmlDocument();
        using (xmlReader)
        {
            xmlDocument.Load(xmlReader);
        }

        XmlNodeList countValue = xmlDocument.GetElementsByTagName("count");
        // Throws if either element is missing or its text does not parse; nothing here catches it.
        int count = int.Parse(countValue[0].InnerText);

        XmlNodeList dateValue = xmlDocument.GetElementsByTagName("date");
        DateTime date = System.DateTime.Parse(dateValue[0].InnerText);

        return new Energy(count, date);
    }

    /// <summary>
    /// Rewrites the whole file: the root's existing children are removed and exactly one count and
    /// one date element are appended.
    /// </summary>
    private void WriteEnergyValueLocal(Energy energyToSave)
    {
        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;
        if (!System.IO.File.Exists(filePath))
        {
            CreateEnergyXml();
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(filePath);

        XmlElement root = xmlDocument.DocumentElement;
        root.RemoveAll();

        // Save energy
        XmlElement count = xmlDocument.CreateElement("count");
        count.InnerText = energyToSave.count.ToString();
        root.AppendChild(count);

        XmlElement date = xmlDocument.CreateElement("date");
        // ToString writes the date in the current culture's format, which DateTime.Parse in
        // ReadEnergyValueLocal reads back under the same culture.
        date.InnerText = energyToSave.date.ToString();
        root.AppendChild(date);

        // CreateText truncates the file before the document is saved.
        var writer = System.IO.File.CreateText(filePath);
        xmlDocument.Save(writer);
        writer.Close();
    }

    /// <summary>
    /// Writes a new file with a utf-8 declaration, an energy root, the default count and the
    /// current time, replacing any existing file.
    /// </summary>
    public void CreateEnergyXml()
    {
        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;

        XmlDocument xmlDocument = new XmlDocument();

        XmlDeclaration xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
        xmlDocument.AppendChild(xmldecl);

        XmlElement root = xmlDocument.CreateElement("energy");
        xmlDocument.AppendChild(root);

        XmlElement count = xmlDocument.CreateElement("count");
        count.InnerText = _energyDefault.ToString();
        root.AppendChild(count);

        XmlElement date = xmlDocument.CreateElement("date");
        date.InnerText = System.DateTime.Now.ToString();
        root.AppendChild(date);
     
        xmlDocument.Save(filePath);
    }
    
    private void LaunchSubscribers()
    {
        // Invoking an event with no subscribers would throw, hence the null check.
        if(OnEnergyChanged != null)
        {
            Debug.Log("Energy.LaunchSubscribers()");
            OnEnergyChanged();
        }
    }

    private void SubscribeToFBlogin()
    {
        if(!IsSubscribeToFBLogIn)
        {
            DataController.OnSync += Sync;
            IsSubscribeToFBLogIn = true;
        }
    }

    private void UnsubscribeToFBlogin()
    {
        if(IsSubscribeToFBLogIn)
        {
            DataController.OnSync -= Sync;
            IsSubscribeToFBLogIn = false;
        }
    }
    
    /// <summary>
    /// Example with MinutesToRefresh 30, count 2 and date 75 minutes ago: delta exceeds 30, so
    /// 75/30 truncates to 2 lives and the count becomes 4; the setter then resets date to now,
    /// restarting the period. The loop ends when the count reaches MaxCountOfLifes.
    /// </summary>
    private IEnumerator StartTimer()
    {
        // A second call finds the flag set and ends without doing anything.
        if (!isTimerStarted)
        {
            isTimerStarted = true;
            while (true)
            {
                TimeSpan delta = DateTime.Now.Subtract(date);
                timer = TimeSpan.FromMinutes(MinutesToRefresh) - delta;
                timerMinutes = (timer.TotalMinutes >= 0) ? timer.TotalMinutes : 0;
                if (OnEnergyTimerChanged != null)
                {
                    OnEnergyTimerChanged();
                }
                if (energy < MaxCountOfLifes && delta.TotalMinutes > MinutesToRefresh)
                {
                    energy += (int)(delta.TotalMinutes / MinutesToRefresh);
                }
                if (energy == MaxCountOfLifes && isTimerStarted)
                {
                    isTimerStarted = false;
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }
        }
    }
    
    /// <summary>
    /// Records the name once, even when several coroutines share it, then starts the iterator; the
    /// name list is bookkeeping only and does not stop duplicates from running.
    /// </summary>
    private Coroutine StartDataCoroutine(string name, IEnumerator firstIterationResult)
    {
        if (!Coroutines.Contains(name))
        {
            Coroutines.Add(name);
        }
        return StartCoroutine(firstIterationResult);
    }
    
    /// <summary>
    /// Posts a small form to a fixed probe address and reports true only when the request finished
    /// without an error.
    /// </summary>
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
    
    /// <summary>
    /// Posts form to URL and passes the reply through Base.respDeserialize to callback; a
    /// connection error or the _servReturnsError switch gives "fail" instead.
    /// </summary>
    private IEnumerator CoroutinerWithStringResponse(WWWForm form, string URL, Action<string> callback)
    {
        // Simulating bad loading files
        if(_badInternet)
        {
            // Random delay between 0 and _howBadInternet seconds.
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
}
