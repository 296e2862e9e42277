using System;
using UnityEngine;

public class ChipPlus : MonoBehaviour
{
	public GameObject particle;

	[NonSerialized]
	public Combination combo;

	public ChipPlus()
	{
	}

	public void ActivatePlus(GameObject obj)
	{
		Vector3 vector3;
		Round component = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int num = component.CellXY(base.transform.position);
		HudTarget hudTarget = GameObject.Find("Hud_target").GetComponent<HudTarget>();
		if (obj == null || !component.ExistSimpleInTasks())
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
			if (!component.SubtypeInTasks(subtypeChip))
			{
				int num1 = UnityEngine.Random.Range(0, hudTarget.tasks.Length);
				TypeChip typeChip = hudTarget.tasks[num1].GetComponent<ChipTask>().typeChip;
				while (typeChip != TypeChip.ChipSimple)
				{
					num1 = UnityEngine.Random.Range(0, hudTarget.tasks.Length);
					typeChip = hudTarget.tasks[num1].GetComponent<ChipTask>().typeChip;
				}
				subtypeChip = hudTarget.tasks[num1].GetComponent<ChipTask>().subtypeChip;
			}
			Cell[] cellArray = component.cells;
			int num2 = 0;
			while (num2 < (int)cellArray.Length)
			{
				Cell cell = cellArray[num2];
				GameObject gameObject = cell.curObjLayers[1];
				GameObject gameObject1 = cell.curObjLayers[2];
				if (gameObject != null && gameObject.GetComponent<ChipBehaviour>().SubtypeChip == subtypeChip && num2 != num && gameObject1 == null)
				{
					vector3 = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, Base.zLayer(4));
					GameObject gameObject2 = (GameObject) UnityEngine.Object.Instantiate(this.particle, vector3, Quaternion.identity);
					gameObject2.GetComponent<ChipPlusParticle>().cellmove = num2;
				}
				num2++;
			}
			component.cells[num].curObjLayers[0] = null;
			Base.playSound(GameObject.Find("sound_plus"));
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
