/*
 * A simple chip whose trigger hits and random rotation do nothing.
 */
using UnityEngine;

public class ChipCrystal : ChipSimple
{
	public override void OnTriggerEnter(Collider other)
	{
	}

	public override void RandomRotate()
	{
	}
}
