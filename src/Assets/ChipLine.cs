/*
 * Holds a subtype and a cell index, with no behaviour of its own.
 */
using UnityEngine;

public class ChipLine : MonoBehaviour
{
	public int subtypeChip;

	public int cellcur;
}
