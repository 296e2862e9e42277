using System;
using UnityEngine;

public class BoostersData : MonoBehaviour
{
    public void Read(int numBooster, Action<BoosterClass> callback)
    {
    }
}
