using System;
using UnityEngine;

public class ChipCross : MonoBehaviour
{
	public GameObject splash;

	[NonSerialized]
	public Combination combo;

	public ChipCross()
	{
	}

	public void ActivateCross(GameObject obj)
	{
		Round component = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int num = component.CellXY(base.gameObject.transform.position);
		int row = component.cells[num].row;
		int column = component.cells[num].column;
		for (short index = 0; index < component.cells.Length; index++)
		{
			Cell cell = component.cells[index];
			GameObject gameObject = cell.curObjLayers[1];
			if (gameObject != null && (cell.row == row || cell.column == column) && !component.CombosCellContains(index) && index != num && (gameObject.GetComponent<ChipBehaviour>().SubtypeChip <= 6 && obj != gameObject))
			{
				gameObject.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
			}
		}
		Vector3 vector3 = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, Base.zLayer(1));
		UnityEngine.Object.Instantiate(this.splash, vector3, Quaternion.identity);
		component.cells[num].curObjLayers[0] = null;
		Base.playSound(GameObject.Find("sound_cross"));
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
