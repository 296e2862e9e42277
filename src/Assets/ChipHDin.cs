using System;
using UnityEngine;

public class ChipHDin : ChipSimple
{
	public GameObject splash;

	private bool active_splash;

	public bool active_din = true;

	public bool active_tail = true;

	public ChipHDin()
	{
	}

	public override void DeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			if (!this.active_splash)
			{
				GameObject gameObject = (GameObject) UnityEngine.Object.Instantiate(this.splash, base.gameObject.transform.position, Quaternion.identity);
				gameObject.transform.parent = base.gameObject.transform;
				if (this.currentRound == null)
				{
					this.currentRound = Base.currentRound();
				}
				int num = this.currentRound.CellXY(base.gameObject.transform.position);
				GameObject gameObject1 = this.currentRound.cells[num].curObjLayers[2];
				if (gameObject1 != null)
				{
					gameObject1.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				base.AddDelay();
				this.currentRound.cells[num].curObjLayers[1] = null;
				GameObject gameObject2 = this.currentRound.cells[num].curObjLayers[0];
				if (gameObject2 != null)
				{
					gameObject2.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
				}
				this.active_splash = true;
				Base.hudTarget().AddScore(20);
				base.Invoke("DestroyChip", 1f);
			}
		}
	}

	private void FixedUpdate()
	{
		if (this.active_splash)
		{
			base.GetComponent<Rigidbody>().AddForce(Vector3.left * 30f);
		}
	}

	public override void RandomRotate()
	{
	}

	public override void SilentDeleteChip(GameObject obj)
	{
		if (obj != base.gameObject || obj == null)
		{
			int num = this.currentRound.CellXY(base.gameObject.transform.position);
			GameObject gameObject = this.currentRound.cells[num].curObjLayers[2];
			if (gameObject != null)
			{
				gameObject.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
			}
			base.AddDelay();
			this.currentRound.cells[num].curObjLayers[1] = null;
			GameObject gameObject1 = this.currentRound.cells[num].curObjLayers[0];
			if (gameObject1 != null)
			{
				gameObject1.GetComponent<ChipBehaviour>().DeleteChip(base.gameObject);
			}
			base.GetComponent<Animation>().Play("delete_scale");
			base.Invoke("DestroyChip", 0.5f);
		}
	}
}
