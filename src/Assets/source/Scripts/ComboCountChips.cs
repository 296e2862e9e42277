/*
 * Shows a chip combo count on the textFade child, so a count of 3 becomes "+3", then calls that
 * child's fade.
 */
using UnityEngine;

public class ComboCountChips : MonoBehaviour {
	public void SetCountComboChips(int count)
	{
		Base.getChildObjectByName(gameObject, "textFade").GetComponent<TextFade>().SetText("+"+count.ToString());
		Base.getChildObjectByName(gameObject, "textFade").GetComponent<TextFade>().FadeTextInOut();
	}
}
