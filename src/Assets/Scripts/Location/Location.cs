/*
 * Serializable data for one map location: number, start round, object, unlock time.
 */
using System;
using UnityEngine;

[Serializable]
public class Location
{
    public int number;
    public int startRound;
    public GameObject mapObject;
    public int hoursUnlock;
    public int minutesUnlock;
}
