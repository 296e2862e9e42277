using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Stays alive across scenes as the game's hub. Awake publishes it through the static instance,
/// OnEnable hooks scene loads and screen rotation, and Update runs the menu phase machine every
/// frame. It also holds the prefab references and the location and chest tables that the lookup
/// methods at the end search.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at whichever controller woke most recently; Start calls
    /// FullSync through it.
    /// </summary>
    public static GameController instance = null;

    public bool testMode;
    public bool NeedVisualDebugger = false;
    public GameObject[] cellbacks;
    public GameObject[] bonusLayer;
    public GameObject chipsMask;
    public GameObject movesparticle;
    public GameObject wallH_full;
    public GameObject wallV_full;
    public GameObject wallH_crack;
    public GameObject wallV_crack;
    public GameObject combo_count_chip_text;
    public GameObject combo_text;
    public GameObject nomatches_text;
    public GameObject maniatime_text;
    public GameObject task_count_complete_text;
    public GameObject task_count_failed_text;
    public GameObject booster_lock;
    public GameObject roundsun;
    public GameObject transporter;
    /// <summary>
    /// Searched linearly by number, startRound or mapObject, and the first match wins, so duplicate
    /// numbers or start rounds hide later entries.
    /// </summary>
    public Location[] locations;
    /// <summary>
    /// Searched the same way as locations; a chest's startRound decides whether NextLevel opens
    /// level details automatically.
    /// </summary>
    public Chest[] chests;
    public GameObject[] lines;
    public GameObject[] vdin;
    public GameObject[] hdin;
    public GameObject[] bomb;
    public GameObject splashbomb;
    public GameObject splashbombdouble;
    public GameObject sandwich;
    public GameObject arrow;
    public GameObject crystal;
    public GameObject stone;
    public GameObject[] targetbooster4;
    public GameObject backlight;
    /// <summary>
    /// Round prefabs indexed by round number minus one; the array length also caps Base.curRound in
    /// the NextLevel and Replay phases.
    /// </summary>
    public GameObject[] rounds;

    public List<MenuAnimationStruct> menuAnimationRefferences;
    public AnimationClip ButtonAnimOnStart;
    public AnimationClip animOnButtonPressed;
    public AnimationClip animOnButtonRelesed;

    [NonSerialized]
    public GameObject curRound;
    int numRound;
    /// <summary>
    /// The TextMesh on this same object, found on the first VisualDebugger call rather than at
    /// startup.
    /// </summary>
    TextMesh visualDebugger;

    private AudioSource _buttonPressSound;
    /// <summary>
    /// Looks up the child named "sound_buttonPressed" on first read and caches its AudioSource. If
    /// that child has no AudioSource, it logs an error and returns null, and the next read tries
    /// the lookup again.
    /// </summary>
    AudioSource buttonPressSound
    {
        get
        {
            if (_buttonPressSound == null)
            {
                _buttonPressSound = Base.getChildObjectByName(gameObject, "sound_buttonPressed").GetComponent<AudioSource>();
                if (_buttonPressSound == null)
                {
                    Debug.LogError("Can't find audio source: 'sound_buttonPressed'");
                }
            }
            return _buttonPressSound;
        }
        set
        {
            _buttonPressSound = value;
        }
    }

    private AudioSource _buttonReleaseSound;
    /// <summary>
    /// Same lazy lookup as buttonPressSound, for the child named "sound_buttonRelesed" with that
    /// exact spelling.
    /// </summary>
    AudioSource buttonReleaseSound
    {
        get
        {
            if (_buttonReleaseSound == null)
            {
                _buttonReleaseSound = Base.getChildObjectByName(gameObject, "sound_buttonRelesed").GetComponent<AudioSource>();
                if (_buttonReleaseSound == null)
                {
                    Debug.LogError("Can't find audio source: 'sound_buttonRelesed'");
                }
            }
            return _buttonReleaseSound;
        }
        set
        {
            _buttonReleaseSound = value;
        }
    }

    /// <summary>
    /// Inserts a newline before every 60th character. For example, a 130-character string becomes
    /// lines of 60, 60 and 10 characters. The result is built by repeated concatenation, one
    /// character at a time.
    /// </summary>
    string WrapLines(string stringTo)
    {
        string stringToReturn = String.Empty;
        char[] CharText = stringTo.ToCharArray();

        for (int i = 0; i < CharText.Length; i++)
        {
            if (i % 60 == 0)
            {
                // Index 0 also satisfies i % 60 == 0, so it is singled out to keep the result from
                // starting with an empty line.
                if (i != 0)
                    stringToReturn = stringToReturn + "\n" + CharText[i];
                else
                    stringToReturn = stringToReturn + CharText[i];
            }
            else
            {
                stringToReturn = stringToReturn + CharText[i];
            }
        }

        return stringToReturn;
    }

    /// <summary>
    /// Does nothing unless NeedVisualDebugger is set. On the first call it finds the TextMesh and
    /// then calls itself again to do the actual append.
    /// </summary>
    void VisualDebugger(string stringToShow)
    {
        if (NeedVisualDebugger)
        {
            if (visualDebugger == null)
            {
                FindVisualDebugger();
                VisualDebugger(stringToShow);
            }
            else
            {
                // Moves this object to a camera-relative position from Base.objPositionCam before
                // every append.
                gameObject.transform.position = Base.objPositionCam(gameObject, 0, 100);

                // Text only accumulates, each call on a new line; nothing here ever clears it.
                visualDebugger.text = visualDebugger.text + "\n" + WrapLines(stringToShow);
            }
        }
    }

    void FindVisualDebugger()
    {
        visualDebugger = gameObject.GetComponent<TextMesh>();
    }

    /// <summary>
    /// Pairing these subscriptions with the removals in OnDisable stops the static event and
    /// sceneLoaded from calling a disabled or destroyed controller.
    /// </summary>
    void OnEnable()
    {
        InterfaceController.OnRotateSecond += SetScreenOrient;
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetScreenOrient;
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Lets code without its own MonoBehaviour run coroutines on this object. They stop when this
    /// object is destroyed or its GameObject is deactivated.
    /// </summary>
    public Coroutine StartMyCoroutine(IEnumerator firstIterationResult)
    {
        return StartCoroutine(firstIterationResult);
    }

    /// <summary>
    /// Posts a one-field form to a fixed server script and reports only whether the request
    /// finished without an error; the response body is never read. It must be run as a coroutine,
    /// for example through StartMyCoroutine.
    /// </summary>
    public IEnumerator IsAppHaveConnectionToInternet(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("RandomNumber", "1");

        WWW connect = new WWW("https://game-server.example/PHPforAPP/IsConnectionResponse.php", form);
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
    /// On success, passes the reply through Base.respDeserialize to the callback. On any request
    /// error, it passes the literal string "fail" instead, so callers compare against that value.
    /// </summary>
    public IEnumerator CoroutinerWithStringResponse(WWWForm form, string URL, Action<string> callback)
    {
        WWW connect = new WWW(URL, form);
        yield return connect;

        if (string.IsNullOrEmpty(connect.error))
        {
            string respDeserialized = Base.respDeserialize(connect);
            callback(respDeserialized);
        }
        else
        {
            callback("fail");
        }
    }

    /// <summary>
    /// Hands the finished WWW to the callback in both branches, so the callback must check
    /// connect.error itself.
    /// </summary>
    public IEnumerator CoroutinerWithWWWResponse(WWWForm form, string URL, Action<WWW> callback)
    {            
        WWW connect = new WWW(URL, form);
        yield return connect;

        if (string.IsNullOrEmpty(connect.error))
        {
            callback(connect);    
        }
        else
        {
            callback(connect);
        }
    }

    /// <summary>
    /// Registers nine ForSync entries, clears their done flags, waits one frame and then starts
    /// each entry's Method. It then polls every half second, dropping entries that report
    /// IsMethodAccomplish. Once the dictionary is empty, it calls back with the fixed value 100.
    /// </summary>
    public IEnumerator FullSyncCoroutine(Action<int> callback)
    {
        Dictionary<string, ForSync> dict = new Dictionary<string, ForSync>();            
        dict.Add("Energy", new ForSync());
        dict.Add("Coins", new ForSync());
        dict.Add("Scores", new ForSync());
        dict.Add("Boosters1", new ForSync());
        dict.Add("Boosters2", new ForSync());
        dict.Add("Boosters3", new ForSync());
        dict.Add("Boosters4", new ForSync());
        dict.Add("Boosters5", new ForSync());
        dict.Add("Boosters6", new ForSync());

        foreach (string key in dict.Keys)
        {
            dict[key].IsMethodAccomplish = false;
        }       

        yield return null;

        List<string> KeysList = new List<string>(dict.Keys);

        for (int i = 0; i < dict.Count; i++)
        {
            // KeysList is a snapshot of the keys, so the polling loop below can index entries by
            // position while removing them from the dictionary.
            dict[KeysList[i]].Method.Invoke();
        }    

        while (dict.Count > 0)
        {
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < dict.Count; i++)
            {
                if (dict[KeysList[i]].IsMethodAccomplish == true)
                {
                    dict.Remove(KeysList[i]);
                    KeysList.Remove(KeysList[i]);
                }
            }
        }

        callback(100);
    }

    /// <summary>
    /// Inverts ScenesCommutator.instance.IsGameSync for the given number of seconds and then
    /// inverts it back. The flag therefore ends where it started, and only then is the callback
    /// told true.
    /// </summary>
    private IEnumerator PauseForSync(float seconds, Action<bool> CallBack)
    {
        ScenesCommutator.instance.IsGameSync = !ScenesCommutator.instance.IsGameSync;

        yield return new WaitForSeconds(seconds);

        ScenesCommutator.instance.IsGameSync = !ScenesCommutator.instance.IsGameSync;
        CallBack(true);
    }

    public void FullSync()
    {
    }

    /// <summary>
    /// Runs after every scene load. Round instantiates rounds[Base.curRound - 1]; for example,
    /// round 3 uses rounds[2], so Base.curRound must lie between 1 and rounds.Length. Menu
    /// refreshes the map and clears the sub-phase. Every scene then asks MusicOnOff to start music,
    /// which only acts in Round, Menu and Load.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Round")
        {
            numRound = Base.curRound;

            curRound = Instantiate(rounds[numRound - 1], positionRound(), Quaternion.identity);

            Base.interfaceController().ScoresFBSynchro();
        }

        if (scene.name == "Menu")
        {
            // The three opening phases call CheckStateRoundsMap themselves when they start, so the
            // refresh is skipped while any of them is still on the stack.
            if ((Base.PhasesStack.Contains(Phases.OpenNewLevel) == false) && (Base.PhasesStack.Contains(Phases.OpenNewLocation) == false) && (Base.PhasesStack.Contains(Phases.OpenFirstLevelLocation) == false))
            {
                Base.map().CheckStateRoundsMap();
            }
            // Setting None lets PhasesController take the next stacked or queued phase on the
            // following frame.
            Base.SubGamePhase = SubPhases.None;
        }

        MusicOnOff(1);
    }

    // Use this for initialization
    void Start()
    {
        // In Load, FullSync runs when IsGameSync is false, but the flag is left unchanged here.
        // Only the Menu branch below sets it to true.
        if (SceneManager.GetActiveScene().name == "Load")
        {
            if (ScenesCommutator.instance.IsGameSync == false)
            {
                instance.FullSync();
            }
            MusicOnOff(1); 
        }

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (ScenesCommutator.instance.IsGameSync == false)
            {
                instance.FullSync();
                ScenesCommutator.instance.IsGameSync = true;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        PhasesController();
    }

    /// <summary>
    /// Acts only in the Menu scene. When no sub-phase is running, it takes the next phase, with the
    /// stack checked before the task queue. Each handler fires at one sub-phase and advances
    /// SubGamePhase, so it runs once per phase. The three Open* map phases wait at Step1 until
    /// SubGamePhase reaches Step2, which this method never sets itself, then move the portrait and
    /// settle at Step3.
    /// </summary>
    void PhasesController()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (Base.SubGamePhase == SubPhases.None)
            {
                if (Base.PhasesStack.Count > 0)
                {
                    // The stack is last-in first-out, so a phase pushed by OpenFirstLevelLocation
                    // runs before anything waiting in TasksPhasesQueue.
                    Base.GamePhase = (Phases)Base.PhasesStack.Pop();
                    Base.SubGamePhase = SubPhases.Start;
                }
                else if (Base.TasksPhasesQueue.Count > 0)
                {
                    Base.GamePhase = (Phases)Base.TasksPhasesQueue.Dequeue();
                    Base.SubGamePhase = SubPhases.Start;
                }
            }

            if ((Base.GamePhase == Phases.OpenChestBooster) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.SubGamePhase = SubPhases.Step1;
                // Looks up the chest for the next round; for example, curRound 4 asks
                // ChestBooster(5), which returns 0 when no chest starts there.
                Base.interfaceController().OpenChestBooster(ChestBooster(Base.curRound + 1));
            }

            if ((Base.GamePhase == Phases.OpenNewLevel) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.SubGamePhase = SubPhases.Step1;
                Base.map().CheckStateRoundsMap();
            }
            if ((Base.GamePhase == Phases.OpenNewLevel) && (Base.SubGamePhase == SubPhases.Step2))
            {
                Base.map().MovePortraitMe();
                Base.SubGamePhase = SubPhases.Step3;
            }

            if ((Base.GamePhase == Phases.OpenNewLocation) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.SubGamePhase = SubPhases.Step1;
                Base.map().CheckStateRoundsMap();
            }
            if ((Base.GamePhase == Phases.OpenNewLocation) && (Base.SubGamePhase == SubPhases.Step2))
            {
                Base.map().MovePortraitMe();
                Base.SubGamePhase = SubPhases.Step3;
            }

            if ((Base.GamePhase == Phases.OpenFirstLevelLocation) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.SubGamePhase = SubPhases.Step1;
                Base.map().CheckStateRoundsMap();
            }
            if ((Base.GamePhase == Phases.OpenFirstLevelLocation) && (Base.SubGamePhase == SubPhases.Step2))
            {
                Base.map().MovePortraitMe();
                Base.SubGamePhase = SubPhases.Step3;
            }

            if ((Base.GamePhase == Phases.NextLevel) && (Base.SubGamePhase == SubPhases.Start))
            {
                // Advances and clamps the round. With 20 rounds, round 20 becomes 21 and is
                // clamped back to 20. When no chest starts at the new round, level details open
                // after one second; otherwise the phase just waits for the user.
                Base.curRound++;

                if (Base.curRound > rounds.Length)
                {
                    Base.curRound = rounds.Length;
                }

                if (Base.gameController().ChestBooster(Base.curRound) == 0)
                {
                    Base.GamePhase = Phases.WaitUser;
                    Base.SubGamePhase = SubPhases.Step1;
                    // Invoke finds the method by its string name, so renaming OpenLevelDetails
                    // would silently stop this delayed call.
                    Invoke("OpenLevelDetails", 1.0f);
                }
                else
                {
                    Base.GamePhase = Phases.WaitUser;
                    Base.SubGamePhase = SubPhases.Step1;
                }

            }
            // Unlike NextLevel, this only clamps the current round without advancing it, and it
            // always opens level details.
            if ((Base.GamePhase == Phases.Replay) && (Base.SubGamePhase == SubPhases.Start))
            {
                if (Base.curRound > rounds.Length)
                {
                    Base.curRound = rounds.Length;
                }

                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Invoke("OpenLevelDetails", 1.0f);
            }
            // Each of these three UI phases parks in WaitUser at Step1 and asks the
            // InterfaceController object, by message name, to open its window.
            if ((Base.GamePhase == Phases.OpenInviteOn) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Base.sendMessageToObject("InterfaceController", "OpenInviteFriends");
            }

            if ((Base.GamePhase == Phases.OpenSendLivesOn) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Base.sendMessageToObject("InterfaceController", "OpenSendLives");
            }

            if ((Base.GamePhase == Phases.OpenRateUsOn) && (Base.SubGamePhase == SubPhases.Start))
            {
                Base.GamePhase = Phases.WaitUser;
                Base.SubGamePhase = SubPhases.Step1;
                Base.sendMessageToObject("InterfaceController", "OpenRateUs");
            }
        }
    }

    /// <summary>
    /// Called on the rotation event to re-place the round that is already spawned, using the same
    /// positions as at load.
    /// </summary>
    void SetScreenOrient()
    {
        if ((SceneManager.GetActiveScene().name == "Round") && (curRound != null))
        {
            curRound.transform.position = positionRound();
        }
    }

    /// <summary>
    /// Landscape uses (0.7, 0, 0), but an aspect below 1.2 switches to (1.2, 0.6, 0). For example,
    /// 4:3 is about 1.33 and keeps 0.7, while 1:1 switches. Portrait uses (0, -0.5, 0).
    /// </summary>
    Vector3 positionRound()
    {
        Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            pos = new Vector3(0.7f, 0.0f, 0.0f);
            if (Camera.main.aspect < 1.2)
            {
                pos = new Vector3(1.2f, 0.6f, 0.0f);
            }
        }
        else
        {
            pos = new Vector3(0.0f, -0.5f, 0.0f);
        }
        return pos;
    }

    /// <summary>
    /// Plays without checking the sound setting, unlike PlaySoundCoinsDrop.
    /// </summary>
    public void PlaySoundOnButtonPressed()
    {
        buttonPressSound.Play();
    }

    public void PlaySoundOnButtonReleased()
    {
        buttonReleaseSound.Play();
    }

    public void PlaySoundCoinsDrop()
    {
        // Looks up the child "coinsDrop" on every call and plays it only when the sound state is
        // 1.
        if (DataController.instance.GetSoundState() == 1)
        {
            Base.getChildObjectByName(gameObject, "coinsDrop").GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// An onoff of 1 starts music and any other value stops it. Starting checks the music setting,
    /// but stopping does not, so music can always be stopped. In Round, curRound's Round.typround
    /// chooses between the boss track and the normal track, so curRound must exist. Menu and Load
    /// both use "music_map".
    /// </summary>
    public void MusicOnOff(int onoff)
    {
        if (SceneManager.GetActiveScene().name == "Round")
        {
            if (onoff == 1)
            {
                if (Base.dataController().GetMusicState() == 1)
                {
                    if (curRound.GetComponent<Round>().typround != RoundType.Boss)
                    { 
                        Base.getChildObjectByName(gameObject, "music_round").GetComponent<AudioSource>().Play();                   
                    }
                    if (curRound.GetComponent<Round>().typround == RoundType.Boss)
                    {
                        Base.getChildObjectByName(gameObject, "music_round_boss").GetComponent<AudioSource>().Play();
                    }
                }
            }
            else
            {
                if (curRound.GetComponent<Round>().typround != RoundType.Boss)
                {
                    Base.getChildObjectByName(gameObject, "music_round").GetComponent<AudioSource>().Stop();
                }
                if (curRound.GetComponent<Round>().typround == RoundType.Boss)
                {
                    Base.getChildObjectByName(gameObject, "music_round_boss").GetComponent<AudioSource>().Stop();
                }
            }
        }

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (onoff == 1)
            {
                if (Base.dataController().GetMusicState() == 1)
                {
                    Base.getChildObjectByName(gameObject, "music_map").GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                Base.getChildObjectByName(gameObject, "music_map").GetComponent<AudioSource>().Stop();
            }
        }

        if (SceneManager.GetActiveScene().name == "Load")
        {
            if (onoff == 1)
            {
                if (Base.dataController().GetMusicState() == 1)
                {
                    Base.getChildObjectByName(gameObject, "music_map").GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                Base.getChildObjectByName(gameObject, "music_map").GetComponent<AudioSource>().Stop();
            }
        }
    }

    /// <summary>
    /// Exists as a named target for the delayed Invoke calls in PhasesController.
    /// </summary>
    void OpenLevelDetails()
    {
        Base.sendMessageToObject("InterfaceController", "OpenLevelDetails");
    }

    //Locations
    public int BeginOfLocation(int roundnum)
    {
        // Returns the number of the first location whose startRound equals roundnum, or 0 when
        // there is none, so 0 doubles as "no location begins here".
        for (int i = 0; i < locations.Length; i++)
        {
            if (locations[i].startRound == roundnum)
            {
                return locations[i].number;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns null when no location has this number.
    /// </summary>
    public Location GetLocation(int num)
    {
        for (int i = 0; i < locations.Length; i++)
        {
            if (locations[i].number == num)
            {
                return locations[i];
            }
        }
        return null;
    }

    public Location GetLocation(GameObject mapchip)
    {
        for (int i = 0; i < locations.Length; i++)
        {
            if (locations[i].mapObject == mapchip)
            {
                return locations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Callers must pass an existing location number, because loc is dereferenced without a check.
    /// Resetting SubGamePhase and pushing the phase makes the next Menu frame run
    /// OpenFirstLevelLocation ahead of anything queued.
    /// </summary>
    public void OpenFirstLevelLocation(int num)
    {
        Location loc = GetLocation(num);
        loc.mapObject.GetComponent<MapLocation>().SetLocationOpenedAnimated();
        Base.SubGamePhase = SubPhases.None;
        Base.PhasesStack.Push(Phases.OpenFirstLevelLocation);
    }

    public void CheckStateLocations()
    {
        // Every location's mapObject must carry a MapLocation component, since each one is
        // re-initialised here.
        for (int i = 0; i < locations.Length; i++)
        {
            locations[i].mapObject.GetComponent<MapLocation>().InitLocation();
        }
    }

    //Chest
    public int ChestBooster(int roundnum)
    {
        // Returns the first chest number whose startRound equals roundnum, or 0 when there is
        // none; NextLevel treats 0 as "no chest".
        foreach (Chest chest in chests)
        {
            if (chest.startRound == roundnum)
            {
                return chest.number;
            }
        }
        return 0;
    }

    /// <summary>
    /// Matches on number and returns null when no chest has it.
    /// </summary>
    public Chest GetChest(int num)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].number == num)
            {
                return chests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the map object reference and returns null when no chest uses it.
    /// </summary>
    public Chest GetChest(GameObject mapchip)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].mapObject == mapchip)
            {
                return chests[i];
            }
        }
        return null;
    }

    public void CheckStateChest()
    {
        // Each chest's mapObject must carry a MapChest component, which performs the actual state
        // check.
        for (int i = 0; i < chests.Length; i++)
        {
            chests[i].mapObject.GetComponent<MapChest>().CheckStateChest();
        }
    }
}
