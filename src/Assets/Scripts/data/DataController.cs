/*
 * Persistent singleton that coordinates server sync for the sub-controllers on the same GameObject
 * and stores sound and music settings in an XML file. Awake registers one WhoIsSynchronized entry
 * per sub-controller found, three for the social network, all starting false. A Facebook login
 * starts Sync from the Starting or LocalData stage: it moves the stage to Sync, raises OnSync and
 * runs SyncRoutine. SyncRoutine shows a logo and ends in InternetAndLocalData when every entry is
 * synchronised, or back in LocalData after SecondsToSync. Settings calls read and rewrite
 * persistentDataPath/Settings.xml, creating it with both values 1 when missing.
 */
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[RequireComponent(typeof(Coins))]
[RequireComponent(typeof(EnergyData))]
[RequireComponent(typeof(ScoreData))]
[RequireComponent(typeof(LocationDataNew))]
[RequireComponent(typeof(BoostersData))]
[RequireComponent(typeof(SocialNetworkController))]
public class DataController : MonoBehaviour
{
    //Flag helper for subscriptions
    [SerializeField]
    bool IsSubscribeToFBLogIn = false;

    [HideInInspector]
    public delegate void ServDelegate(DataResult servresp);

    [SerializeField]
    public string PHPFolderOnServer = string.Empty;

    [HideInInspector]
    public static DataController instance;

    public delegate void OnSyncStartedEvent();
    /// <summary>
    /// Static, so shared by all instances; it is raised without a null check at both call sites, so
    /// a handler must be subscribed before a sync begins.
    /// </summary>
    public static event OnSyncStartedEvent OnSync;

    public delegate void OnSyncFinishedEvent();
    /// <summary>
    /// Raised only after a successful sync, with a null check.
    /// </summary>
    public event OnSyncFinishedEvent OnSyncFinished;

    [SerializeField]
    public StagesOfSynchronization _stageOfSynchronization;

    [SerializeField]
    public WhoIsSynchronized WhoIsSynchronized = new WhoIsSynchronized();

    // offline or with the server failing, a sync gives up after this and may start again at the next login
    [SerializeField]
    public float SecondsToSync = 30f;

    #region SubControllers

    [HideInInspector]
    public SocialNetworkController socialNetworkController;
    [HideInInspector]
    public Coins CoinsController;
    [HideInInspector]
    public EnergyData EnergyController;
    [HideInInspector]
    public ScoreData ScoresController;
    [HideInInspector]
    public LocationDataNew LocationsController;
    [HideInInspector]
    public BoostersData BoostersController;
    #endregion

    #region Boosters
    [SerializeField]
    public GameObject SyncLogo;

    #endregion

    void OnEnable()
    {
        SubscribeToFBlogin();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        UnsubscribeToFBlogin();
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);

        CoinsController = gameObject.GetComponent<Coins>();
        if (CoinsController != null)
        {
            WhoIsSynchronized.Add("Coins", false);
        }

        socialNetworkController = gameObject.GetComponent<SocialNetworkController>();
        if (socialNetworkController != null)
        {
            WhoIsSynchronized.Add("SocialNetworkMe", false);
            WhoIsSynchronized.Add("SocialNetworkInvitableFriends", false);
            WhoIsSynchronized.Add("SocialNetworkFriendsInApp", false);
        }

        EnergyController = gameObject.GetComponent<EnergyData>();
        if (EnergyController != null)
        {
            WhoIsSynchronized.Add("Energy", false);
        }

        ScoresController = gameObject.GetComponent<ScoreData>();
        if (ScoresController != null)
        {
            WhoIsSynchronized.Add("Scores", false);
        }

        LocationsController = gameObject.GetComponent<LocationDataNew>();
        if (LocationsController != null)
        {
            WhoIsSynchronized.Add("Locations", false);
        }

        BoostersController = gameObject.GetComponent<BoostersData>();
        if (BoostersController != null)
        {
            WhoIsSynchronized.Add("Boosters", false);
        }

        // An empty folder is only logged here; Awake carries on.
        if (string.IsNullOrEmpty(PHPFolderOnServer))
            Debug.LogError("DataController: url on PHP folder is not set.");
    }

    void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        // A scene load during the Sync stage starts another SyncRoutine and logo while the earlier
        // routine keeps polling. If the camera the old logo hangs under is unloaded with its
        // scene, that logo goes too, and the null checks on syncLogo keep the earlier routine from
        // touching it.
        if (_stageOfSynchronization == StagesOfSynchronization.Sync)
        {
            OnSync();
            StartCoroutine(SyncRoutine());
        }
    }

    private void Sync()
    {
        // A login during a running sync, or after a successful one, starts nothing.
        if (_stageOfSynchronization == StagesOfSynchronization.Starting || _stageOfSynchronization == StagesOfSynchronization.LocalData)
        {
            _stageOfSynchronization = StagesOfSynchronization.Sync;
            OnSync();
            StartCoroutine(SyncRoutine());
        }
    }

    IEnumerator SyncRoutine()
    {
        GameObject syncLogo = InstantiateSyncLogo();

        Sync SyncLogoScript = syncLogo.GetComponent<Sync>();
        SyncLogoScript.ShowSync();
        // For example, starting at Time.time 12 with SecondsToSync 30 gives up after 42.
        float timeToFail = Time.time + SecondsToSync;

        while (true)
        {
            // Success is checked before the timeout, so data that completes on the last frame
            // still counts as synchronised.
            if (this.WhoIsSynchronized.isAllSynchronized)
            {
                Debug.Log("All Data is synchronized");
                if (syncLogo != null)
                {
                    SyncLogoScript.SyncFinished();
                }
                _stageOfSynchronization = StagesOfSynchronization.InternetAndLocalData;
                if(OnSyncFinished != null)
                    OnSyncFinished();
                yield break;
            }
            if (Time.time > timeToFail)
            {
                if (syncLogo != null)
                {
                    SyncLogoScript.SyncFailed();
                }
                // Returning to LocalData lets the next login start Sync again.
                _stageOfSynchronization = StagesOfSynchronization.LocalData;
                yield break;
            }

            yield return null;
        }
    }

    public void ListenToSyncEnd(Action onEnded)
    {
        // StartCoroutine runs the routine up to its first yield, so if sync has already finished,
        // onEnded is called before this method returns. Otherwise the routine polls every frame,
        // with no timeout.
        StartCoroutine(this.ListenToSyncEndRoutine(onEnded));
    }

    private IEnumerator ListenToSyncEndRoutine(Action onEnded)
    {
        while(true)
        {
            if(_stageOfSynchronization == StagesOfSynchronization.InternetAndLocalData && this.WhoIsSynchronized.isAllSynchronized)
            {
                onEnded();
                yield break;
            }

            yield return null;
        }
    }

    private void SubscribeToFBlogin()
    {
        // The flag keeps repeated OnEnable calls from adding the Sync handler twice.
        if(IsSubscribeToFBLogIn == false)
        {
            Debug.Log("'DataController' subscribe to FBlogin");
            InterfaceController.OnFBLogin += Sync;
            IsSubscribeToFBLogIn = true;
        }
    }

    private void UnsubscribeToFBlogin()
    {
        if(IsSubscribeToFBLogIn == true)
        {
            Debug.Log("'DataController' unsubscribe from FBlogin");
            InterfaceController.OnFBLogin -= Sync;
            IsSubscribeToFBLogIn = false;
        }
    }

    #region Sync logo

    private GameObject InstantiateSyncLogo()
    {
        // Placed at x 0 and the main camera's height, in front at z -5, then parented to the
        // camera so it follows the view.
        Vector3 spawnLogoPoint = new Vector3(0f, Camera.main.transform.position.y,-5.0f);
        GameObject SyncLogoInstance = Instantiate(SyncLogo, spawnLogoPoint, Quaternion.identity);
        SyncLogoInstance.transform.parent = Camera.main.transform;
        return SyncLogoInstance;
    }

    #endregion

    #region Settings

    /// <summary>
    /// Overwrites any existing file with a settings root holding sound and music, both "1".
    /// </summary>
    public void CreateSettingsXml()
    {

       var path = Application.persistentDataPath + "/Settings.xml";

       //create xllns file for parsing
       XmlDocument xmlDoc = new XmlDocument();
       XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
       xmlDoc.AppendChild(xmlDeclaration);
       XmlElement rootNode = xmlDoc.CreateElement("settings");
       xmlDoc.AppendChild(rootNode);
        
       // забиваем настройки пустышками для начала
       XmlElement soundElement = xmlDoc.CreateElement("sound");
       soundElement.InnerText = 1.ToString();
       rootNode.AppendChild(soundElement);
        
       XmlElement musicElement = xmlDoc.CreateElement("music");
       musicElement.InnerText = 1.ToString();
       rootNode.AppendChild(musicElement);

       xmlDoc.Save(path);
    }
        
    public int GetMusicState()
    {
        var settingsPath = Application.persistentDataPath + "/Settings.xml";
        if (!File.Exists(settingsPath))
        {
            CreateSettingsXml();
        }

        XmlReader xmlReader = XmlReader.Create(settingsPath);
        XmlDocument settingsDocument = new XmlDocument();
        settingsDocument.Load(xmlReader);

        XmlNodeList musicList = settingsDocument.GetElementsByTagName("music");
        // Reads the first music element; a missing element or a non-integer value throws here.
        int music = int.Parse(musicList.Item(0).InnerText);
        xmlReader.Close();
        return music;
    }

    public int GetSoundState()
    {
        var settingsPath = Application.persistentDataPath + "/Settings.xml";
        if (!File.Exists(settingsPath))
        {
            CreateSettingsXml();
        }

        XmlReader xmlReader = XmlReader.Create(settingsPath);
        XmlDocument soundDocument = new XmlDocument();
        soundDocument.Load(xmlReader);

        XmlNodeList soundList = soundDocument.GetElementsByTagName("sound");
        int sound = int.Parse(soundList.Item(0).InnerText);
        xmlReader.Close();
        return sound;
    }

    public void SetMusicState(int state)
    {
        var settingsPath = Application.persistentDataPath + "/Settings.xml";
        if (!File.Exists(settingsPath))
        {
            CreateSettingsXml();
        }
        // The current sound value is read first because the root is cleared below, and it must be
        // written back.
        int sound = GetSoundState();

        XmlDocument settingsDoc = new XmlDocument();
        // With no resolver, loading fetches no external resources named in the file.
        settingsDoc.XmlResolver = null;
        settingsDoc.Load(settingsPath);
        XmlElement root = settingsDoc.DocumentElement;
        // Clears every child and attribute, so the rewritten file holds only music and sound, in
        // that order.
        root.RemoveAll();
        XmlElement music = settingsDoc.CreateElement("music");
        music.InnerText = state.ToString();
        root.AppendChild(music);
        XmlElement soundtag = settingsDoc.CreateElement("sound");
        soundtag.InnerText = sound.ToString();
        root.AppendChild(soundtag);

        // File.CreateText truncates the file before the rebuilt document is saved.
        StreamWriter writer = File.CreateText(settingsPath);
        settingsDoc.Save(writer);
        writer.Close();
    }
        

    public void SetSoundState(int state)
    {

        var settingsPath = Application.persistentDataPath + "/Settings.xml";
        if (!File.Exists(settingsPath))
        {
            CreateSettingsXml();
        }
        // Mirrors SetMusicState: the music value is kept and only sound takes the new state.
        int music = GetMusicState();

        XmlDocument settingsDoc = new XmlDocument();
        settingsDoc.XmlResolver = null;
        settingsDoc.Load(settingsPath);
        XmlElement root = settingsDoc.DocumentElement;
        root.RemoveAll();
        XmlElement musictag = settingsDoc.CreateElement("music");
        musictag.InnerText = music.ToString();
        root.AppendChild(musictag);
        XmlElement soundtag = settingsDoc.CreateElement("sound");
        soundtag.InnerText = state.ToString();
        root.AppendChild(soundtag);

        StreamWriter writer = File.CreateText(settingsPath);
        settingsDoc.Save(writer);
        writer.Close();
    }

    #endregion
}
