using UnityEngine;

public class ChipCrystal : ChipSimple
{
	public ChipCrystal()
	{
	}

	public override void OnTriggerEnter(Collider other)
	{
	}

	public override void RandomRotate()
	{
	}
}
