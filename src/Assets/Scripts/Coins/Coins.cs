/*
 * Holds the coin count and saves it to Coins.xml in the persistent data folder as a coins root
 * with one count element. Setting coins rewrites the file and then raises OnCoinsChanged. Awake
 * reads the stored count, first writing the file from the serialized _coins if it is missing.
 * While enabled, it answers DataController.OnSync by marking coins as synchronized.
 */
using System.Xml;
using UnityEngine;

public class Coins : MonoBehaviour
{
    public delegate void CoinsChanged();
    public event CoinsChanged OnCoinsChanged;

    [SerializeField] private int _coins;
    [SerializeField] private string _fileNameToSave = "Coins.xml";

    private bool IsSubscribeToFBLogIn = false;

    public int coins
    {
        get
        {
            return _coins;
        }
        set
        {
            _coins = value;
            // Example: after coins = 250, the file holds 250 before any listener runs, so a
            // handler reading the property sees 250.
            WriteCoinsValueLocal();
            if (OnCoinsChanged != null)
            {
                OnCoinsChanged();
            }
        }
    }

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
        string filePath = Application.persistentDataPath + "/" + _fileNameToSave;
        if (!System.IO.File.Exists(filePath))
        {
            WriteCoinsValueLocal();
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(filePath);
        // This assigns the field, not the property, so loading neither rewrites the file nor
        // raises OnCoinsChanged.
        _coins = int.Parse(xmlDocument.GetElementsByTagName("count")[0].InnerText);
    }

    // coins are kept on the device only: nothing to fetch from the server
    public void Sync()
    {
        DataController.instance.WhoIsSynchronized.Set("Coins", true);
    }

    private void WriteCoinsValueLocal()
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));

        XmlElement root = xmlDocument.CreateElement("coins");
        xmlDocument.AppendChild(root);

        XmlElement count = xmlDocument.CreateElement("count");
        count.InnerText = _coins.ToString();
        root.AppendChild(count);

        xmlDocument.Save(Application.persistentDataPath + "/" + _fileNameToSave);
    }

    private void SubscribeToFBlogin()
    {
        // The flag keeps Sync from being added to the static event twice.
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
}
