/*
 * Keeps booster records (number, count, date) in a list mirrored to an XML file in the persistent
 * data folder. Awake loads the file, creating it first if absent; Write replaces one record and
 * rewrites the whole file; Read hands a record to a callback. While enabled, the component answers
 * DataController.OnSync by marking boosters as synchronized.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class BoostersData : MonoBehaviour
{
    [SerializeField] private string _fileNameToSave = "Boosters.xml";
    [SerializeField] private List<BoosterClass> _boosters = new List<BoosterClass>();

    private bool IsSubscribeToFBLogIn = false;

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
        // A missing file is first written from the current list, so the Load below has a file to
        // read.
        if (!System.IO.File.Exists(filePath))
        {
            SaveBoostersToLocalXML();
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(filePath);
        // Each booster element carries num as an attribute and count and date as child elements,
        // the layout SaveBoostersToLocalXML writes; records are appended to _boosters.
        foreach (XmlElement booster in xmlDocument.GetElementsByTagName("booster"))
        {
            _boosters.Add(new BoosterClass(int.Parse(booster.GetAttribute("num")), int.Parse(booster["count"].InnerText), DateTime.Parse(booster["date"].InnerText)));
        }
    }

    public void Read(int numBooster, Action<BoosterClass> callback)
    {
        foreach (BoosterClass booster in _boosters)
        {
            if (booster.numBooster == numBooster)
            {
                callback(booster);
                return;
            }
        }
        // With no stored record, the callback gets a new one with count 1 and the current time,
        // which is neither added to the list nor saved.
        callback(new BoosterClass(numBooster, 1, DateTime.Now));
    }

    public void Write(BoosterClass boosterNew)
    {
        // Records with the same number are dropped first, so each number appears once after a
        // Write, and the new record goes to the end.
        _boosters.RemoveAll((BoosterClass booster) => booster.numBooster == boosterNew.numBooster);
        _boosters.Add(boosterNew);
        SaveBoostersToLocalXML();
    }

    // boosters are kept on the device only: nothing to fetch from the server
    public void Sync()
    {
        DataController.instance.WhoIsSynchronized.Set("Boosters", true);
    }

    private void SaveBoostersToLocalXML()
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));

        XmlElement root = xmlDocument.CreateElement("boosters");
        xmlDocument.AppendChild(root);

        foreach (BoosterClass booster in _boosters)
        {
            XmlElement element = xmlDocument.CreateElement("booster");
            element.SetAttribute("num", booster.numBooster.ToString());
            XmlElement count = xmlDocument.CreateElement("count");
            count.InnerText = booster.count.ToString();
            element.AppendChild(count);
            XmlElement date = xmlDocument.CreateElement("date");
            date.InnerText = booster.date.ToString();
            element.AppendChild(date);
            root.AppendChild(element);
        }

        xmlDocument.Save(Application.persistentDataPath + "/" + _fileNameToSave);
    }

    private void SubscribeToFBlogin()
    {
        // The flag keeps Sync from being added to the static event twice; removing it on disable
        // stops the event from reaching this component.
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
