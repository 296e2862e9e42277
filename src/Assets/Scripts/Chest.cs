/*
 * Pairs a chest number with its starting round and map object.
 */
using System;
using UnityEngine;

[Serializable]
public class Chest
{
	public int number;
	public int startRound;
	public GameObject mapObject;
}
