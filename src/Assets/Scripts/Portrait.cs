/*
 * Pairs a portrait object with a round number and the flag me.
 */
using UnityEngine;

public class Portrait
{
	public GameObject portrait;
	public int round;
	public bool me;

	public Portrait(GameObject portrait, int round, bool me)
	{
		this.portrait = portrait;
		this.round = round;
		this.me = me;
	}
}
