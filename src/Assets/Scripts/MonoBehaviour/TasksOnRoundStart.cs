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
		Round component = GameObject.FindGameObjectWithTag("round").GetComponent<Round>();
		int num = component.tasks.Length;
		GameObject parent = Base.getChildObjectByName(this.parrent, "tasks" + num);
		for (int i = 0; i < num; i++)
		{
			GameObject childObjectByName = Base.getChildObjectByName(parent, "tasks" + num.ToString() + "_" + i.ToString());
			Vector3 position = childObjectByName.transform.position;
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(component.tasks[i].task, position, Quaternion.identity);
			gameObject.transform.localScale = childObjectByName.transform.lossyScale;
			gameObject.transform.parent = this.parrent.transform;
			gameObject.GetComponent<ChipTask>().SetTaskCount(component.tasks[i].count);
		}
	}
}
