/*
 * Wraps a LocationStates value and turns it into text: ToString gives the wire strings "opened",
 * "true" and "false", which the server calls send and LocationDataNew.FromString reads back, while
 * ToStringDebug gives readable names.
 */
using System;
using UnityEngine;

[Serializable]
public class LocationState
{
    public LocationState()
    {
        
    }
    public LocationStates _locationState;

    public override string ToString()
    {
        if (_locationState == LocationStates.Opened)
            return "opened";
        if (_locationState == LocationStates.Started)
            return "true";
        return "false";
    }

    public string ToStringDebug()
    {
        if (_locationState == LocationStates.Opened)
            return "Opened";
        if (_locationState == LocationStates.Started)
            return "Started";
        return "Close";
    }
}
