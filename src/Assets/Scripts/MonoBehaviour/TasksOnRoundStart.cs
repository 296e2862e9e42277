/*
 * Lays out the round's task icons in a menu. Start finds the object tagged "round" and picks the
 * child "tasks" plus the task count under the lazily found "parrent" child. For each task it puts
 * one instance at slot "tasks<count>_<i>" and sets the task's count. While the menu is enabled, it
 * re-orients whenever OnRotateSecond fires.
 */
using UnityEngine;

public class TasksOnRoundStart : MonoBehaviour
{
	private Animation _animInAndOut;

	[SerializeField]
	private AnimationClip anim;

	private GameObject _parrent;

	private Animation animInAndOut
	{
		get
		{
			if (this._animInAndOut == null)
			{
				this._animInAndOut = this.parrent.GetComponent<Animation>();
			}
			return this._animInAndOut;
		}
		set
		{
			this._animInAndOut = value;
		}
	}

	private GameObject parrent
	{
		get
		{
			if (this._parrent == null)
			{
				this._parrent = Base.getChildObjectByName(base.gameObject, "parrent");
			}
			return this._parrent;
		}
		set
		{
			this._parrent = value;
		}
	}

	private void OnEnable()
	{
		InterfaceController.OnRotateSecond += this.SetOrientScreen;
	}

	private void OnDisable()
	{
		InterfaceController.OnRotateSecond -= this.SetOrientScreen;
	}

	private void SetOrientScreen()
	{
		Base.SetMenuOrientScreen(base.gameObject);
	}

	private void Start()
	{
		Round round = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int count = round.tasks.Length;
		GameObject parent = Base.getChildObjectByName(this.parrent, "tasks" + count);
		for (int i = 0; i < count; i++)
		{
			GameObject place = Base.getChildObjectByName(parent, "tasks" + count.ToString() + "_" + i.ToString());
			Vector3 position = place.transform.position;
			GameObject task = UnityEngine.Object.Instantiate<GameObject>(round.tasks[i].task, position, Quaternion.identity);
			// The scale is set while the task has no parent, so it equals the slot's world scale.
			// Assigning the parent afterwards keeps that world scale.
			task.transform.localScale = place.transform.lossyScale;
			task.transform.parent = this.parrent.transform;
			task.GetComponent<ChipTask>().SetTaskCount(round.tasks[i].count);
		}
	}
}
