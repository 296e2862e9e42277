/*
 * Tracks, for each named participant, whether it has finished synchronizing, and keeps
 * isAllSynchronized true only while every flag is true. Participants are registered with Add and
 * updated by name with Set, which recomputes the summary. Add does not recompute it, so new
 * entries are reflected only after the next Set.
 */
using System.Collections.Generic;
using UnityEngine;

#region struct
[System.Serializable]
public class NameAndIsSynchronized
{
    /// <summary>
    /// Hidden in the Inspector but still serialized, since it is public.
    /// </summary>
    [HideInInspector]
    public string name;
    public bool isSynchronized;

    public NameAndIsSynchronized(string _name, bool _isSynchronized = false)
    {
        name = _name;
        isSynchronized = _isSynchronized;
    }
}
#endregion


[System.Serializable]
public class WhoIsSynchronized
{
    [SerializeField]
    public bool isAllSynchronized;
    [SerializeField]
    private List<NameAndIsSynchronized> whoIsSynchronized = new List<NameAndIsSynchronized>();

    public void Add(NameAndIsSynchronized nameAndIsSynchronized) { whoIsSynchronized.Add(nameAndIsSynchronized); }
    public void Add(string _name, bool _isSynchronized = false) { whoIsSynchronized.Add(new NameAndIsSynchronized(_name, _isSynchronized)); }

    /// <summary>
    /// Names are matched exactly; with duplicate names the first entry wins. Returns null and logs
    /// an error when no entry matches.
    /// </summary>
    public NameAndIsSynchronized Get(string _name)
    {
        for (int i = 0; i < whoIsSynchronized.Count; i++)
        {
            if (whoIsSynchronized[i].name == _name)
            {
                return whoIsSynchronized[i];
            }
        }

        Debug.LogError("Can't find '" + _name + "'");
        return null;
    }

    /// <summary>
    /// An unknown name only logs an error; no entry is created and the summary is unchanged.
    /// </summary>
    public void Set(string _name, bool status)
    {
        for (int i = 0; i < whoIsSynchronized.Count; i++)
        {
            if (whoIsSynchronized[i].name == _name)
            {
                Debug.Log(_name + " is synchronized");
                whoIsSynchronized[i].isSynchronized = status;
                RefreshStatus();
                return;
            }
        }

        Debug.LogError("Can't find '" + _name + "'");
    }
    private void RefreshStatus()
    {
        if (IsAllTrue())
        {
           isAllSynchronized = true;
        }
        else
        {
           isAllSynchronized = false;
        }
    }

    public int Count()
    {
        return whoIsSynchronized.Count;
    }

    /// <summary>
    /// Returns true for an empty list, since no flag there is false.
    /// </summary>
    public bool IsAllTrue()
    {
        for (int i = 0; i < whoIsSynchronized.Count; i++)
        {
            if (!whoIsSynchronized[i].isSynchronized) { return false; }
        }
        return true;
    }
}
