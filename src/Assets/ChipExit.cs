/*
 * Picks a random look: Range(1, 6) yields 1 to 5, so StateChip becomes 6 to 10.
 */
using System;
using UnityEngine;

public class ChipExit : MonoBehaviour
{
	private void Start()
	{
		int variant = UnityEngine.Random.Range(1, 6);
		Base.getChildObjectByName(base.gameObject, "sprite").GetComponent<Animator>().SetInteger("StateChip", variant + 5);
	}
}
