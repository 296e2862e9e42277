/*
 * Scales and positions a background to the screen and picks its sprite by round number, at start
 * and whenever InterfaceController raises OnRotateSecond. Subscribing only while enabled keeps a
 * disabled background from reacting. Rounds up to 31 load "level1", rounds 32 to 54 "level2", and
 * rounds 55 to 74 "level3".
 */
using UnityEngine;

public class RoundBackground : MonoBehaviour
{
	private void OnEnable()
	{
		InterfaceController.OnRotateSecond += this.SetBackground;
	}

	private void OnDisable()
	{
		InterfaceController.OnRotateSecond -= this.SetBackground;
	}

	private void Start()
	{
		this.SetBackground();
	}

	private void SetBackground()
	{
		base.gameObject.transform.localScale = Base.GetBoxScale();
		base.gameObject.transform.position = new Vector3(base.gameObject.transform.position.x, Base.objPositionCamY(100f), base.gameObject.transform.position.z);
		string text = string.Empty;
		if (Base.curRound <= 31)
		{
			text = "level1";
		}
		if (Base.curRound > 31 && Base.curRound <= 54)
		{
			text = "level2";
		}
		if (Base.curRound > 54 && Base.curRound <= 74)
		{
			text = "level3";
		}
		Base.getChildObjectByName(base.gameObject, "sprite").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(text);
	}
}
