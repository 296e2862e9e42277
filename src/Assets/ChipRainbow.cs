using System;
using UnityEngine;

public class ChipRainbow : MonoBehaviour
{
	public GameObject particle;

	[NonSerialized]
	public Combination combo;

	public ChipRainbow()
	{
	}

	public void ActivateRainbow(GameObject obj)
	{
		Vector3 vector3;
		Round component = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int num = component.CellXY(base.transform.position);
		if (obj == null)
		{
			component.cells[num].curObjLayers[0] = null;
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			int subtypeChip = obj.GetComponent<ChipBehaviour>().SubtypeChip;
			if (subtypeChip > 6)
			{
				subtypeChip = subtypeChip - 6;
			}
			Cell[] cellArray = component.cells;
			int num1 = 0;
			while (num1 < (int)cellArray.Length)
			{
				Cell cell = cellArray[num1];
				GameObject gameObject = cell.curObjLayers[1];
				GameObject gameObject1 = cell.curObjLayers[2];
				if (gameObject != null && gameObject.GetComponent<ChipBehaviour>().SubtypeChip == subtypeChip && num1 != num && gameObject1 == null)
				{
					vector3 = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, Base.zLayer(4));
					GameObject gameObject2 = (GameObject) UnityEngine.Object.Instantiate(this.particle, vector3, Quaternion.identity);
					gameObject2.GetComponent<ChipRainbowParticle>().cellmove = num1;
				}
				num1++;
			}
			component.cells[num].curObjLayers[0] = null;
			Base.playSound(GameObject.Find("sound_rainbow"));
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
