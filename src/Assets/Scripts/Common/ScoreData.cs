/*
 * Keeps the player's best score per level in a list, saves it to an XML file under the persistent
 * data path, and mirrors it to a web backend for the logged-in Facebook user. Awake loads the
 * file. Start either merges local and server scores at once or subscribes Sync to
 * DataController.OnSync so the merge runs later. Every server call first checks connectivity, then
 * posts a form through a coroutine started by StartDataCoroutine and handles the answer in a
 * callback. Add saves each change to the file and announces it through OnScoresChanged.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

public class ScoreData : MonoBehaviour
{
    public static ScoreData instance = null;

    /// <summary>
    /// When set, CoroutinerWithStringResponse hands "fail" to its callback whatever the real answer
    /// is, so ReadOneScoreValueServ falls back to a score of 0.
    /// </summary>
    [SerializeField] private bool _servReturnsError;
    /// <summary>
    /// When set, both request coroutines wait a random time of up to _howBadInternet seconds (0 to
    /// 3) before the response is read.
    /// </summary>
    [SerializeField] private bool _badInternet;
    [Range(0f, 3f), SerializeField] private float _howBadInternet;

    /// <summary>
    /// Stops Sync from being added to DataController.OnSync twice, since both OnEnable and Start
    /// may subscribe.
    /// </summary>
    private bool IsSubscribeToFBLogIn = false;
    [SerializeField] private string _fileNameToSave = "Scores.xml";
    /// <summary>
    /// Names of coroutines started through StartDataCoroutine, without duplicates, cleared in
    /// Start. It is only a record: nothing here stops or checks those coroutines by name.
    /// </summary>
    [SerializeField] private List<string> Coroutines = new List<string>();
    public delegate void ScoresChanged();
    public event ScoresChanged OnScoresChanged;
    /// <summary>
    /// Add keeps one entry per level. The order is insertion order, not level order.
    /// </summary>
    [SerializeField] public List<Score> scores = new List<Score>();
    /// <summary>
    /// Decides whether Add replaces a stored entry with a score that is not higher: Override
    /// replaces it, and any other value keeps the stored score.
    /// </summary>
    [SerializeField] public IfScoreWasntBeated ifScoreWasntBeated = IfScoreWasntBeated.DontOverride;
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
        // Scores set in the Inspector take precedence, so the file is read only when the list is
        // empty. Reading creates the file from the current list if it is missing.
        if (this.scores.Count == 0)
        {
            scores = GetScoreFromXml();
        }
    }

    void Start()
    {
        Coroutines.Clear();
        // When already logged in, merge at once; otherwise wait for DataController.OnSync. The
        // subscription flag keeps the earlier subscription from OnEnable from being doubled.
        if (FB.IsLoggedIn)
        {
            Sync();
        }
        else
        {
            SubscribeToFBlogin();
        }
    }

    /// <summary>
    /// Fetches the server scores, merges them with a fresh read of the XML file rather than the
    /// in-memory list, writes the merged list back to the file, and marks "Scores" as synchronized.
    /// When offline or not logged in, the callback never runs.
    /// </summary>
    public void Sync()
    {
        ReadAndReturnScoresValueServ((List<Score> scoreOnServer) => {

            List<Score> localScores = GetScoreFromXml();
            // Compare returns null when both sides are empty, and the current list is kept then.
            scores = Compare(localScores, scoreOnServer) ?? scores;
            SaveScoreToLocalXML();
            DataController.instance.WhoIsSynchronized.Set("Scores", true);
        });
    }

    public void DebugAllRounds()
    {
        if (scores.Count > 0)
        {
            string AllRounds = string.Empty;
            for (int i = 0; i < scores.Count; i++)
            {
                AllRounds += scores[i].DebugString();
            }
            Debug.Log(AllRounds);
        }
        else
        {
            Debug.Log("Scores List is empty.");
        }
    }

    void SomethingWentWrong()
    {
        Debug.LogWarning("Scores: Something Went Wrong");
    }

    public void Add(int level, int score)
    {

        Score newRound = new Score(level, score);
        Add(newRound);
    }

    /// <summary>
    /// With the default setting, if level 3 is stored as 100, Add(3, 80) keeps 100 and sends
    /// nothing, while Add(3, 150) replaces it and posts 150 to the server. In every case the file
    /// is rewritten and subscribers are notified, even when nothing changed.
    /// </summary>
    public void Add(Score newRound)
    {
        if (ContainsKey(newRound.level))
        {
            // ContainsKey has just matched, so the index is never -1 here.
            int levelIndex = GetIndexByLevelKey(newRound.level);
            if (scores[levelIndex].score < newRound.score)
            {
                scores[levelIndex] = newRound;
                WriteScoreValueServ(newRound.level, newRound.score);
            }
            else if (ifScoreWasntBeated == IfScoreWasntBeated.Override)
            {
                scores[levelIndex] = newRound;
                WriteScoreValueServ(newRound.level, newRound.score);
            }
        }
        else
        {
            scores.Add(newRound);
            WriteScoreValueServ(newRound.level, newRound.score);
        }
        SaveScoreToLocalXML();
        LaunchSubscribers();
    }

    /// <summary>
    /// Returns 0 when the level has no entry or the list is empty.
    /// </summary>
    public int GetScore(int level_)
    {
        if (scores.Count != 0)
        {
            if (ContainsKey(level_))
            {
                for (int i = 0; i < scores.Count; i++)
                {
                    if (scores[i].level == level_)
                    {
                        return scores[i].score;
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns scores in list order, without level numbers. A new list is built on each call.
    /// </summary>
    public List<int> GetArrayOfScores()
    {
        if (scores.Count != 0)
        {
            List<int> tempList = new List<int>();
            for (int i = 0; i < scores.Count; i++)
            {
                tempList.Add(scores[i].score);
            }
            return tempList;
        }
        else
        {
            return new List<int>();
        }
    }

    /// <summary>
    /// Returns the first matching index, or -1 when no entry has that level.
    /// </summary>
    private int GetIndexByLevelKey(int roundNum)
    {
        for (int i = 0; i < scores.Count; i++)
        {
            if (scores[i].level == roundNum)
            {
                return i;
            }
        }
        return -1;
    }

    private bool ContainsKey(int roundNum)
    {
        for (int i = 0; i < scores.Count; i++)
        {
            if (scores[i].level == roundNum)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Merges the two lists level by level over the union of both level sets and keeps the higher
    /// score; on a tie the server entry is kept. Levels that exist only locally are pushed to the
    /// server. For example, local {1:100, 2:50} and server {1:120, 3:75} give {1:120, 2:50, 3:75},
    /// and level 2 = 50 is posted.
    /// </summary>
    private List<Score> Compare(List<Score> localScores, List<Score> servScore)
    {
        List<Score> result = new List<Score>();
        // Union removes duplicate level numbers, and local levels come first in their list order.
        List<int> levels = localScores.Select(s => s.level).Union(servScore.Select(s => s.level)).ToList();

        for (int i = 0; i < levels.Count; i++)
        {
            Score local = localScores.Find(s => s.level == levels[i]);
            Score serv = servScore.Find(s => s.level == levels[i]);
            if (serv != null && local != null)
            {
                if (serv.score < local.score)
                {
                    result.Add(local);
                }
                else
                {
                    result.Add(serv);
                }
            }
            else if (local != null)
            {
                result.Add(local);
                // Starts an asynchronous upload; the result list does not wait for it.
                WriteScoreValueServ(local.level, local.score);
            }
            else
            {
                result.Add(serv);
            }
        }

        if (result.Count > 0)
        {
            return result;
        }

        Debug.LogError("Cannot compire(Scores_local and scores_server)");
        return null;
    }

    #region Faceboock Scores

    /// <summary>
    /// Replaces the in-memory list with the server's list and notifies subscribers, without
    /// touching the XML file. Does nothing when not logged in or offline.
    /// </summary>
    private void ReadScoresValueServ()
    {
        if (FB.IsLoggedIn)
        {
            StartDataCoroutine(
            "IsAppHaveConnectionToInternet",
            IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) => {
                if (IsAppHaveConnectToInternet)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
                    // TIME is the local clock, formatted in the current culture.
                    form.AddField("TIME", System.DateTime.Now.ToString());
                    StartDataCoroutine
                    (
                    "ReadScoresValueServ",
                    CoroutinerWithWWWResponse(form, DataController.instance.PHPFolderOnServer + "LevelsScores.php",
                    (myReturnValue) => {
                        if (string.IsNullOrEmpty(myReturnValue.error))
                        {
                            this.scores.Clear();

                            // The response holds one comma-separated score per level, starting at
                            // level 1. For example, "120,0,75" yields level 1 = 120 and level 3 =
                            // 75; the zero still advances the counter, so level 2 is simply
                            // absent. A non-numeric field makes int.Parse throw.
                            string[] levels = myReturnValue.text.Split(',');
                            int i = 0;

                            foreach (string level in levels)
                            {
                                Score newScore = new Score(++i, int.Parse(level));

                                if (newScore.score != 0)
                                {
                                    scores.Add(newScore);
                                }
                            }
                            LaunchSubscribers();
                        }
                        else
                        {
                            SomethingWentWrong();
                        }
                    }
                    )
                    );
                }
            })
            );
        }
    }

    /// <summary>
    /// Sends the same request as ReadScoresValueServ, but hands the parsed list to the callback
    /// instead of overwriting scores. A missing login or a failed request logs a warning. When
    /// offline, the callback is not called and nothing is logged.
    /// </summary>
    private void ReadAndReturnScoresValueServ(System.Action<List<Score>> callback)
    {
        if (FB.IsLoggedIn)
        {
            StartDataCoroutine(
            "IsAppHaveConnectionToInternet",
            IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) => {
                if (IsAppHaveConnectToInternet)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
                    form.AddField("TIME", System.DateTime.Now.ToString());
                    StartDataCoroutine
                    (
                    "ReadScoresValueServ",
                    CoroutinerWithWWWResponse(form, DataController.instance.PHPFolderOnServer + "LevelsScores.php",
                    (myReturnValue) => {
                        if (string.IsNullOrEmpty(myReturnValue.error))
                        {
                            string[] levels = myReturnValue.text.Split(',');
                            int i = 0;
                            
                            List<Score> servScores = new List<Score>();
                            foreach (string level in levels)
                            {
                                if (int.Parse(level) != 0)
                                {
                                    servScores.Add(new Score(++i, int.Parse(level)));
                                }
                                else
                                {
                                    // Skipping a zero still advances the level counter, so later
                                    // levels keep their positions.
                                    i++;
                                }
                            }

                            callback(servScores);
                        }
                        else
                        {
                            SomethingWentWrong();
                        }
                    }
                    )
                    );
                }
            })
            );
        }
        else
        {
            SomethingWentWrong();
        }
    }

    /// <summary>
    /// A variant that reports success through isSync(true) before notifying subscribers; isSync is
    /// never called on failure.
    /// </summary>
    private void ReadScoresValueServ(System.Action<bool> isSync)
    {
        if (FB.IsLoggedIn)
        {
            StartDataCoroutine(
            "IsAppHaveConnectionToInternet",
            IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) => {
                if (IsAppHaveConnectToInternet)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
                    form.AddField("TIME", System.DateTime.Now.ToString());
                    StartDataCoroutine
                    (
                    "ReadScoresValueServ",
                    CoroutinerWithWWWResponse(form, DataController.instance.PHPFolderOnServer + "LevelsScores.php",
                    (myReturnValue) => {
                        if (string.IsNullOrEmpty(myReturnValue.error))
                        {
                            this.scores.Clear();

                            string[] levels = myReturnValue.text.Split(',');
                            int i = 0;

                            foreach (string level in levels)
                            {
                                Score newScore = new Score(++i, int.Parse(level));
                                if (newScore.score != 0)
                                {
                                    scores.Add(newScore);
                                }
                            }

                            isSync(true);
                            LaunchSubscribers();
                        }
                        else
                        {
                            SomethingWentWrong();
                        }
                    }
                    )
                    );
                }
            })
            );
        }
    }

    /// <summary>
    /// Asks the server for one level's score and calls back with a Score for that level once a
    /// response arrives. Only the first comma-separated field is parsed. Any exception, for example
    /// from "fail" or an empty answer, yields a score of 0.
    /// </summary>
    private void ReadOneScoreValueServ(int levelnum, System.Action<Score> callback)
    {
        if (FB.IsLoggedIn)
        {
            StartDataCoroutine(
            "IsAppHaveConnectionToInternet",
            IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) => {
                if (IsAppHaveConnectToInternet)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
                    form.AddField("Round", levelnum);

                    StartDataCoroutine
                    (
                    "ReadOneScoreValueServ",
                    CoroutinerWithStringResponse(form, DataController.instance.PHPFolderOnServer + "GetScoreServ.php",
                    (response) => {
                        try
                        {
                            string[] data = response.Split(',');
                            callback(new Score(levelnum, int.Parse(data[0])));
                        }
                        catch
                        {
                            callback(new Score(levelnum, 0));
                        }
                    }
                    )
                    );
                }
            })
            );
        }
    }

    private void WriteScoreValueServ(int level_, int score_)
    {
        WriteScoreValueServ(new Score(level_, score_));
    }

    /// <summary>
    /// Posts one level's score to the server. On success, subscribers are notified again, so a
    /// single Add can raise OnScoresChanged twice.
    /// </summary>
    private void WriteScoreValueServ(Score newRound)
    {
        if (FB.IsLoggedIn)
        {
            StartDataCoroutine(
            "IsAppHaveConnectionToInternet",
            IsAppHaveConnectionToInternet((bool IsAppHaveConnectToInternet) => {
                if (IsAppHaveConnectToInternet)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("IDU", AccessToken.CurrentAccessToken.UserId.ToString());
                    form.AddField("Round", newRound.level);
                    form.AddField("NewScore", newRound.score);

                    StartDataCoroutine
                    (
                    "WriteScoreValueServ",
                    CoroutinerWithWWWResponse(form, DataController.instance.PHPFolderOnServer + "SetScoreServ.php",
                    (myReturnValue) => {
                        if (string.IsNullOrEmpty(myReturnValue.error))
                        {
                            LaunchSubscribers();
                        }
                        else
                        {
                            SomethingWentWrong();
                        }
                    }
                    )
                    );
                }
            }
            )
            );
        }
    }
    #endregion
    #region Local Xml
    /// <summary>
    /// Reads every level element, taking its first attribute as the level number and its text as
    /// the score. A missing file is first created from the current list, so a first run with an
    /// empty list returns an empty result.
    /// </summary>
    public List<Score> GetScoreFromXml()
    {
        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;
        List<Score> result = new List<Score>();
        if (!File.Exists(filePath))
        {
            SaveScoreToLocalXML();
        }
        XmlReader xmlReader = XmlReader.Create(filePath);

        XmlDocument document = new XmlDocument();
        document.Load(xmlReader);

        XmlNodeList items = document.GetElementsByTagName("level");
        for (int i = 0; i < items.Count; i++)
        {
            // Attributes[0] is the num attribute written by SaveScoreToLocalXML; a malformed
            // number makes int.Parse throw.
            result.Add(new Score(int.Parse(items.Item(i).Attributes[0].Value), int.Parse(items.Item(i).InnerText)));
        }
        xmlReader.Close();
        return result;
    }

    /// <summary>
    /// Overwrites the whole file with a score root holding one levels element. That element has one
    /// level child per entry, whose num attribute is the level number and whose text is the score,
    /// so level 2 with 50 becomes num 2 with text 50.
    /// </summary>
    public void SaveScoreToLocalXML()
    {
        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;

        #region Create
        XmlDocument document = new XmlDocument();

        XmlDeclaration xmldecl;
        xmldecl = document.CreateXmlDeclaration("1.0", "utf-8", null);
        document.AppendChild(xmldecl);

        XmlElement root = document.CreateElement("score");
        document.AppendChild(root);

        XmlElement levels = document.CreateElement("levels");
        root.AppendChild(levels);

        for (int i = 0; i < scores.Count; i++)
        {
            XmlElement level = document.CreateElement("level");
            level.SetAttribute("num", scores[i].level.ToString());
            level.InnerText = scores[i].score.ToString();
            levels.AppendChild(level);

        }
        #endregion
        document.Save(filePath);
    }
    #endregion
    #region Event/Delegate handler
    /// <summary>
    /// Raises OnScoresChanged only when it has at least one handler, since invoking a null event
    /// would throw.
    /// </summary>
    private void LaunchSubscribers()
    {
        if (OnScoresChanged != null)
        {
            Debug.Log("Scores.LaunchSubscribers()");
            OnScoresChanged();
        }
    }

    /// <summary>
    /// Sync then runs each time DataController raises OnSync. The flag makes repeated calls
    /// harmless.
    /// </summary>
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
    #endregion
    #region Coroutines
    /// <summary>
    /// Records the name, then starts the coroutine at once. The returned Coroutine is not kept
    /// here.
    /// </summary>
    private Coroutine StartDataCoroutine(string name, IEnumerator firstIterationResult)
    {
        if (!Coroutines.Contains(name)) { Coroutines.Add(name); }
        return StartCoroutine(firstIterationResult);
    }

    /// <summary>
    /// The request starts as soon as the WWW is created, so the simulated delay only postpones
    /// reading it. At least one frame passes before waiting on the request, and the callback then
    /// gets the finished WWW, whether or not it has an error.
    /// </summary>
    IEnumerator CoroutinerWithWWWResponse(WWWForm form, string URL, Action<WWW> callback)
    {
        WWW connect = new WWW(URL, form);

        if (_badInternet)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, _howBadInternet));
        }
        else
        {
            yield return null;
        }

        yield return connect;
        callback(connect);
    }
    /// <summary>
    /// Treats any error-free answer from a fixed endpoint as proof of a connection; the body of the
    /// answer is ignored.
    /// </summary>
    IEnumerator IsAppHaveConnectionToInternet(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("RandomNumber", "1");
        WWW connect = new WWW("https://game-backend.example/PHPforAPP/IsConnectionResponse.php", form);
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
    /// Unlike CoroutinerWithWWWResponse, the simulated delay comes before the request is created.
    /// The callback gets the text from Base.respDeserialize on success, and the literal "fail" on a
    /// request error or when _servReturnsError is set.
    /// </summary>
    IEnumerator CoroutinerWithStringResponse(WWWForm form, string URL, System.Action<string> callback)
    {
        if (_badInternet)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, _howBadInternet));
        }

        WWW connect = new WWW(URL, form);
        yield return connect;

        if (!_servReturnsError)
        {
            if (string.IsNullOrEmpty(connect.error))
            {
                callback(Base.respDeserialize(connect));
            }
            else
            {
                callback("fail");
            }
        }
        else
        {
            callback("fail");
        }
    }
    #endregion
}
