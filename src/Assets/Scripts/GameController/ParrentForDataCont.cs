/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using Facebook.Unity;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ParrentForDataCont : MonoBehaviour
{
    
}
