/*
 * A serializable count with a time; the date setter also stores the time as text in _dateString,
 * which Unity serializes, while _date itself is not serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class Energy
{
    [SerializeField]
    private int _count;
    [SerializeField]
    private string _dateString;
    private DateTime _date;

    public int count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
        }
    }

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

    public Energy()
    {
        count = 0;
        date = DateTime.Now;
    }

    public Energy(int countNew, DateTime dateNew)
    {
        count = countNew;
        date = dateNew;
    }

    public string DebugString()
    {
        // This shows the stored text rather than _date.
        return "count: " + count + "\ndate: " + _dateString;
    }
}
