using System;
using UnityEngine;

public class ChipBomb : ChipSimple
{
	public GameObject splash;

	private bool active_splash;

	private int cellcur;

	public ChipBomb()
	{
	}

	public override void DeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			if (!this.active_splash)
			{
				this.active_splash = true;
				GameObject gameObject = (GameObject) UnityEngine.Object.Instantiate(this.splash, base.gameObject.transform.position, Quaternion.identity);
				gameObject.transform.parent = base.gameObject.transform;
				Base.getChildObjectByName(base.gameObject, "sprite").GetComponent<Animator>().SetInteger("StateChip", 11);
				if (this.currentRound == null)
				{
					this.currentRound = Base.currentRound();
				}
				this.cellcur = this.currentRound.CellXY(base.gameObject.transform.position);
				GameObject gameObject1 = this.currentRound.cells[this.cellcur].curObjLayers[2];
				if (gameObject1 != null)
				{
					gameObject1.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.AddDelay();
				this.currentRound.BombDamage(this.cellcur, false, this.subtypeChip);
				this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
				GameObject gameObject2 = this.currentRound.cells[this.cellcur].curObjLayers[0];
				if (gameObject2 != null)
				{
					gameObject2.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				Base.hudTarget().AddScore(540);
				base.Invoke("DestroyChip", 1f);
			}
		}
	}

	public override void RandomRotate()
	{
	}

	public override void SilentDeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			if (!this.active_splash)
			{
				this.active_splash = true;
				base.GetComponent<Animation>().Play("delete_scale");
				this.cellcur = this.currentRound.CellXY(base.gameObject.transform.position);
				GameObject gameObject = this.currentRound.cells[this.cellcur].curObjLayers[2];
				if (gameObject != null)
				{
					gameObject.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.AddDelay();
				this.currentRound.cells[this.cellcur].curObjLayers[1] = null;
				GameObject gameObject1 = this.currentRound.cells[this.cellcur].curObjLayers[0];
				if (gameObject1 != null)
				{
					gameObject1.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.Invoke("DestroyChip", 0.5f);
			}
		}
	}
}
